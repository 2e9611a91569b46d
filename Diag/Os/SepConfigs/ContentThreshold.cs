using System;
using System.Xml.Serialization;

namespace Alvovio.Diag.Os.SepConfigs
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ContentThreshold : Alvovio.Diag.Os.SepConfigs.Schema  {

        private string monikerField;

        private string minimumAgeDaysField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Moniker {
            get {
                return this.monikerField;
            }
            set {
                this.monikerField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MinimumAgeDays {
            get {
                return this.minimumAgeDaysField;
            }
            set {
                this.minimumAgeDaysField = value;
            }
        }
    }
}
