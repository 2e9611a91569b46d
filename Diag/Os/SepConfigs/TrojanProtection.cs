namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TrojanProtection : Schema
    {

        private bool enableField;

        private bool promptUserField;

        private string additionalTextField;

        private bool autoTerminateField;

        public TrojanProtection()
        {
            this.enableField = true;
            this.promptUserField = true;
            this.autoTerminateField = false;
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
        public bool PromptUser
        {
            get
            {
                return this.promptUserField;
            }
            set
            {
                this.promptUserField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string AdditionalText
        {
            get
            {
                return this.additionalTextField;
            }
            set
            {
                this.additionalTextField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AutoTerminate
        {
            get
            {
                return this.autoTerminateField;
            }
            set
            {
                this.autoTerminateField = value;
            }
        }
    }
}
