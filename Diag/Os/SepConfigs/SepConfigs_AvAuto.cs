namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class JokeProgramsAction : Schema
    {

        private JokeProgramsActionFirstAction firstActionField;

        private JokeProgramsActionSecondAction secondActionField;

        private bool lockFirstActionField;

        private JokeProgramsActionApplyModeFirstAction applyModeFirstActionField;

        private bool lockSecondActionField;

        private JokeProgramsActionApplyModeSecondAction applyModeSecondActionField;

        private bool overrideSecurityRiskActionsField;

        private bool lockOverrideSecurityRiskActionsField;

        private JokeProgramsActionApplyModeOverrideSecurityRiskActions applyModeOverrideSecurityRiskActionsField;

        public JokeProgramsAction()
        {
            this.firstActionField = JokeProgramsActionFirstAction.LEAVE_ALONE;
            this.secondActionField = JokeProgramsActionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = JokeProgramsActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = JokeProgramsActionApplyModeSecondAction.ADMIN;
            this.overrideSecurityRiskActionsField = false;
            this.lockOverrideSecurityRiskActionsField = false;
            this.applyModeOverrideSecurityRiskActionsField = JokeProgramsActionApplyModeOverrideSecurityRiskActions.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(JokeProgramsActionFirstAction.LEAVE_ALONE)]
        public JokeProgramsActionFirstAction FirstAction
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
        [System.ComponentModel.DefaultValueAttribute(JokeProgramsActionSecondAction.LEAVE_ALONE)]
        public JokeProgramsActionSecondAction SecondAction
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
        [System.ComponentModel.DefaultValueAttribute(JokeProgramsActionApplyModeFirstAction.ADMIN)]
        public JokeProgramsActionApplyModeFirstAction ApplyModeFirstAction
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
        [System.ComponentModel.DefaultValueAttribute(JokeProgramsActionApplyModeSecondAction.ADMIN)]
        public JokeProgramsActionApplyModeSecondAction ApplyModeSecondAction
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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool OverrideSecurityRiskActions
        {
            get
            {
                return this.overrideSecurityRiskActionsField;
            }
            set
            {
                this.overrideSecurityRiskActionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockOverrideSecurityRiskActions
        {
            get
            {
                return this.lockOverrideSecurityRiskActionsField;
            }
            set
            {
                this.lockOverrideSecurityRiskActionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(JokeProgramsActionApplyModeOverrideSecurityRiskActions.ADMIN)]
        public JokeProgramsActionApplyModeOverrideSecurityRiskActions ApplyModeOverrideSecurityRiskActions
        {
            get
            {
                return this.applyModeOverrideSecurityRiskActionsField;
            }
            set
            {
                this.applyModeOverrideSecurityRiskActionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ThreatActionExceptionList:Schema
    {
        private ThreatActionException[] threatActionExceptionField;

        [System.Xml.Serialization.XmlElementAttribute("ThreatActionException", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ThreatActionException[] ThreatActionException
        {
            get
            {
                return this.threatActionExceptionField;
            }
            set
            {
                this.threatActionExceptionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ThreatActionException : Schema
    {

        private long pVIDField;

        private bool pVIDFieldSpecified;

        private ThreatActionExceptionFirstAction firstActionField;

        private ThreatActionExceptionSecondAction secondActionField;

        private bool lockFirstActionField;

        private ThreatActionExceptionApplyModeFirstAction applyModeFirstActionField;

        private bool lockSecondActionField;

        private ThreatActionExceptionApplyModeSecondAction applyModeSecondActionField;

        private long threatCategoryField;

        private bool threatCategoryFieldSpecified;

        private string threatNameField;

        public ThreatActionException()
        {
            this.firstActionField = ThreatActionExceptionFirstAction.QUARANTINE_THREAT;
            this.secondActionField = ThreatActionExceptionSecondAction.LEAVE_ALONE;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = ThreatActionExceptionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = ThreatActionExceptionApplyModeSecondAction.ADMIN;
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PVIDSpecified
        {
            get
            {
                return this.pVIDFieldSpecified;
            }
            set
            {
                this.pVIDFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ThreatActionExceptionFirstAction.QUARANTINE_THREAT)]
        public ThreatActionExceptionFirstAction FirstAction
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
        [System.ComponentModel.DefaultValueAttribute(ThreatActionExceptionSecondAction.LEAVE_ALONE)]
        public ThreatActionExceptionSecondAction SecondAction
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
        [System.ComponentModel.DefaultValueAttribute(ThreatActionExceptionApplyModeFirstAction.ADMIN)]
        public ThreatActionExceptionApplyModeFirstAction ApplyModeFirstAction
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
        [System.ComponentModel.DefaultValueAttribute(ThreatActionExceptionApplyModeSecondAction.ADMIN)]
        public ThreatActionExceptionApplyModeSecondAction ApplyModeSecondAction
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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long ThreatCategory
        {
            get
            {
                return this.threatCategoryField;
            }
            set
            {
                this.threatCategoryField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ThreatCategorySpecified
        {
            get
            {
                return this.threatCategoryFieldSpecified;
            }
            set
            {
                this.threatCategoryFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ThreatName
        {
            get
            {
                return this.threatNameField;
            }
            set
            {
                this.threatNameField = value;
            }
        }
    }
}
