namespace Alvovio.Diag.Os.SepConfigs
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class UberMalwareAction : Schema
    {

        private DynaCat[] dynaCatField;

        private UberMalwareActionFirstAction firstActionField;

        private UberMalwareActionSecondAction secondActionField;

        private bool lockFirstActionField;

        private UberMalwareActionApplyModeFirstAction applyModeFirstActionField;

        private bool lockSecondActionField;

        private UberMalwareActionApplyModeSecondAction applyModeSecondActionField;

        public UberMalwareAction()
        {
            this.firstActionField = UberMalwareActionFirstAction.CLEAN_THREAT;
            this.secondActionField = UberMalwareActionSecondAction.QUARANTINE_THREAT;
            this.lockFirstActionField = false;
            this.applyModeFirstActionField = UberMalwareActionApplyModeFirstAction.ADMIN;
            this.lockSecondActionField = false;
            this.applyModeSecondActionField = UberMalwareActionApplyModeSecondAction.ADMIN;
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
        [System.ComponentModel.DefaultValueAttribute(UberMalwareActionFirstAction.CLEAN_THREAT)]
        public UberMalwareActionFirstAction FirstAction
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
        [System.ComponentModel.DefaultValueAttribute(UberMalwareActionSecondAction.QUARANTINE_THREAT)]
        public UberMalwareActionSecondAction SecondAction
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
        [System.ComponentModel.DefaultValueAttribute(UberMalwareActionApplyModeFirstAction.ADMIN)]
        public UberMalwareActionApplyModeFirstAction ApplyModeFirstAction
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
        [System.ComponentModel.DefaultValueAttribute(UberMalwareActionApplyModeSecondAction.ADMIN)]
        public UberMalwareActionApplyModeSecondAction ApplyModeSecondAction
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
