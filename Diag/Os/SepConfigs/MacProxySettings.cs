using System;
using System.Xml.Serialization;

namespace Alvovio.Diag.Os.SepConfigs
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MacProxySettings : Alvovio.Diag.Os.SepConfigs.Schema  {

        private HttpProxy httpProxyField;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HttpProxy HttpProxy {
            get {
                return this.httpProxyField;
            }
            set {
                this.httpProxyField = value;
            }
        }
    }
}
