namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UserNotification : Schema
    {

        private bool enableField;

        private bool soundField;

        private bool flashingTrayIconField;

        private bool notifyLocalAppBlockingField;

        private string localAppBlockingAdditionalTextField;

        private bool notifySecurityEventField;

        private string securityEventAdditonalTextField;

        private bool notifyLocationChangedField;

        private string locationChangedAdditionalTextField;

        private int displayPeriodField;

        private bool displayErrorPopupField;

        public UserNotification()
        {
            this.enableField = true;
            this.soundField = true;
            this.flashingTrayIconField = false;
            this.notifyLocalAppBlockingField = true;
            this.notifySecurityEventField = true;
            this.notifyLocationChangedField = false;
            this.displayPeriodField = 6;
            this.displayErrorPopupField = true;
        }

        [System.Xml.Serialization.XmlAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Enable
        {
            get
            {
                return this.enableField;
            }
            set
            {
                this.enableField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Sound
        {
            get
            {
                return this.soundField;
            }
            set
            {
                this.soundField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool FlashingTrayIcon
        {
            get
            {
                return this.flashingTrayIconField;
            }
            set
            {
                this.flashingTrayIconField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool NotifyLocalAppBlocking
        {
            get
            {
                return this.notifyLocalAppBlockingField;
            }
            set
            {
                this.notifyLocalAppBlockingField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string LocalAppBlockingAdditionalText
        {
            get
            {
                return this.localAppBlockingAdditionalTextField;
            }
            set
            {
                this.localAppBlockingAdditionalTextField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool NotifySecurityEvent
        {
            get
            {
                return this.notifySecurityEventField;
            }
            set
            {
                this.notifySecurityEventField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string SecurityEventAdditonalText
        {
            get
            {
                return this.securityEventAdditonalTextField;
            }
            set
            {
                this.securityEventAdditonalTextField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NotifyLocationChanged
        {
            get
            {
                return this.notifyLocationChangedField;
            }
            set
            {
                this.notifyLocationChangedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string LocationChangedAdditionalText
        {
            get
            {
                return this.locationChangedAdditionalTextField;
            }
            set
            {
                this.locationChangedAdditionalTextField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        [System.ComponentModel.DefaultValueAttribute(6)]
        public int DisplayPeriod
        {
            get
            {
                return this.displayPeriodField;
            }
            set
            {
                this.displayPeriodField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DisplayErrorPopup
        {
            get
            {
                return this.displayErrorPopupField;
            }
            set
            {
                this.displayErrorPopupField = value;
            }
        }
    }
}
