using System.Xml.Serialization;

namespace Alvovio.Diag.Os.SepConfigs {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MicrosoftExchangeClient : Schema {
        private MailFileTypes mailFileTypesField;

        private CompressedFiles compressedFilesField;

        private APActions aPActionsField;

        private BackupOptions backupOptionsField;

        private NotificationOptions notificationOptionsField;

        private Warning warningField;

        private Sender senderField;

        private Selected selectedField;

        private RemediationOptions remediationOptionsField;

        private bool enableSnapinField;

        private bool lockEnableSnapinField;

        private MicrosoftExchangeClientApplyModeEnableSnapin applyModeEnableSnapinField;

        private bool displayLocallyField;

        private bool lockDisplayLocallyField;

        private MicrosoftExchangeClientApplyModeDisplayLocally applyModeDisplayLocallyField;

        public MicrosoftExchangeClient() {
            this.enableSnapinField = true;
            this.lockEnableSnapinField = true;
            this.applyModeEnableSnapinField = MicrosoftExchangeClientApplyModeEnableSnapin.ADMIN;
            this.displayLocallyField = true;
            this.lockDisplayLocallyField = true;
            this.applyModeDisplayLocallyField = MicrosoftExchangeClientApplyModeDisplayLocally.ADMIN;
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
        public Selected Selected {
            get {
                return this.selectedField;
            }
            set {
                this.selectedField = value;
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
        [System.ComponentModel.DefaultValueAttribute(MicrosoftExchangeClientApplyModeEnableSnapin.ADMIN)]
        public MicrosoftExchangeClientApplyModeEnableSnapin ApplyModeEnableSnapin {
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
        [System.ComponentModel.DefaultValueAttribute(MicrosoftExchangeClientApplyModeDisplayLocally.ADMIN)]
        public MicrosoftExchangeClientApplyModeDisplayLocally ApplyModeDisplayLocally {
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
    public class MailFileTypes : Schema {

        private ExtensionsList extensionsListField;

        private bool selectedExtTypesField;

        private bool lockSelectedExtTypesField;

        private MailFileTypesApplyModeSelectedExtTypes applyModeSelectedExtTypesField;
        
        public MailFileTypes() {
            this.selectedExtTypesField = false;
            this.lockSelectedExtTypesField = false;
            this.applyModeSelectedExtTypesField = MailFileTypesApplyModeSelectedExtTypes.ADMIN;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ExtensionsList ExtensionsList {
            get {
                return this.extensionsListField;
            }
            set {
                this.extensionsListField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SelectedExtTypes {
            get {
                return this.selectedExtTypesField;
            }
            set {
                this.selectedExtTypesField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockSelectedExtTypes {
            get {
                return this.lockSelectedExtTypesField;
            }
            set {
                this.lockSelectedExtTypesField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MailFileTypesApplyModeSelectedExtTypes.ADMIN)]
        public MailFileTypesApplyModeSelectedExtTypes ApplyModeSelectedExtTypes {
            get {
                return this.applyModeSelectedExtTypesField;
            }
            set {
                this.applyModeSelectedExtTypesField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Warning : Schema {

        private WarningSubject warningSubjectField;

        private WarningMessage warningMessageField;

        private WarningInfectionInformation warningInfectionInformationField;

        private bool insertWarningField;

        private bool lockInsertWarningField;

        private WarningApplyModeInsertWarning applyModeInsertWarningField;

        private bool changeSubjectField;

        public Warning() {
            this.insertWarningField = true;
            this.lockInsertWarningField = false;
            this.applyModeInsertWarningField = WarningApplyModeInsertWarning.ADMIN;
            this.changeSubjectField = true;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public WarningSubject WarningSubject {
            get {
                return this.warningSubjectField;
            }
            set {
                this.warningSubjectField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public WarningMessage WarningMessage {
            get {
                return this.warningMessageField;
            }
            set {
                this.warningMessageField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public WarningInfectionInformation WarningInfectionInformation {
            get {
                return this.warningInfectionInformationField;
            }
            set {
                this.warningInfectionInformationField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool InsertWarning {
            get {
                return this.insertWarningField;
            }
            set {
                this.insertWarningField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockInsertWarning {
            get {
                return this.lockInsertWarningField;
            }
            set {
                this.lockInsertWarningField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(WarningApplyModeInsertWarning.ADMIN)]
        public WarningApplyModeInsertWarning ApplyModeInsertWarning {
            get {
                return this.applyModeInsertWarningField;
            }
            set {
                this.applyModeInsertWarningField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ChangeSubject {
            get {
                return this.changeSubjectField;
            }
            set {
                this.changeSubjectField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Sender : Schema {

        private SenderSubject senderSubjectField;

        private SenderMessage senderMessageField;

        private SenderInfectionInformation senderInfectionInformationField;

        private bool notifySenderField;

        private bool lockNotifySenderField;

        private SenderApplyModeNotifySender applyModeNotifySenderField;

        public Sender() {
            this.notifySenderField = true;
            this.lockNotifySenderField = false;
            this.applyModeNotifySenderField = SenderApplyModeNotifySender.ADMIN;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SenderSubject SenderSubject {
            get {
                return this.senderSubjectField;
            }
            set {
                this.senderSubjectField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SenderMessage SenderMessage {
            get {
                return this.senderMessageField;
            }
            set {
                this.senderMessageField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SenderInfectionInformation SenderInfectionInformation {
            get {
                return this.senderInfectionInformationField;
            }
            set {
                this.senderInfectionInformationField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool NotifySender {
            get {
                return this.notifySenderField;
            }
            set {
                this.notifySenderField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockNotifySender {
            get {
                return this.lockNotifySenderField;
            }
            set {
                this.lockNotifySenderField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SenderApplyModeNotifySender.ADMIN)]
        public SenderApplyModeNotifySender ApplyModeNotifySender {
            get {
                return this.applyModeNotifySenderField;
            }
            set {
                this.applyModeNotifySenderField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Selected : Schema {

        private SelectedSubject selectedSubjectField;

        private SelectedMessage selectedMessageField;

        private SelectedInfectionInformation selectedInfectionInformationField;

        private Recipients recipientsField;

        private bool notifySelectedField;

        private bool lockNotifySelectedField;

        private SelectedApplyModeNotifySelected applyModeNotifySelectedField;

        private bool lockRecipientsField;

        private SelectedApplyModeRecipients applyModeRecipientsField;

        public Selected() {
            this.notifySelectedField = true;
            this.lockNotifySelectedField = false;
            this.applyModeNotifySelectedField = SelectedApplyModeNotifySelected.ADMIN;
            this.lockRecipientsField = false;
            this.applyModeRecipientsField = SelectedApplyModeRecipients.ADMIN;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SelectedSubject SelectedSubject {
            get {
                return this.selectedSubjectField;
            }
            set {
                this.selectedSubjectField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SelectedMessage SelectedMessage {
            get {
                return this.selectedMessageField;
            }
            set {
                this.selectedMessageField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SelectedInfectionInformation SelectedInfectionInformation {
            get {
                return this.selectedInfectionInformationField;
            }
            set {
                this.selectedInfectionInformationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Recipients Recipients {
            get {
                return this.recipientsField;
            }
            set {
                this.recipientsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool NotifySelected {
            get {
                return this.notifySelectedField;
            }
            set {
                this.notifySelectedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockNotifySelected {
            get {
                return this.lockNotifySelectedField;
            }
            set {
                this.lockNotifySelectedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SelectedApplyModeNotifySelected.ADMIN)]
        public SelectedApplyModeNotifySelected ApplyModeNotifySelected {
            get {
                return this.applyModeNotifySelectedField;
            }
            set {
                this.applyModeNotifySelectedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockRecipients {
            get {
                return this.lockRecipientsField;
            }
            set {
                this.lockRecipientsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SelectedApplyModeRecipients.ADMIN)]
        public SelectedApplyModeRecipients ApplyModeRecipients {
            get {
                return this.applyModeRecipientsField;
            }
            set {
                this.applyModeRecipientsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Recipients : Schema {

        private Item[] itemField;

        private bool lockedField;

        private RecipientsApplyMode applyModeField;

        public Recipients() {
            this.lockedField = false;
            this.applyModeField = RecipientsApplyMode.ADMIN;
        }

        [System.Xml.Serialization.XmlElementAttribute("Item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Item[] Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool locked {
            get {
                return this.lockedField;
            }
            set {
                this.lockedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(RecipientsApplyMode.ADMIN)]
        public RecipientsApplyMode ApplyMode {
            get {
                return this.applyModeField;
            }
            set {
                this.applyModeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LotusNotes : Schema {

        private MailFileTypes mailFileTypesField;

        private CompressedFiles compressedFilesField;

        private APActions aPActionsField;

        private BackupOptions backupOptionsField;

        private NotificationOptions notificationOptionsField;

        private Warning warningField;

        private Sender senderField;

        private Selected selectedField;

        private RemediationOptions remediationOptionsField;

        private bool enableSnapinField;

        private bool lockEnableSnapinField;

        private LotusNotesApplyModeEnableSnapin applyModeEnableSnapinField;

        private bool displayLocallyField;

        private bool lockDisplayLocallyField;

        private LotusNotesApplyModeDisplayLocally applyModeDisplayLocallyField;

        public LotusNotes() {
            this.enableSnapinField = true;
            this.lockEnableSnapinField = true;
            this.applyModeEnableSnapinField = LotusNotesApplyModeEnableSnapin.ADMIN;
            this.displayLocallyField = true;
            this.lockDisplayLocallyField = true;
            this.applyModeDisplayLocallyField = LotusNotesApplyModeDisplayLocally.ADMIN;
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
        public Selected Selected {
            get {
                return this.selectedField;
            }
            set {
                this.selectedField = value;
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
        [System.ComponentModel.DefaultValueAttribute(LotusNotesApplyModeEnableSnapin.ADMIN)]
        public LotusNotesApplyModeEnableSnapin ApplyModeEnableSnapin {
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
        [System.ComponentModel.DefaultValueAttribute(LotusNotesApplyModeDisplayLocally.ADMIN)]
        public LotusNotesApplyModeDisplayLocally ApplyModeDisplayLocally {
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
    public class InternetMailDisplaySettings : Schema {

        private bool displayProgressWindowField;

        private bool lockDisplayProgressWindowField;

        private InternetMailDisplaySettingsApplyModeDisplayProgressWindow applyModeDisplayProgressWindowField;

        private bool displayIconField;

        private bool lockDisplayIconField;

        private InternetMailDisplaySettingsApplyModeDisplayIcon applyModeDisplayIconField;

        public InternetMailDisplaySettings() {
            this.displayProgressWindowField = true;
            this.lockDisplayProgressWindowField = false;
            this.applyModeDisplayProgressWindowField = InternetMailDisplaySettingsApplyModeDisplayProgressWindow.ADMIN;
            this.displayIconField = false;
            this.lockDisplayIconField = false;
            this.applyModeDisplayIconField = InternetMailDisplaySettingsApplyModeDisplayIcon.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DisplayProgressWindow {
            get {
                return this.displayProgressWindowField;
            }
            set {
                this.displayProgressWindowField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockDisplayProgressWindow {
            get {
                return this.lockDisplayProgressWindowField;
            }
            set {
                this.lockDisplayProgressWindowField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetMailDisplaySettingsApplyModeDisplayProgressWindow.ADMIN)]
        public InternetMailDisplaySettingsApplyModeDisplayProgressWindow ApplyModeDisplayProgressWindow {
            get {
                return this.applyModeDisplayProgressWindowField;
            }
            set {
                this.applyModeDisplayProgressWindowField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DisplayIcon {
            get {
                return this.displayIconField;
            }
            set {
                this.displayIconField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockDisplayIcon {
            get {
                return this.lockDisplayIconField;
            }
            set {
                this.lockDisplayIconField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetMailDisplaySettingsApplyModeDisplayIcon.ADMIN)]
        public InternetMailDisplaySettingsApplyModeDisplayIcon ApplyModeDisplayIcon {
            get {
                return this.applyModeDisplayIconField;
            }
            set {
                this.applyModeDisplayIconField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class InternetMailHeuristics : Schema {

        private bool enableOEHField;

        private bool lockEnableOEHField;

        private InternetMailHeuristicsApplyModeEnableOEH applyModeEnableOEHField;

        private InternetMailHeuristicsFirstAction firstActionField;

        private bool lockFirstActionField;

        private InternetMailHeuristicsApplyModeFirstAction applyModeFirstActionField;

        private InternetMailHeuristicsSecondAction secondActionField;

        private bool lockSecondActionField;

        private InternetMailHeuristicsApplyModeSecondAction applyModeSecondActionField;

        public InternetMailHeuristics() {
            this.enableOEHField = true;
            this.lockEnableOEHField = false;
            this.applyModeEnableOEHField = InternetMailHeuristicsApplyModeEnableOEH.ADMIN;
            this.firstActionField = InternetMailHeuristicsFirstAction.QUARANTINE_THREAT;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = InternetMailHeuristicsApplyModeFirstAction.ADMIN;
            this.secondActionField = InternetMailHeuristicsSecondAction.DELETE_THREAT;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = InternetMailHeuristicsApplyModeSecondAction.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableOEH {
            get {
                return this.enableOEHField;
            }
            set {
                this.enableOEHField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableOEH {
            get {
                return this.lockEnableOEHField;
            }
            set {
                this.lockEnableOEHField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetMailHeuristicsApplyModeEnableOEH.ADMIN)]
        public InternetMailHeuristicsApplyModeEnableOEH ApplyModeEnableOEH {
            get {
                return this.applyModeEnableOEHField;
            }
            set {
                this.applyModeEnableOEHField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetMailHeuristicsFirstAction.QUARANTINE_THREAT)]
        public InternetMailHeuristicsFirstAction FirstAction {
            get {
                return this.firstActionField;
            }
            set {
                this.firstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockFirstAction {
            get {
                return this.lockFirstActionField;
            }
            set {
                this.lockFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetMailHeuristicsApplyModeFirstAction.ADMIN)]
        public InternetMailHeuristicsApplyModeFirstAction ApplyModeFirstAction {
            get {
                return this.applyModeFirstActionField;
            }
            set {
                this.applyModeFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetMailHeuristicsSecondAction.DELETE_THREAT)]
        public InternetMailHeuristicsSecondAction SecondAction {
            get {
                return this.secondActionField;
            }
            set {
                this.secondActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockSecondAction {
            get {
                return this.lockSecondActionField;
            }
            set {
                this.lockSecondActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(InternetMailHeuristicsApplyModeSecondAction.ADMIN)]
        public InternetMailHeuristicsApplyModeSecondAction ApplyModeSecondAction {
            get {
                return this.applyModeSecondActionField;
            }
            set {
                this.applyModeSecondActionField = value;
            }
        }
    }
}
