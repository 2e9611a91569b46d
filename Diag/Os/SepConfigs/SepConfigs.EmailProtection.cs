namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class InternetMailConnectionSettings : Schema {
        private long pop3PortField;

        private bool lockPop3PortField;

        private InternetMailConnectionSettingsApplyModePop3Port applyModePop3PortField;

        private long smtpPortField;

        private bool lockSmtpPortField;

        private InternetMailConnectionSettingsApplyModeSmtpPort applyModeSmtpPortField;

        private bool allowEncryptedPop3Field;

        private bool lockAllowEncryptedPop3Field;

        private InternetMailConnectionSettingsApplyModeAllowEncryptedPop3 applyModeAllowEncryptedPop3Field;

        private bool allowEncryptedSmtpField;

        private bool lockAllowEncryptedSmtpField;

        private InternetMailConnectionSettingsApplyModeAllowEncryptedSmtp applyModeAllowEncryptedSmtpField;

        public InternetMailConnectionSettings() {
            this.pop3PortField = 110L;
            this.lockPop3PortField = false;
            this.applyModePop3PortField = InternetMailConnectionSettingsApplyModePop3Port.ADMIN;
            this.smtpPortField = 25L;
            this.lockSmtpPortField = false;
            this.applyModeSmtpPortField = InternetMailConnectionSettingsApplyModeSmtpPort.ADMIN;
            this.allowEncryptedPop3Field = false;
            this.lockAllowEncryptedPop3Field = false;
            this.applyModeAllowEncryptedPop3Field = InternetMailConnectionSettingsApplyModeAllowEncryptedPop3.ADMIN;
            this.allowEncryptedSmtpField = false;
            this.lockAllowEncryptedSmtpField = false;
            this.applyModeAllowEncryptedSmtpField = InternetMailConnectionSettingsApplyModeAllowEncryptedSmtp.ADMIN;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "110")]
        public long Pop3Port {
            get {
                return this.pop3PortField;
            }
            set {
                this.pop3PortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockPop3Port {
            get {
                return this.lockPop3PortField;
            }
            set {
                this.lockPop3PortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetMailConnectionSettingsApplyModePop3Port.ADMIN)]
        public InternetMailConnectionSettingsApplyModePop3Port ApplyModePop3Port {
            get {
                return this.applyModePop3PortField;
            }
            set {
                this.applyModePop3PortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "25")]
        public long SmtpPort {
            get {
                return this.smtpPortField;
            }
            set {
                this.smtpPortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockSmtpPort {
            get {
                return this.lockSmtpPortField;
            }
            set {
                this.lockSmtpPortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetMailConnectionSettingsApplyModeSmtpPort.ADMIN)]
        public InternetMailConnectionSettingsApplyModeSmtpPort ApplyModeSmtpPort {
            get {
                return this.applyModeSmtpPortField;
            }
            set {
                this.applyModeSmtpPortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AllowEncryptedPop3 {
            get {
                return this.allowEncryptedPop3Field;
            }
            set {
                this.allowEncryptedPop3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockAllowEncryptedPop3 {
            get {
                return this.lockAllowEncryptedPop3Field;
            }
            set {
                this.lockAllowEncryptedPop3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetMailConnectionSettingsApplyModeAllowEncryptedPop3.ADMIN)]
        public InternetMailConnectionSettingsApplyModeAllowEncryptedPop3 ApplyModeAllowEncryptedPop3 {
            get {
                return this.applyModeAllowEncryptedPop3Field;
            }
            set {
                this.applyModeAllowEncryptedPop3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AllowEncryptedSmtp {
            get {
                return this.allowEncryptedSmtpField;
            }
            set {
                this.allowEncryptedSmtpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockAllowEncryptedSmtp {
            get {
                return this.lockAllowEncryptedSmtpField;
            }
            set {
                this.lockAllowEncryptedSmtpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetMailConnectionSettingsApplyModeAllowEncryptedSmtp.ADMIN)]
        public InternetMailConnectionSettingsApplyModeAllowEncryptedSmtp ApplyModeAllowEncryptedSmtp {
            get {
                return this.applyModeAllowEncryptedSmtpField;
            }
            set {
                this.applyModeAllowEncryptedSmtpField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SelectedSmtp : Schema {
        
        private long smtpPortField;
        
        private SelectedSmtpApplyModeSmtpPort applyModeSmtpPortField;
        
        private string serverNameField;
        
        private SelectedSmtpApplyModeServerName applyModeServerNameField;
        
        private string userNameField;
        
        private SelectedSmtpApplyModeUserName applyModeUserNameField;
        
        private string passwordField;
        
        private string password2Field;
        
        private SelectedSmtpApplyModePassword applyModePasswordField;
        
        private string reversePathField;
        
        private SelectedSmtpApplyModeReversePath applyModeReversePathField;

        public SelectedSmtp() {
            this.smtpPortField = 25L;
            this.applyModeSmtpPortField = SelectedSmtpApplyModeSmtpPort.ADMIN;
            this.applyModeServerNameField = SelectedSmtpApplyModeServerName.ADMIN;
            this.applyModeUserNameField = SelectedSmtpApplyModeUserName.ADMIN;
            this.applyModePasswordField = SelectedSmtpApplyModePassword.ADMIN;
            this.applyModeReversePathField = SelectedSmtpApplyModeReversePath.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "25")]
        public long SmtpPort {
            get {
                return this.smtpPortField;
            }
            set {
                this.smtpPortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SelectedSmtpApplyModeSmtpPort.ADMIN)]
        public SelectedSmtpApplyModeSmtpPort ApplyModeSmtpPort {
            get {
                return this.applyModeSmtpPortField;
            }
            set {
                this.applyModeSmtpPortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ServerName {
            get {
                return this.serverNameField;
            }
            set {
                this.serverNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SelectedSmtpApplyModeServerName.ADMIN)]
        public SelectedSmtpApplyModeServerName ApplyModeServerName {
            get {
                return this.applyModeServerNameField;
            }
            set {
                this.applyModeServerNameField = value;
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
        [System.ComponentModel.DefaultValueAttribute(SelectedSmtpApplyModeUserName.ADMIN)]
        public SelectedSmtpApplyModeUserName ApplyModeUserName {
            get {
                return this.applyModeUserNameField;
            }
            set {
                this.applyModeUserNameField = value;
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
        public string Password2 {
            get {
                return this.password2Field;
            }
            set {
                this.password2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SelectedSmtpApplyModePassword.ADMIN)]
        public SelectedSmtpApplyModePassword ApplyModePassword {
            get {
                return this.applyModePasswordField;
            }
            set {
                this.applyModePasswordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ReversePath {
            get {
                return this.reversePathField;
            }
            set {
                this.reversePathField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SelectedSmtpApplyModeReversePath.ADMIN)]
        public SelectedSmtpApplyModeReversePath ApplyModeReversePath {
            get {
                return this.applyModeReversePathField;
            }
            set {
                this.applyModeReversePathField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SenderSmtp : Schema {
        
        private long smtpPortField;
        
        private SenderSmtpApplyModeSmtpPort applyModeSmtpPortField;
        
        private string serverNameField;
        
        private SenderSmtpApplyModeServerName applyModeServerNameField;
        
        private string userNameField;
        
        private SenderSmtpApplyModeUserName applyModeUserNameField;
        
        private string passwordField;
        
        private string password2Field;
        
        private SenderSmtpApplyModePassword applyModePasswordField;
        
        private string reversePathField;
        
        private SenderSmtpApplyModeReversePath applyModeReversePathField;

        public SenderSmtp() {
            this.smtpPortField = 25L;
            this.applyModeSmtpPortField = SenderSmtpApplyModeSmtpPort.ADMIN;
            this.applyModeServerNameField = SenderSmtpApplyModeServerName.ADMIN;
            this.applyModeUserNameField = SenderSmtpApplyModeUserName.ADMIN;
            this.applyModePasswordField = SenderSmtpApplyModePassword.ADMIN;
            this.applyModeReversePathField = SenderSmtpApplyModeReversePath.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "25")]
        public long SmtpPort {
            get {
                return this.smtpPortField;
            }
            set {
                this.smtpPortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SenderSmtpApplyModeSmtpPort.ADMIN)]
        public SenderSmtpApplyModeSmtpPort ApplyModeSmtpPort {
            get {
                return this.applyModeSmtpPortField;
            }
            set {
                this.applyModeSmtpPortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ServerName {
            get {
                return this.serverNameField;
            }
            set {
                this.serverNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SenderSmtpApplyModeServerName.ADMIN)]
        public SenderSmtpApplyModeServerName ApplyModeServerName {
            get {
                return this.applyModeServerNameField;
            }
            set {
                this.applyModeServerNameField = value;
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
        [System.ComponentModel.DefaultValueAttribute(SenderSmtpApplyModeUserName.ADMIN)]
        public SenderSmtpApplyModeUserName ApplyModeUserName {
            get {
                return this.applyModeUserNameField;
            }
            set {
                this.applyModeUserNameField = value;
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
        public string Password2 {
            get {
                return this.password2Field;
            }
            set {
                this.password2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SenderSmtpApplyModePassword.ADMIN)]
        public SenderSmtpApplyModePassword ApplyModePassword {
            get {
                return this.applyModePasswordField;
            }
            set {
                this.applyModePasswordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ReversePath {
            get {
                return this.reversePathField;
            }
            set {
                this.reversePathField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SenderSmtpApplyModeReversePath.ADMIN)]
        public SenderSmtpApplyModeReversePath ApplyModeReversePath {
            get {
                return this.applyModeReversePathField;
            }
            set {
                this.applyModeReversePathField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class InternetMail : Schema {
        
        private MailFileTypes mailFileTypesField;
        
        private CompressedFiles compressedFilesField;
        
        private APActions aPActionsField;
        
        private BackupOptions backupOptionsField;
        
        private NotificationOptions notificationOptionsField;
        
        private Warning warningField;
        
        private Sender senderField;
        
        private SenderSmtp senderSmtpField;
        
        private Selected selectedField;
        
        private SelectedSmtp selectedSmtpField;
        
        private InternetMailConnectionSettings internetMailConnectionSettingsField;
        
        private InternetMailHeuristics internetMailHeuristicsField;
        
        private InternetMailDisplaySettings internetMailDisplaySettingsField;
        
        private RemediationOptions remediationOptionsField;
        
        private bool enableSnapinField;
        
        private bool lockEnableSnapinField;
        
        private InternetMailApplyModeEnableSnapin applyModeEnableSnapinField;
        
        private bool displayLocallyField;
        
        private bool lockDisplayLocallyField;
        
        private InternetMailApplyModeDisplayLocally applyModeDisplayLocallyField;

        public InternetMail() {
            this.enableSnapinField = true;
            this.lockEnableSnapinField = true;
            this.applyModeEnableSnapinField = InternetMailApplyModeEnableSnapin.ADMIN;
            this.displayLocallyField = true;
            this.lockDisplayLocallyField = true;
            this.applyModeDisplayLocallyField = InternetMailApplyModeDisplayLocally.ADMIN;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MailFileTypes MailFileTypes {
            get {
                return this.mailFileTypesField;
            }
            set {
                this.mailFileTypesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CompressedFiles CompressedFiles {
            get {
                return this.compressedFilesField;
            }
            set {
                this.compressedFilesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public APActions APActions {
            get {
                return this.aPActionsField;
            }
            set {
                this.aPActionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BackupOptions BackupOptions {
            get {
                return this.backupOptionsField;
            }
            set {
                this.backupOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NotificationOptions NotificationOptions {
            get {
                return this.notificationOptionsField;
            }
            set {
                this.notificationOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Warning Warning {
            get {
                return this.warningField;
            }
            set {
                this.warningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Sender Sender {
            get {
                return this.senderField;
            }
            set {
                this.senderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SenderSmtp SenderSmtp {
            get {
                return this.senderSmtpField;
            }
            set {
                this.senderSmtpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Selected Selected {
            get {
                return this.selectedField;
            }
            set {
                this.selectedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SelectedSmtp SelectedSmtp {
            get {
                return this.selectedSmtpField;
            }
            set {
                this.selectedSmtpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public InternetMailConnectionSettings InternetMailConnectionSettings {
            get {
                return this.internetMailConnectionSettingsField;
            }
            set {
                this.internetMailConnectionSettingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public InternetMailHeuristics InternetMailHeuristics {
            get {
                return this.internetMailHeuristicsField;
            }
            set {
                this.internetMailHeuristicsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public InternetMailDisplaySettings InternetMailDisplaySettings {
            get {
                return this.internetMailDisplaySettingsField;
            }
            set {
                this.internetMailDisplaySettingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RemediationOptions RemediationOptions {
            get {
                return this.remediationOptionsField;
            }
            set {
                this.remediationOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableSnapin {
            get {
                return this.enableSnapinField;
            }
            set {
                this.enableSnapinField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool LockEnableSnapin {
            get {
                return this.lockEnableSnapinField;
            }
            set {
                this.lockEnableSnapinField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetMailApplyModeEnableSnapin.ADMIN)]
        public InternetMailApplyModeEnableSnapin ApplyModeEnableSnapin {
            get {
                return this.applyModeEnableSnapinField;
            }
            set {
                this.applyModeEnableSnapinField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DisplayLocally {
            get {
                return this.displayLocallyField;
            }
            set {
                this.displayLocallyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool LockDisplayLocally {
            get {
                return this.lockDisplayLocallyField;
            }
            set {
                this.lockDisplayLocallyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetMailApplyModeDisplayLocally.ADMIN)]
        public InternetMailApplyModeDisplayLocally ApplyModeDisplayLocally {
            get {
                return this.applyModeDisplayLocallyField;
            }
            set {
                this.applyModeDisplayLocallyField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AVEmailAutoProtect : Schema {
        
        private InternetMail internetMailField;
        
        private LotusNotes lotusNotesField;
        
        private MicrosoftExchangeClient microsoftExchangeClientField;
        
        private string nameField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public InternetMail InternetMail {
            get {
                return this.internetMailField;
            }
            set {
                this.internetMailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LotusNotes LotusNotes {
            get {
                return this.lotusNotesField;
            }
            set {
                this.lotusNotesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MicrosoftExchangeClient MicrosoftExchangeClient {
            get {
                return this.microsoftExchangeClientField;
            }
            set {
                this.microsoftExchangeClientField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AVEmailAutoProtectZone : Schema {
        
        private AVEmailAutoProtect[] aVEmailAutoProtectField;
        
        [System.Xml.Serialization.XmlElementAttribute("AVEmailAutoProtect", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVEmailAutoProtect[] AVEmailAutoProtect {
            get {
                return this.aVEmailAutoProtectField;
            }
            set {
                this.aVEmailAutoProtectField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LinuxAVCommandScanOptions : Schema {
        
        private AVCommandScan[] aVCommandScanField;
        
        private string nameField;
        
        [System.Xml.Serialization.XmlElementAttribute("AVCommandScan", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVCommandScan[] AVCommandScan {
            get {
                return this.aVCommandScanField;
            }
            set {
                this.aVCommandScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LinuxAVCommandScanOptionsZone : Schema {
        
        private LinuxAVCommandScanOptions[] linuxAVCommandScanOptionsField;
        
        [System.Xml.Serialization.XmlElementAttribute("LinuxAVCommandScanOptions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LinuxAVCommandScanOptions[] LinuxAVCommandScanOptions {
            get {
                return this.linuxAVCommandScanOptionsField;
            }
            set {
                this.linuxAVCommandScanOptionsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LinuxAVAdminDefinedScanOptions : Schema {
        
        private AdvancedScanOptions advancedScanOptionsField;
        
        private AVScheduledScan[] aVScheduledScanField;
        
        private string nameField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AdvancedScanOptions AdvancedScanOptions {
            get {
                return this.advancedScanOptionsField;
            }
            set {
                this.advancedScanOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("AVScheduledScan", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AVScheduledScan[] AVScheduledScan {
            get {
                return this.aVScheduledScanField;
            }
            set {
                this.aVScheduledScanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LinuxAVAdminDefinedScanOptionsZone : Schema {
        
        private LinuxAVAdminDefinedScanOptions[] linuxAVAdminDefinedScanOptionsField;
        
        [System.Xml.Serialization.XmlElementAttribute("LinuxAVAdminDefinedScanOptions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LinuxAVAdminDefinedScanOptions[] LinuxAVAdminDefinedScanOptions {
            get {
                return this.linuxAVAdminDefinedScanOptionsField;
            }
            set {
                this.linuxAVAdminDefinedScanOptionsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LinuxAVAutoProtect : Schema {
        
        private FileTypes fileTypesField;
        
        private ScanOptions scanOptionsField;
        
        private DriveTypes driveTypesField;
        
        private AdvancedAPScanOptions advancedAPScanOptionsField;
        
        private APActions aPActionsField;
        
        private RemediationOptions remediationOptionsField;
        
        private NotificationOptions notificationOptionsField;
        
        private DownloadAdvisorOptions downloadAdvisorOptionsField;
        
        private string nameField;
        
        private bool enableAutoProtectField;
        
        private bool lockEnableAutoProtectField;
        
        private LinuxAVAutoProtectApplyModeEnableAutoProtect applyModeEnableAutoProtectField;

        public LinuxAVAutoProtect() {
            this.enableAutoProtectField = true;
            this.lockEnableAutoProtectField = false;
            this.applyModeEnableAutoProtectField = LinuxAVAutoProtectApplyModeEnableAutoProtect.ADMIN;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FileTypes FileTypes {
            get {
                return this.fileTypesField;
            }
            set {
                this.fileTypesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ScanOptions ScanOptions {
            get {
                return this.scanOptionsField;
            }
            set {
                this.scanOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DriveTypes DriveTypes {
            get {
                return this.driveTypesField;
            }
            set {
                this.driveTypesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AdvancedAPScanOptions AdvancedAPScanOptions {
            get {
                return this.advancedAPScanOptionsField;
            }
            set {
                this.advancedAPScanOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public APActions APActions {
            get {
                return this.aPActionsField;
            }
            set {
                this.aPActionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RemediationOptions RemediationOptions {
            get {
                return this.remediationOptionsField;
            }
            set {
                this.remediationOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NotificationOptions NotificationOptions {
            get {
                return this.notificationOptionsField;
            }
            set {
                this.notificationOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DownloadAdvisorOptions DownloadAdvisorOptions {
            get {
                return this.downloadAdvisorOptionsField;
            }
            set {
                this.downloadAdvisorOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableAutoProtect {
            get {
                return this.enableAutoProtectField;
            }
            set {
                this.enableAutoProtectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableAutoProtect {
            get {
                return this.lockEnableAutoProtectField;
            }
            set {
                this.lockEnableAutoProtectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(LinuxAVAutoProtectApplyModeEnableAutoProtect.ADMIN)]
        public LinuxAVAutoProtectApplyModeEnableAutoProtect ApplyModeEnableAutoProtect {
            get {
                return this.applyModeEnableAutoProtectField;
            }
            set {
                this.applyModeEnableAutoProtectField = value;
            }
        }
    }
}
