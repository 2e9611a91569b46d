namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DynaCat:Schema
    {

        private long pVIDField;

        private string uberCategoryField;

        private bool overrideActionsField;

        private bool lockOverrideActionsField;

        private DynaCatApplyModeOverrideActions applyModeOverrideActionsField;

        private DynaCatFirstAction firstActionField;

        private DynaCatSecondAction secondActionField;

        private bool lockFirstActionField;

        private DynaCatApplyModeFirstAction applyModeFirstActionField;

        private bool lockSecondActionField;

        private DynaCatApplyModeSecondAction applyModeSecondActionField;

        public DynaCat()
        {
            this.overrideActionsField = false;
            this.lockOverrideActionsField = false;
            this.applyModeOverrideActionsField = DynaCatApplyModeOverrideActions.ADMIN;
            this.firstActionField = DynaCatFirstAction.QUARANTINE_THREAT;
            this.secondActionField = DynaCatSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = DynaCatApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = DynaCatApplyModeSecondAction.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long PVID
        {
            get
            {
                return this.pVIDField;
            }
            set
            {
                this.pVIDField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string UberCategory
        {
            get
            {
                return this.uberCategoryField;
            }
            set
            {
                this.uberCategoryField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool OverrideActions
        {
            get
            {
                return this.overrideActionsField;
            }
            set
            {
                this.overrideActionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockOverrideActions
        {
            get
            {
                return this.lockOverrideActionsField;
            }
            set
            {
                this.lockOverrideActionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DynaCatApplyModeOverrideActions.ADMIN)]
        public DynaCatApplyModeOverrideActions ApplyModeOverrideActions
        {
            get
            {
                return this.applyModeOverrideActionsField;
            }
            set
            {
                this.applyModeOverrideActionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DynaCatFirstAction.QUARANTINE_THREAT)]
        public DynaCatFirstAction FirstAction
        {
            get
            {
                return this.firstActionField;
            }
            set
            {
                this.firstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DynaCatSecondAction.LEAVE_ALONE)]
        public DynaCatSecondAction SecondAction
        {
            get
            {
                return this.secondActionField;
            }
            set
            {
                this.secondActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockFirstAction
        {
            get
            {
                return this.lockFirstActionField;
            }
            set
            {
                this.lockFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DynaCatApplyModeFirstAction.ADMIN)]
        public DynaCatApplyModeFirstAction ApplyModeFirstAction
        {
            get
            {
                return this.applyModeFirstActionField;
            }
            set
            {
                this.applyModeFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockSecondAction
        {
            get
            {
                return this.lockSecondActionField;
            }
            set
            {
                this.lockSecondActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(DynaCatApplyModeSecondAction.ADMIN)]
        public DynaCatApplyModeSecondAction ApplyModeSecondAction
        {
            get
            {
                return this.applyModeSecondActionField;
            }
            set
            {
                this.applyModeSecondActionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class UberSecurityRisksAction : Schema
    {

        private DynaCat[] dynaCatField;

        private UberSecurityRisksActionFirstAction firstActionField;

        private UberSecurityRisksActionSecondAction secondActionField;

        private bool lockFirstActionField;

        private UberSecurityRisksActionApplyModeFirstAction applyModeFirstActionField;

        private bool lockSecondActionField;

        private UberSecurityRisksActionApplyModeSecondAction applyModeSecondActionField;

        public UberSecurityRisksAction()
        {
            this.firstActionField = UberSecurityRisksActionFirstAction.QUARANTINE_THREAT;
            this.secondActionField = UberSecurityRisksActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = UberSecurityRisksActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = UberSecurityRisksActionApplyModeSecondAction.ADMIN;
        }

        [System.Xml.Serialization.XmlElementAttribute("DynaCat", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DynaCat[] DynaCat
        {
            get
            {
                return this.dynaCatField;
            }
            set
            {
                this.dynaCatField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberSecurityRisksActionFirstAction.QUARANTINE_THREAT)]
        public UberSecurityRisksActionFirstAction FirstAction
        {
            get
            {
                return this.firstActionField;
            }
            set
            {
                this.firstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberSecurityRisksActionSecondAction.LEAVE_ALONE)]
        public UberSecurityRisksActionSecondAction SecondAction
        {
            get
            {
                return this.secondActionField;
            }
            set
            {
                this.secondActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockFirstAction
        {
            get
            {
                return this.lockFirstActionField;
            }
            set
            {
                this.lockFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberSecurityRisksActionApplyModeFirstAction.ADMIN)]
        public UberSecurityRisksActionApplyModeFirstAction ApplyModeFirstAction
        {
            get
            {
                return this.applyModeFirstActionField;
            }
            set
            {
                this.applyModeFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockSecondAction
        {
            get
            {
                return this.lockSecondActionField;
            }
            set
            {
                this.lockSecondActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberSecurityRisksActionApplyModeSecondAction.ADMIN)]
        public UberSecurityRisksActionApplyModeSecondAction ApplyModeSecondAction
        {
            get
            {
                return this.applyModeSecondActionField;
            }
            set
            {
                this.applyModeSecondActionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class UberExperimentalHeuristicsAction : Schema
    {

        private DynaCat[] dynaCatField;

        private UberExperimentalHeuristicsActionFirstAction firstActionField;

        private UberExperimentalHeuristicsActionSecondAction secondActionField;

        private bool lockFirstActionField;

        private UberExperimentalHeuristicsActionApplyModeFirstAction applyModeFirstActionField;

        private bool lockSecondActionField;

        private UberExperimentalHeuristicsActionApplyModeSecondAction applyModeSecondActionField;

        public UberExperimentalHeuristicsAction()
        {
            this.firstActionField = UberExperimentalHeuristicsActionFirstAction.QUARANTINE_THREAT;
            this.secondActionField = UberExperimentalHeuristicsActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = UberExperimentalHeuristicsActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = UberExperimentalHeuristicsActionApplyModeSecondAction.ADMIN;
        }

        [System.Xml.Serialization.XmlElementAttribute("DynaCat", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DynaCat[] DynaCat
        {
            get
            {
                return this.dynaCatField;
            }
            set
            {
                this.dynaCatField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberExperimentalHeuristicsActionFirstAction.QUARANTINE_THREAT)]
        public UberExperimentalHeuristicsActionFirstAction FirstAction
        {
            get
            {
                return this.firstActionField;
            }
            set
            {
                this.firstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberExperimentalHeuristicsActionSecondAction.LEAVE_ALONE)]
        public UberExperimentalHeuristicsActionSecondAction SecondAction
        {
            get
            {
                return this.secondActionField;
            }
            set
            {
                this.secondActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockFirstAction
        {
            get
            {
                return this.lockFirstActionField;
            }
            set
            {
                this.lockFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberExperimentalHeuristicsActionApplyModeFirstAction.ADMIN)]
        public UberExperimentalHeuristicsActionApplyModeFirstAction ApplyModeFirstAction
        {
            get
            {
                return this.applyModeFirstActionField;
            }
            set
            {
                this.applyModeFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockSecondAction
        {
            get
            {
                return this.lockSecondActionField;
            }
            set
            {
                this.lockSecondActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberExperimentalHeuristicsActionApplyModeSecondAction.ADMIN)]
        public UberExperimentalHeuristicsActionApplyModeSecondAction ApplyModeSecondAction
        {
            get
            {
                return this.applyModeSecondActionField;
            }
            set
            {
                this.applyModeSecondActionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class UberAdvancedHeuristicsAction : Schema
    {

        private DynaCat[] dynaCatField;

        private UberAdvancedHeuristicsActionFirstAction firstActionField;

        private UberAdvancedHeuristicsActionSecondAction secondActionField;

        private bool lockFirstActionField;

        private UberAdvancedHeuristicsActionApplyModeFirstAction applyModeFirstActionField;

        private bool lockSecondActionField;

        private UberAdvancedHeuristicsActionApplyModeSecondAction applyModeSecondActionField;

        public UberAdvancedHeuristicsAction()
        {
            this.firstActionField = UberAdvancedHeuristicsActionFirstAction.QUARANTINE_THREAT;
            this.secondActionField = UberAdvancedHeuristicsActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = UberAdvancedHeuristicsActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = UberAdvancedHeuristicsActionApplyModeSecondAction.ADMIN;
        }

        [System.Xml.Serialization.XmlElementAttribute("DynaCat", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DynaCat[] DynaCat
        {
            get
            {
                return this.dynaCatField;
            }
            set
            {
                this.dynaCatField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberAdvancedHeuristicsActionFirstAction.QUARANTINE_THREAT)]
        public UberAdvancedHeuristicsActionFirstAction FirstAction
        {
            get
            {
                return this.firstActionField;
            }
            set
            {
                this.firstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberAdvancedHeuristicsActionSecondAction.LEAVE_ALONE)]
        public UberAdvancedHeuristicsActionSecondAction SecondAction
        {
            get
            {
                return this.secondActionField;
            }
            set
            {
                this.secondActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockFirstAction
        {
            get
            {
                return this.lockFirstActionField;
            }
            set
            {
                this.lockFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberAdvancedHeuristicsActionApplyModeFirstAction.ADMIN)]
        public UberAdvancedHeuristicsActionApplyModeFirstAction ApplyModeFirstAction
        {
            get
            {
                return this.applyModeFirstActionField;
            }
            set
            {
                this.applyModeFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockSecondAction
        {
            get
            {
                return this.lockSecondActionField;
            }
            set
            {
                this.lockSecondActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberAdvancedHeuristicsActionApplyModeSecondAction.ADMIN)]
        public UberAdvancedHeuristicsActionApplyModeSecondAction ApplyModeSecondAction
        {
            get
            {
                return this.applyModeSecondActionField;
            }
            set
            {
                this.applyModeSecondActionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class UberReputationBasedAdvancedHeuristicsAction : Schema
    {

        private DynaCat[] dynaCatField;

        private UberReputationBasedAdvancedHeuristicsActionFirstAction firstActionField;

        private UberReputationBasedAdvancedHeuristicsActionSecondAction secondActionField;

        private bool lockFirstActionField;

        private UberReputationBasedAdvancedHeuristicsActionApplyModeFirstAction applyModeFirstActionField;

        private bool lockSecondActionField;

        private UberReputationBasedAdvancedHeuristicsActionApplyModeSecondAction applyModeSecondActionField;

        public UberReputationBasedAdvancedHeuristicsAction()
        {
            this.firstActionField = UberReputationBasedAdvancedHeuristicsActionFirstAction.QUARANTINE_THREAT;
            this.secondActionField = UberReputationBasedAdvancedHeuristicsActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = UberReputationBasedAdvancedHeuristicsActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = UberReputationBasedAdvancedHeuristicsActionApplyModeSecondAction.ADMIN;
        }

        [System.Xml.Serialization.XmlElementAttribute("DynaCat", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DynaCat[] DynaCat
        {
            get
            {
                return this.dynaCatField;
            }
            set
            {
                this.dynaCatField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberReputationBasedAdvancedHeuristicsActionFirstAction.QUARANTINE_THREAT)]
        public UberReputationBasedAdvancedHeuristicsActionFirstAction FirstAction
        {
            get
            {
                return this.firstActionField;
            }
            set
            {
                this.firstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberReputationBasedAdvancedHeuristicsActionSecondAction.LEAVE_ALONE)]
        public UberReputationBasedAdvancedHeuristicsActionSecondAction SecondAction
        {
            get
            {
                return this.secondActionField;
            }
            set
            {
                this.secondActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockFirstAction
        {
            get
            {
                return this.lockFirstActionField;
            }
            set
            {
                this.lockFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberReputationBasedAdvancedHeuristicsActionApplyModeFirstAction.ADMIN)]
        public UberReputationBasedAdvancedHeuristicsActionApplyModeFirstAction ApplyModeFirstAction
        {
            get
            {
                return this.applyModeFirstActionField;
            }
            set
            {
                this.applyModeFirstActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockSecondAction
        {
            get
            {
                return this.lockSecondActionField;
            }
            set
            {
                this.lockSecondActionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(UberReputationBasedAdvancedHeuristicsActionApplyModeSecondAction.ADMIN)]
        public UberReputationBasedAdvancedHeuristicsActionApplyModeSecondAction ApplyModeSecondAction
        {
            get
            {
                return this.applyModeSecondActionField;
            }
            set
            {
                this.applyModeSecondActionField = value;
            }
        }
    }
}
