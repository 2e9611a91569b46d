namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Seal : Schema
    {

        private bool enableField;

        private string securityLogIdField;

        private long abusePeriodField;

        private bool abusePeriodFieldSpecified;

        private bool includeField;

        private bool includeFieldSpecified;

        public Seal()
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
        public string SecurityLogId
        {
            get
            {
                return this.securityLogIdField;
            }
            set
            {
                this.securityLogIdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public long AbusePeriod
        {
            get
            {
                return this.abusePeriodField;
            }
            set
            {
                this.abusePeriodField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AbusePeriodSpecified
        {
            get
            {
                return this.abusePeriodFieldSpecified;
            }
            set
            {
                this.abusePeriodFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public bool Include
        {
            get
            {
                return this.includeField;
            }
            set
            {
                this.includeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncludeSpecified
        {
            get
            {
                return this.includeFieldSpecified;
            }
            set
            {
                this.includeFieldSpecified = value;
            }
        }
    }
}
