using System;
using System.Xml.Serialization;

namespace Alvovio.Diag.Os.SepConfigs
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HttpsProxy : Alvovio.Diag.Os.SepConfigs.Schema  {

        private HttpsProxyMode modeField;

        private bool lockModeField;

        private string hostField;

        private bool lockHostField;

        private string portField;

        private bool lockPortField;

        private bool requireAuthenticationField;

        private bool lockRequireAuthenticationField;

        private string userNameField;

        private bool lockUserNameField;

        private string passwordField;

        private bool lockPasswordField;

        private HttpsProxyEncrypt encryptField;

        private bool lockEncryptField;

        private HttpsProxyAuthenticationType authenticationTypeField;

        private bool lockAuthenticationTypeField;

        private string ntlmFullUserNameField;

        private bool lockNtlmFullUserNameField;

        private string ntlmPasswordField;

        private bool lockNtlmPasswordField;

        public HttpsProxy() {
            this.lockModeField = false;
            this.lockHostField = false;
            this.lockPortField = false;
            this.requireAuthenticationField = false;
            this.lockRequireAuthenticationField = false;
            this.lockUserNameField = false;
            this.lockPasswordField = false;
            this.encryptField = HttpsProxyEncrypt.CLIENT_SIDE;
            this.lockEncryptField = false;
            this.authenticationTypeField = HttpsProxyAuthenticationType.BASIC;
            this.lockAuthenticationTypeField = false;
            this.lockNtlmFullUserNameField = false;
            this.lockNtlmPasswordField = false;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public HttpsProxyMode Mode {
            get {
                return this.modeField;
            }
            set {
                this.modeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockMode {
            get {
                return this.lockModeField;
            }
            set {
                this.lockModeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Host {
            get {
                return this.hostField;
            }
            set {
                this.hostField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockHost {
            get {
                return this.lockHostField;
            }
            set {
                this.lockHostField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Port {
            get {
                return this.portField;
            }
            set {
                this.portField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockPort {
            get {
                return this.lockPortField;
            }
            set {
                this.lockPortField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool RequireAuthentication {
            get {
                return this.requireAuthenticationField;
            }
            set {
                this.requireAuthenticationField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockRequireAuthentication {
            get {
                return this.lockRequireAuthenticationField;
            }
            set {
                this.lockRequireAuthenticationField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockUserName {
            get {
                return this.lockUserNameField;
            }
            set {
                this.lockUserNameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockPassword {
            get {
                return this.lockPasswordField;
            }
            set {
                this.lockPasswordField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HttpsProxyEncrypt.CLIENT_SIDE)]
        public HttpsProxyEncrypt Encrypt {
            get {
                return this.encryptField;
            }
            set {
                this.encryptField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEncrypt {
            get {
                return this.lockEncryptField;
            }
            set {
                this.lockEncryptField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HttpsProxyAuthenticationType.BASIC)]
        public HttpsProxyAuthenticationType AuthenticationType {
            get {
                return this.authenticationTypeField;
            }
            set {
                this.authenticationTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockAuthenticationType {
            get {
                return this.lockAuthenticationTypeField;
            }
            set {
                this.lockAuthenticationTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NtlmFullUserName {
            get {
                return this.ntlmFullUserNameField;
            }
            set {
                this.ntlmFullUserNameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockNtlmFullUserName {
            get {
                return this.lockNtlmFullUserNameField;
            }
            set {
                this.lockNtlmFullUserNameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NtlmPassword {
            get {
                return this.ntlmPasswordField;
            }
            set {
                this.ntlmPasswordField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockNtlmPassword {
            get {
                return this.lockNtlmPasswordField;
            }
            set {
                this.lockNtlmPasswordField = value;
            }
        }
    }
}
