namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NetAppFileProtectionAlert : Schema
    {

        private bool enableField;

        private string actionGroupNameField;

        public NetAppFileProtectionAlert()
        {
            this.enableField = true;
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
        public string ActionGroupName
        {
            get
            {
                return this.actionGroupNameField;
            }
            set
            {
                this.actionGroupNameField = value;
            }
        }
    }
}
