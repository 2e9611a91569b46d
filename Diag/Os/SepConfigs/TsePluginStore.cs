namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TsePluginStore : Schema
    {

        private TsePlugIn[] tsePlugInField;

        private bool enableField;

        public TsePluginStore()
        {
            this.enableField = true;
        }

        [System.Xml.Serialization.XmlElementAttribute("TsePlugIn", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TsePlugIn[] TsePlugIn
        {
            get
            {
                return this.tsePlugInField;
            }
            set
            {
                this.tsePlugInField = value;
            }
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
    }
}
