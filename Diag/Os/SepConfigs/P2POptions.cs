namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class P2POptions : Schema
    {

        private P2PExceptionList p2PExceptionListField;

        private int sessionTimeoutField;

        public P2POptions()
        {
            this.sessionTimeoutField = 40;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public P2PExceptionList P2PExceptionList
        {
            get
            {
                return this.p2PExceptionListField;
            }
            set
            {
                this.p2PExceptionListField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        [System.ComponentModel.DefaultValueAttribute(40)]
        public int SessionTimeout
        {
            get
            {
                return this.sessionTimeoutField;
            }
            set
            {
                this.sessionTimeoutField = value;
            }
        }
    }
}
