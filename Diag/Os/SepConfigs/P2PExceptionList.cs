namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class P2PExceptionList : Schema
    {

        private HostGroup hostGroupField;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HostGroup HostGroup
        {
            get
            {
                return this.hostGroupField;
            }
            set
            {
                this.hostGroupField = value;
            }
        }
    }
}
