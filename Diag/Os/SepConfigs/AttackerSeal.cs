namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AttackerSeal : Schema
    {

        private Seal[] sealField;

        private long defaultAbusePeriodField;

        public AttackerSeal()
        {
            this.defaultAbusePeriodField = 0L;
        }

        [System.Xml.Serialization.XmlElementAttribute("Seal", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Seal[] Seal
        {
            get
            {
                return this.sealField;
            }
            set
            {
                this.sealField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "0")]
        public long DefaultAbusePeriod
        {
            get
            {
                return this.defaultAbusePeriodField;
            }
            set
            {
                this.defaultAbusePeriodField = value;
            }
        }
    }
}
