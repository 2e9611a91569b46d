namespace Alvovio.Diag.Os.SepConfigs {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SpywareAction : Schema {
        
        private SpywareActionFirstAction firstActionField;
        
        private SpywareActionSecondAction secondActionField;
        
        private bool lockFirstActionField;
        
        private SpywareActionApplyModeFirstAction applyModeFirstActionField;
        
        private bool lockSecondActionField;
        
        private SpywareActionApplyModeSecondAction applyModeSecondActionField;
        
        private bool overrideSecurityRiskActionsField;
        
        private bool lockOverrideSecurityRiskActionsField;

          private SpywareActionApplyModeOverrideSecurityRiskActions applyModeOverrideSecurityRiskActionsField;

        public SpywareAction() {
            this.firstActionField = SpywareActionFirstAction.LEAVE_ALONE;
            this.secondActionField = SpywareActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = SpywareActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = SpywareActionApplyModeSecondAction.ADMIN;
            this.overrideSecurityRiskActionsField = false;
            this.lockOverrideSecurityRiskActionsField = false;
            this.applyModeOverrideSecurityRiskActionsField = SpywareActionApplyModeOverrideSecurityRiskActions.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SpywareActionFirstAction.LEAVE_ALONE)]
        public SpywareActionFirstAction FirstAction {
            get {
                return this.firstActionField;
            }
            set {
                this.firstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SpywareActionSecondAction.LEAVE_ALONE)]
        public SpywareActionSecondAction SecondAction {
            get {
                return this.secondActionField;
            }
            set {
                this.secondActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(SpywareActionApplyModeFirstAction.ADMIN)]
        public SpywareActionApplyModeFirstAction ApplyModeFirstAction {
            get {
                return this.applyModeFirstActionField;
            }
            set {
                this.applyModeFirstActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(SpywareActionApplyModeSecondAction.ADMIN)]
        public SpywareActionApplyModeSecondAction ApplyModeSecondAction {
            get {
                return this.applyModeSecondActionField;
            }
            set {
                this.applyModeSecondActionField = value;
            }
        }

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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SpywareActionApplyModeOverrideSecurityRiskActions.ADMIN)]
        public SpywareActionApplyModeOverrideSecurityRiskActions ApplyModeOverrideSecurityRiskActions {
            get {
                return this.applyModeOverrideSecurityRiskActionsField;
            }
            set {
                this.applyModeOverrideSecurityRiskActionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TrackwareAction : Schema {
        
        private TrackwareActionFirstAction firstActionField;
        
        private TrackwareActionSecondAction secondActionField;
        
        private bool lockFirstActionField;
        
        private TrackwareActionApplyModeFirstAction applyModeFirstActionField;
        
        private bool lockSecondActionField;
        
        private TrackwareActionApplyModeSecondAction applyModeSecondActionField;
        
        private bool overrideSecurityRiskActionsField;
        
        private bool lockOverrideSecurityRiskActionsField;

          private TrackwareActionApplyModeOverrideSecurityRiskActions applyModeOverrideSecurityRiskActionsField;

        public TrackwareAction() {
            this.firstActionField = TrackwareActionFirstAction.LEAVE_ALONE;
            this.secondActionField = TrackwareActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = TrackwareActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = TrackwareActionApplyModeSecondAction.ADMIN;
            this.overrideSecurityRiskActionsField = false;
            this.lockOverrideSecurityRiskActionsField = false;
            this.applyModeOverrideSecurityRiskActionsField = TrackwareActionApplyModeOverrideSecurityRiskActions.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(TrackwareActionFirstAction.LEAVE_ALONE)]
        public TrackwareActionFirstAction FirstAction {
            get {
                return this.firstActionField;
            }
            set {
                this.firstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(TrackwareActionSecondAction.LEAVE_ALONE)]
        public TrackwareActionSecondAction SecondAction {
            get {
                return this.secondActionField;
            }
            set {
                this.secondActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(TrackwareActionApplyModeFirstAction.ADMIN)]
        public TrackwareActionApplyModeFirstAction ApplyModeFirstAction {
            get {
                return this.applyModeFirstActionField;
            }
            set {
                this.applyModeFirstActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(TrackwareActionApplyModeSecondAction.ADMIN)]
        public TrackwareActionApplyModeSecondAction ApplyModeSecondAction {
            get {
                return this.applyModeSecondActionField;
            }
            set {
                this.applyModeSecondActionField = value;
            }
        }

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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(TrackwareActionApplyModeOverrideSecurityRiskActions.ADMIN)]
        public TrackwareActionApplyModeOverrideSecurityRiskActions ApplyModeOverrideSecurityRiskActions {
            get {
                return this.applyModeOverrideSecurityRiskActionsField;
            }
            set {
                this.applyModeOverrideSecurityRiskActionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DialersAction : Schema {
        
        private DialersActionFirstAction firstActionField;
        
        private DialersActionSecondAction secondActionField;
        
        private bool lockFirstActionField;
        
        private DialersActionApplyModeFirstAction applyModeFirstActionField;
        
        private bool lockSecondActionField;
        
        private DialersActionApplyModeSecondAction applyModeSecondActionField;
        
        private bool overrideSecurityRiskActionsField;
        
        private bool lockOverrideSecurityRiskActionsField;

          private DialersActionApplyModeOverrideSecurityRiskActions applyModeOverrideSecurityRiskActionsField;

        public DialersAction() {
            this.firstActionField = DialersActionFirstAction.LEAVE_ALONE;
            this.secondActionField = DialersActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = DialersActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = DialersActionApplyModeSecondAction.ADMIN;
            this.overrideSecurityRiskActionsField = false;
            this.lockOverrideSecurityRiskActionsField = false;
            this.applyModeOverrideSecurityRiskActionsField = DialersActionApplyModeOverrideSecurityRiskActions.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DialersActionFirstAction.LEAVE_ALONE)]
        public DialersActionFirstAction FirstAction {
            get {
                return this.firstActionField;
            }
            set {
                this.firstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DialersActionSecondAction.LEAVE_ALONE)]
        public DialersActionSecondAction SecondAction {
            get {
                return this.secondActionField;
            }
            set {
                this.secondActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(DialersActionApplyModeFirstAction.ADMIN)]
        public DialersActionApplyModeFirstAction ApplyModeFirstAction {
            get {
                return this.applyModeFirstActionField;
            }
            set {
                this.applyModeFirstActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(DialersActionApplyModeSecondAction.ADMIN)]
        public DialersActionApplyModeSecondAction ApplyModeSecondAction {
            get {
                return this.applyModeSecondActionField;
            }
            set {
                this.applyModeSecondActionField = value;
            }
        }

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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DialersActionApplyModeOverrideSecurityRiskActions.ADMIN)]
        public DialersActionApplyModeOverrideSecurityRiskActions ApplyModeOverrideSecurityRiskActions {
            get {
                return this.applyModeOverrideSecurityRiskActionsField;
            }
            set {
                this.applyModeOverrideSecurityRiskActionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RemoteAccessAction : Schema {
        
        private RemoteAccessActionFirstAction firstActionField;
        
        private RemoteAccessActionSecondAction secondActionField;
        
        private bool lockFirstActionField;
        
        private RemoteAccessActionApplyModeFirstAction applyModeFirstActionField;
        
        private bool lockSecondActionField;
        
        private RemoteAccessActionApplyModeSecondAction applyModeSecondActionField;
        
        private bool overrideSecurityRiskActionsField;
        
        private bool lockOverrideSecurityRiskActionsField;

          private RemoteAccessActionApplyModeOverrideSecurityRiskActions applyModeOverrideSecurityRiskActionsField;

        public RemoteAccessAction() {
            this.firstActionField = RemoteAccessActionFirstAction.LEAVE_ALONE;
            this.secondActionField = RemoteAccessActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = RemoteAccessActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = RemoteAccessActionApplyModeSecondAction.ADMIN;
            this.overrideSecurityRiskActionsField = false;
            this.lockOverrideSecurityRiskActionsField = false;
            this.applyModeOverrideSecurityRiskActionsField = RemoteAccessActionApplyModeOverrideSecurityRiskActions.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(RemoteAccessActionFirstAction.LEAVE_ALONE)]
        public RemoteAccessActionFirstAction FirstAction {
            get {
                return this.firstActionField;
            }
            set {
                this.firstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(RemoteAccessActionSecondAction.LEAVE_ALONE)]
        public RemoteAccessActionSecondAction SecondAction {
            get {
                return this.secondActionField;
            }
            set {
                this.secondActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(RemoteAccessActionApplyModeFirstAction.ADMIN)]
        public RemoteAccessActionApplyModeFirstAction ApplyModeFirstAction {
            get {
                return this.applyModeFirstActionField;
            }
            set {
                this.applyModeFirstActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(RemoteAccessActionApplyModeSecondAction.ADMIN)]
        public RemoteAccessActionApplyModeSecondAction ApplyModeSecondAction {
            get {
                return this.applyModeSecondActionField;
            }
            set {
                this.applyModeSecondActionField = value;
            }
        }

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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(RemoteAccessActionApplyModeOverrideSecurityRiskActions.ADMIN)]
        public RemoteAccessActionApplyModeOverrideSecurityRiskActions ApplyModeOverrideSecurityRiskActions {
            get {
                return this.applyModeOverrideSecurityRiskActionsField;
            }
            set {
                this.applyModeOverrideSecurityRiskActionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class OtherAction : Schema {
        
        private OtherActionFirstAction firstActionField;
        
        private OtherActionSecondAction secondActionField;
        
        private bool lockFirstActionField;
        
        private OtherActionApplyModeFirstAction applyModeFirstActionField;
        
        private bool lockSecondActionField;
        
        private OtherActionApplyModeSecondAction applyModeSecondActionField;
        
        private bool overrideSecurityRiskActionsField;
        
        private bool lockOverrideSecurityRiskActionsField;

          private OtherActionApplyModeOverrideSecurityRiskActions applyModeOverrideSecurityRiskActionsField;

        public OtherAction() {
            this.firstActionField = OtherActionFirstAction.LEAVE_ALONE;
            this.secondActionField = OtherActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = OtherActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = OtherActionApplyModeSecondAction.ADMIN;
            this.overrideSecurityRiskActionsField = false;
            this.lockOverrideSecurityRiskActionsField = false;
            this.applyModeOverrideSecurityRiskActionsField = OtherActionApplyModeOverrideSecurityRiskActions.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(OtherActionFirstAction.LEAVE_ALONE)]
        public OtherActionFirstAction FirstAction {
            get {
                return this.firstActionField;
            }
            set {
                this.firstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(OtherActionSecondAction.LEAVE_ALONE)]
        public OtherActionSecondAction SecondAction {
            get {
                return this.secondActionField;
            }
            set {
                this.secondActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(OtherActionApplyModeFirstAction.ADMIN)]
        public OtherActionApplyModeFirstAction ApplyModeFirstAction {
            get {
                return this.applyModeFirstActionField;
            }
            set {
                this.applyModeFirstActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(OtherActionApplyModeSecondAction.ADMIN)]
        public OtherActionApplyModeSecondAction ApplyModeSecondAction {
            get {
                return this.applyModeSecondActionField;
            }
            set {
                this.applyModeSecondActionField = value;
            }
        }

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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(OtherActionApplyModeOverrideSecurityRiskActions.ADMIN)]
        public OtherActionApplyModeOverrideSecurityRiskActions ApplyModeOverrideSecurityRiskActions {
            get {
                return this.applyModeOverrideSecurityRiskActionsField;
            }
            set {
                this.applyModeOverrideSecurityRiskActionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AdwareAction : Schema {
        
        private AdwareActionFirstAction firstActionField;
        
        private AdwareActionSecondAction secondActionField;
        
        private bool lockFirstActionField;
        
        private AdwareActionApplyModeFirstAction applyModeFirstActionField;
        
        private bool lockSecondActionField;
        
        private AdwareActionApplyModeSecondAction applyModeSecondActionField;
        
        private bool overrideSecurityRiskActionsField;
        
        private bool lockOverrideSecurityRiskActionsField;

          private AdwareActionApplyModeOverrideSecurityRiskActions applyModeOverrideSecurityRiskActionsField;

        public AdwareAction() {
            this.firstActionField = AdwareActionFirstAction.LEAVE_ALONE;
            this.secondActionField = AdwareActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = AdwareActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = AdwareActionApplyModeSecondAction.ADMIN;
            this.overrideSecurityRiskActionsField = false;
            this.lockOverrideSecurityRiskActionsField = false;
            this.applyModeOverrideSecurityRiskActionsField = AdwareActionApplyModeOverrideSecurityRiskActions.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(AdwareActionFirstAction.LEAVE_ALONE)]
        public AdwareActionFirstAction FirstAction {
            get {
                return this.firstActionField;
            }
            set {
                this.firstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(AdwareActionSecondAction.LEAVE_ALONE)]
        public AdwareActionSecondAction SecondAction {
            get {
                return this.secondActionField;
            }
            set {
                this.secondActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(AdwareActionApplyModeFirstAction.ADMIN)]
        public AdwareActionApplyModeFirstAction ApplyModeFirstAction {
            get {
                return this.applyModeFirstActionField;
            }
            set {
                this.applyModeFirstActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(AdwareActionApplyModeSecondAction.ADMIN)]
        public AdwareActionApplyModeSecondAction ApplyModeSecondAction {
            get {
                return this.applyModeSecondActionField;
            }
            set {
                this.applyModeSecondActionField = value;
            }
        }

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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(AdwareActionApplyModeOverrideSecurityRiskActions.ADMIN)]
        public AdwareActionApplyModeOverrideSecurityRiskActions ApplyModeOverrideSecurityRiskActions {
            get {
                return this.applyModeOverrideSecurityRiskActionsField;
            }
            set {
                this.applyModeOverrideSecurityRiskActionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CookieAction : Schema {
        
        private CookieActionFirstAction firstActionField;
        
        private CookieActionSecondAction secondActionField;
        
        private bool lockFirstActionField;
        
        private CookieActionApplyModeFirstAction applyModeFirstActionField;
        
        private bool lockSecondActionField;
        
        private CookieActionApplyModeSecondAction applyModeSecondActionField;
        
        private bool overrideSecurityRiskActionsField;
        
        private bool lockOverrideSecurityRiskActionsField;

          private CookieActionApplyModeOverrideSecurityRiskActions applyModeOverrideSecurityRiskActionsField;

        public CookieAction() {
            this.firstActionField = CookieActionFirstAction.LEAVE_ALONE;
            this.secondActionField = CookieActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = CookieActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = CookieActionApplyModeSecondAction.ADMIN;
            this.overrideSecurityRiskActionsField = false;
            this.lockOverrideSecurityRiskActionsField = false;
            this.applyModeOverrideSecurityRiskActionsField = CookieActionApplyModeOverrideSecurityRiskActions.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(CookieActionFirstAction.LEAVE_ALONE)]
        public CookieActionFirstAction FirstAction {
            get {
                return this.firstActionField;
            }
            set {
                this.firstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(CookieActionSecondAction.LEAVE_ALONE)]
        public CookieActionSecondAction SecondAction {
            get {
                return this.secondActionField;
            }
            set {
                this.secondActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(CookieActionApplyModeFirstAction.ADMIN)]
        public CookieActionApplyModeFirstAction ApplyModeFirstAction {
            get {
                return this.applyModeFirstActionField;
            }
            set {
                this.applyModeFirstActionField = value;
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
        [System.ComponentModel.DefaultValueAttribute(CookieActionApplyModeSecondAction.ADMIN)]
        public CookieActionApplyModeSecondAction ApplyModeSecondAction {
            get {
                return this.applyModeSecondActionField;
            }
            set {
                this.applyModeSecondActionField = value;
            }
        }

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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(CookieActionApplyModeOverrideSecurityRiskActions.ADMIN)]
        public CookieActionApplyModeOverrideSecurityRiskActions ApplyModeOverrideSecurityRiskActions {
            get {
                return this.applyModeOverrideSecurityRiskActionsField;
            }
            set {
                this.applyModeOverrideSecurityRiskActionsField = value;
            }
        }
    }
}
