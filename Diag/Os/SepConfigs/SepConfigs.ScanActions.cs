namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Items : Schema {
        
        private Folders foldersField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Folders Folders {
            get {
                return this.foldersField;
            }
            set {
                this.foldersField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Folders : Schema {
        
        private Path[] pathField;
        
        private FoldersApplyMode applyModeField;
        
        private bool lockedField;
        
        public Folders() {
            this.applyModeField = FoldersApplyMode.ADMIN;
            this.lockedField = false;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Path", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Path[] Path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FoldersApplyMode.ADMIN)]
        public FoldersApplyMode ApplyMode {
            get {
                return this.applyModeField;
            }
            set {
                this.applyModeField = value;
            }
        }
        
        /// <remarks/>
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
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ScanFileTypes : Schema {
        
        private ExtensionsList extensionsListField;
        
        private bool extTypesField;
        
        public ScanFileTypes() {
            this.extTypesField = false;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ExtensionsList ExtensionsList {
            get {
                return this.extensionsListField;
            }
            set {
                this.extensionsListField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ExtTypes {
            get {
                return this.extTypesField;
            }
            set {
                this.extTypesField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ExtensionsList : Schema {
        
        private Item[] itemField;
        
        private bool lockedField;
        
        private ExtensionsListApplyMode applyModeField;
        
        public ExtensionsList() {
            this.lockedField = false;
            this.applyModeField = ExtensionsListApplyMode.ADMIN;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Item[] Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ExtensionsListApplyMode.ADMIN)]
        public ExtensionsListApplyMode ApplyMode {
            get {
                return this.applyModeField;
            }
            set {
                this.applyModeField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Enhancements : Schema {
        
        private bool scanMemoryField;
        
        private bool scanLoadpointsField;
        
        private bool scanERASERDefsField;
        
        public Enhancements() {
            this.scanMemoryField = true;
            this.scanLoadpointsField = true;
            this.scanERASERDefsField = false;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ScanMemory {
            get {
                return this.scanMemoryField;
            }
            set {
                this.scanMemoryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ScanLoadpoints {
            get {
                return this.scanLoadpointsField;
            }
            set {
                this.scanLoadpointsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ScanERASERDefs {
            get {
                return this.scanERASERDefsField;
            }
            set {
                this.scanERASERDefsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CompressedFiles : Schema {
        
        private bool scanCompressedField;
        
        private bool lockScanCompressedField;
        
        private CompressedFilesApplyModeScanCompressed applyModeScanCompressedField;
        
        private bool lockScanDepthField;
        
        private CompressedFilesApplyModeScanDepth applyModeScanDepthField;
        
        private long scanDepthField;
        
        public CompressedFiles() {
            this.scanCompressedField = true;
            this.lockScanCompressedField = false;
            this.applyModeScanCompressedField = CompressedFilesApplyModeScanCompressed.ADMIN;
            this.lockScanDepthField = false;
            this.applyModeScanDepthField = CompressedFilesApplyModeScanDepth.ADMIN;
            this.scanDepthField = ((long)(3));
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ScanCompressed {
            get {
                return this.scanCompressedField;
            }
            set {
                this.scanCompressedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockScanCompressed {
            get {
                return this.lockScanCompressedField;
            }
            set {
                this.lockScanCompressedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(CompressedFilesApplyModeScanCompressed.ADMIN)]
        public CompressedFilesApplyModeScanCompressed ApplyModeScanCompressed {
            get {
                return this.applyModeScanCompressedField;
            }
            set {
                this.applyModeScanCompressedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockScanDepth {
            get {
                return this.lockScanDepthField;
            }
            set {
                this.lockScanDepthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(CompressedFilesApplyModeScanDepth.ADMIN)]
        public CompressedFilesApplyModeScanDepth ApplyModeScanDepth {
            get {
                return this.applyModeScanDepthField;
            }
            set {
                this.applyModeScanDepthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(((long)(3)))]
        public long ScanDepth {
            get {
                return this.scanDepthField;
            }
            set {
                this.scanDepthField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class StorageMigration : Schema {
        
        private long migrationOptionField;
        
        private bool backupSemanticsField;
        
        private StorageMigrationAccessType accessTypeField;
        
        private long accessWindowField;
        
        public StorageMigration() {
            this.migrationOptionField = ((long)(4194304));
            this.backupSemanticsField = false;
            this.accessTypeField = StorageMigrationAccessType.ACCESSED;
            this.accessWindowField = ((long)(30));
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(((long)(4194304)))]
        public long MigrationOption {
            get {
                return this.migrationOptionField;
            }
            set {
                this.migrationOptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool BackupSemantics {
            get {
                return this.backupSemanticsField;
            }
            set {
                this.backupSemanticsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(StorageMigrationAccessType.ACCESSED)]
        public StorageMigrationAccessType AccessType {
            get {
                return this.accessTypeField;
            }
            set {
                this.accessTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(((long)(30)))]
        public long AccessWindow {
            get {
                return this.accessWindowField;
            }
            set {
                this.accessWindowField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ThrottleScan : Schema {
        
        private long scanTuningField;
        
        private bool throttleNetwareField;
        
        private long netwarePriorityField;
        
        public ThrottleScan() {
            this.scanTuningField = ((long)(10));
            this.throttleNetwareField = false;
            this.netwarePriorityField = ((long)(41));
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(((long)(10)))]
        public long ScanTuning {
            get {
                return this.scanTuningField;
            }
            set {
                this.scanTuningField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ThrottleNetware {
            get {
                return this.throttleNetwareField;
            }
            set {
                this.throttleNetwareField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(((long)(41)))]
        public long NetwarePriority {
            get {
                return this.netwarePriorityField;
            }
            set {
                this.netwarePriorityField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class APActions : Schema {
        
        private MacroVirusAction macroVirusActionField;
        
        private NonMacroVirusAction nonMacroVirusActionField;
        
        private SecurityRisksAction securityRisksActionField;
        
        private ThreatActionExceptionList threatActionExceptionListField;
        
        private UberMalwareAction uberMalwareActionField;
        
        private UberSecurityRisksAction uberSecurityRisksActionField;
        
        private UberExperimentalHeuristicsAction uberExperimentalHeuristicsActionField;
        
        private UberAdvancedHeuristicsAction uberAdvancedHeuristicsActionField;
        
        private UberReputationBasedAdvancedHeuristicsAction uberReputationBasedAdvancedHeuristicsActionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MacroVirusAction MacroVirusAction {
            get {
                return this.macroVirusActionField;
            }
            set {
                this.macroVirusActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public NonMacroVirusAction NonMacroVirusAction {
            get {
                return this.nonMacroVirusActionField;
            }
            set {
                this.nonMacroVirusActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SecurityRisksAction SecurityRisksAction {
            get {
                return this.securityRisksActionField;
            }
            set {
                this.securityRisksActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ThreatActionExceptionList ThreatActionExceptionList {
            get {
                return this.threatActionExceptionListField;
            }
            set {
                this.threatActionExceptionListField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UberMalwareAction UberMalwareAction {
            get {
                return this.uberMalwareActionField;
            }
            set {
                this.uberMalwareActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UberSecurityRisksAction UberSecurityRisksAction {
            get {
                return this.uberSecurityRisksActionField;
            }
            set {
                this.uberSecurityRisksActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UberExperimentalHeuristicsAction UberExperimentalHeuristicsAction {
            get {
                return this.uberExperimentalHeuristicsActionField;
            }
            set {
                this.uberExperimentalHeuristicsActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UberAdvancedHeuristicsAction UberAdvancedHeuristicsAction {
            get {
                return this.uberAdvancedHeuristicsActionField;
            }
            set {
                this.uberAdvancedHeuristicsActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UberReputationBasedAdvancedHeuristicsAction UberReputationBasedAdvancedHeuristicsAction {
            get {
                return this.uberReputationBasedAdvancedHeuristicsActionField;
            }
            set {
                this.uberReputationBasedAdvancedHeuristicsActionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MacroVirusAction : Schema {
        
        private MacroVirusActionFirstAction firstActionField;
        
        private MacroVirusActionSecondAction secondActionField;
        
        private bool lockFirstActionField;
        
        private MacroVirusActionApplyModeFirstAction applyModeFirstActionField;
        
        private bool lockSecondActionField;
        
        private MacroVirusActionApplyModeSecondAction applyModeSecondActionField;
        
        public MacroVirusAction() {
            this.firstActionField = MacroVirusActionFirstAction.LEAVE_ALONE;
            this.secondActionField = MacroVirusActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = MacroVirusActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = MacroVirusActionApplyModeSecondAction.ADMIN;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MacroVirusActionFirstAction.LEAVE_ALONE)]
        public MacroVirusActionFirstAction FirstAction {
            get {
                return this.firstActionField;
            }
            set {
                this.firstActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MacroVirusActionSecondAction.LEAVE_ALONE)]
        public MacroVirusActionSecondAction SecondAction {
            get {
                return this.secondActionField;
            }
            set {
                this.secondActionField = value;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MacroVirusActionApplyModeFirstAction.ADMIN)]
        public MacroVirusActionApplyModeFirstAction ApplyModeFirstAction {
            get {
                return this.applyModeFirstActionField;
            }
            set {
                this.applyModeFirstActionField = value;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(MacroVirusActionApplyModeSecondAction.ADMIN)]
        public MacroVirusActionApplyModeSecondAction ApplyModeSecondAction {
            get {
                return this.applyModeSecondActionField;
            }
            set {
                this.applyModeSecondActionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NonMacroVirusAction : Schema {
        
        private NonMacroVirusActionFirstAction firstActionField;
        
        private NonMacroVirusActionSecondAction secondActionField;
        
        private bool lockFirstActionField;
        
        private NonMacroVirusActionApplyModeFirstAction applyModeFirstActionField;
        
        private bool lockSecondActionField;
        
        private NonMacroVirusActionApplyModeSecondAction applyModeSecondActionField;
        
        public NonMacroVirusAction() {
            this.firstActionField = NonMacroVirusActionFirstAction.LEAVE_ALONE;
            this.secondActionField = NonMacroVirusActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = NonMacroVirusActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = NonMacroVirusActionApplyModeSecondAction.ADMIN;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(NonMacroVirusActionFirstAction.LEAVE_ALONE)]
        public NonMacroVirusActionFirstAction FirstAction {
            get {
                return this.firstActionField;
            }
            set {
                this.firstActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(NonMacroVirusActionSecondAction.LEAVE_ALONE)]
        public NonMacroVirusActionSecondAction SecondAction {
            get {
                return this.secondActionField;
            }
            set {
                this.secondActionField = value;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(NonMacroVirusActionApplyModeFirstAction.ADMIN)]
        public NonMacroVirusActionApplyModeFirstAction ApplyModeFirstAction {
            get {
                return this.applyModeFirstActionField;
            }
            set {
                this.applyModeFirstActionField = value;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(NonMacroVirusActionApplyModeSecondAction.ADMIN)]
        public NonMacroVirusActionApplyModeSecondAction ApplyModeSecondAction {
            get {
                return this.applyModeSecondActionField;
            }
            set {
                this.applyModeSecondActionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SecurityRisksAction : Schema {
        
        private HackerToolsAction hackerToolsActionField;
        
        private SpywareAction spywareActionField;
        
        private TrackwareAction trackwareActionField;
        
        private DialersAction dialersActionField;
        
        private RemoteAccessAction remoteAccessActionField;
        
        private OtherAction otherActionField;
        
        private AdwareAction adwareActionField;
        
        private CookieAction cookieActionField;
        
        private JokeProgramsAction jokeProgramsActionField;
        
        private SecurityRisksActionFirstAction firstActionField;
        
        private SecurityRisksActionSecondAction secondActionField;
        
        private bool lockFirstActionField;
        
        private SecurityRisksActionApplyModeFirstAction applyModeFirstActionField;
        
        private bool lockSecondActionField;
        
        private SecurityRisksActionApplyModeSecondAction applyModeSecondActionField;
        
        public SecurityRisksAction() {
            this.firstActionField = SecurityRisksActionFirstAction.LEAVE_ALONE;
            this.secondActionField = SecurityRisksActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = SecurityRisksActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = SecurityRisksActionApplyModeSecondAction.ADMIN;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HackerToolsAction HackerToolsAction {
            get {
                return this.hackerToolsActionField;
            }
            set {
                this.hackerToolsActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SpywareAction SpywareAction {
            get {
                return this.spywareActionField;
            }
            set {
                this.spywareActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TrackwareAction TrackwareAction {
            get {
                return this.trackwareActionField;
            }
            set {
                this.trackwareActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DialersAction DialersAction {
            get {
                return this.dialersActionField;
            }
            set {
                this.dialersActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RemoteAccessAction RemoteAccessAction {
            get {
                return this.remoteAccessActionField;
            }
            set {
                this.remoteAccessActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OtherAction OtherAction {
            get {
                return this.otherActionField;
            }
            set {
                this.otherActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AdwareAction AdwareAction {
            get {
                return this.adwareActionField;
            }
            set {
                this.adwareActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CookieAction CookieAction {
            get {
                return this.cookieActionField;
            }
            set {
                this.cookieActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public JokeProgramsAction JokeProgramsAction {
            get {
                return this.jokeProgramsActionField;
            }
            set {
                this.jokeProgramsActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SecurityRisksActionFirstAction.LEAVE_ALONE)]
        public SecurityRisksActionFirstAction FirstAction {
            get {
                return this.firstActionField;
            }
            set {
                this.firstActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SecurityRisksActionSecondAction.LEAVE_ALONE)]
        public SecurityRisksActionSecondAction SecondAction {
            get {
                return this.secondActionField;
            }
            set {
                this.secondActionField = value;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SecurityRisksActionApplyModeFirstAction.ADMIN)]
        public SecurityRisksActionApplyModeFirstAction ApplyModeFirstAction {
            get {
                return this.applyModeFirstActionField;
            }
            set {
                this.applyModeFirstActionField = value;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SecurityRisksActionApplyModeSecondAction.ADMIN)]
        public SecurityRisksActionApplyModeSecondAction ApplyModeSecondAction {
            get {
                return this.applyModeSecondActionField;
            }
            set {
                this.applyModeSecondActionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HackerToolsAction : Schema {
        
        private HackerToolsActionFirstAction firstActionField;
        
        private HackerToolsActionSecondAction secondActionField;
        
        private bool lockFirstActionField;
        
        private HackerToolsActionApplyModeFirstAction applyModeFirstActionField;
        
        private bool lockSecondActionField;
        
        private HackerToolsActionApplyModeSecondAction applyModeSecondActionField;
        
        private bool overrideSecurityRiskActionsField;
        
        private bool lockOverrideSecurityRiskActionsField;
        
        private HackerToolsActionApplyModeOverrideSecurityRiskActions applyModeOverrideSecurityRiskActionsField;
        
        public HackerToolsAction() {
            this.firstActionField = HackerToolsActionFirstAction.LEAVE_ALONE;
            this.secondActionField = HackerToolsActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = HackerToolsActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = HackerToolsActionApplyModeSecondAction.ADMIN;
            this.overrideSecurityRiskActionsField = false;
            this.lockOverrideSecurityRiskActionsField = false;
            this.applyModeOverrideSecurityRiskActionsField = HackerToolsActionApplyModeOverrideSecurityRiskActions.ADMIN;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HackerToolsActionFirstAction.LEAVE_ALONE)]
        public HackerToolsActionFirstAction FirstAction {
            get {
                return this.firstActionField;
            }
            set {
                this.firstActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HackerToolsActionSecondAction.LEAVE_ALONE)]
        public HackerToolsActionSecondAction SecondAction {
            get {
                return this.secondActionField;
            }
            set {
                this.secondActionField = value;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HackerToolsActionApplyModeFirstAction.ADMIN)]
        public HackerToolsActionApplyModeFirstAction ApplyModeFirstAction {
            get {
                return this.applyModeFirstActionField;
            }
            set {
                this.applyModeFirstActionField = value;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HackerToolsActionApplyModeSecondAction.ADMIN)]
        public HackerToolsActionApplyModeSecondAction ApplyModeSecondAction {
            get {
                return this.applyModeSecondActionField;
            }
            set {
                this.applyModeSecondActionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool OverrideSecurityRiskActions {
            get {
                return this.overrideSecurityRiskActionsField;
            }
            set {
                this.overrideSecurityRiskActionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockOverrideSecurityRiskActions {
            get {
                return this.lockOverrideSecurityRiskActionsField;
            }
            set {
                this.lockOverrideSecurityRiskActionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(HackerToolsActionApplyModeOverrideSecurityRiskActions.ADMIN)]
        public HackerToolsActionApplyModeOverrideSecurityRiskActions ApplyModeOverrideSecurityRiskActions {
            get {
                return this.applyModeOverrideSecurityRiskActionsField;
            }
            set {
                this.applyModeOverrideSecurityRiskActionsField = value;
            }
        }
    }
}
