namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AppAuthenticationProtection : Schema
    {

        private bool enableField;

        private bool enableDllAuthenticationField;

        private AppAuthenticationProtectionAction actionField;

        private string additionalTextField;

        public AppAuthenticationProtection()
        {
            this.enableField = true;
            this.enableDllAuthenticationField = false;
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
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableDllAuthentication
        {
            get
            {
                return this.enableDllAuthenticationField;
            }
            set
            {
                this.enableDllAuthenticationField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public AppAuthenticationProtectionAction Action
        {
            get
            {
                return this.actionField;
            }
            set
            {
                this.actionField = value;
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
    }
}
