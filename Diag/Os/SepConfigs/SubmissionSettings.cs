using System;
using System.Xml.Serialization;

namespace Alvovio.Diag.Os.SepConfigs
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SubmissionSettings : Alvovio.Diag.Os.SepConfigs.Schema  {

        private bool enableSubmissionsField;

        private bool enableMrCleanSubmissionsField;

        private bool enableReputationField;

        private bool enableAVSubmissionsField;

        private bool enableAVSilentSubmissionsField;

        private bool enableSONARBadSubmissionsField;

        private bool enableSONARGoodSubmissionsField;

        private bool enableSONARAdvGoodSubmissionsField;

        private bool enableIntrusionPrevSubmissionsField;

        private bool enableClientDataSubmissionsField;

        private bool enableFileSubmissionsField;

        private bool uploadLearnedAppField;

        private bool enableStatPingsField;

        private bool lockEnableSubmissionsField;

        private bool lockEnableReputationField;

        private bool lockEnableMrCleanSubmissionsField;

        private bool lockEnableAVSubmissionsField;

        private bool lockEnableAVSilentSubmissionsField;

        private bool lockEnableSONARBadSubmissionsField;

        private bool lockEnableSONARGoodSubmissionsField;

        private bool lockEnableSONARAdvGoodSubmissionsField;

        private bool lockEnableIntrusionPrevSubmissionsField;

        private bool lockEnableClientDataSubmissionsField;

        private bool lockEnableStatPingsField;

        private bool lockEnableFileSubmissionsField;

        private SubmissionSettingsApplyMode applyModeField;

        public SubmissionSettings() {
            this.enableSubmissionsField = true;
            this.enableMrCleanSubmissionsField = true;
            this.enableReputationField = true;
            this.enableAVSubmissionsField = true;
            this.enableAVSilentSubmissionsField = true;
            this.enableSONARBadSubmissionsField = true;
            this.enableSONARGoodSubmissionsField = true;
            this.enableSONARAdvGoodSubmissionsField = true;
            this.enableIntrusionPrevSubmissionsField = true;
            this.enableClientDataSubmissionsField = false;
            this.enableFileSubmissionsField = true;
            this.uploadLearnedAppField = false;
            this.enableStatPingsField = true;
            this.lockEnableSubmissionsField = false;
            this.lockEnableReputationField = false;
            this.lockEnableMrCleanSubmissionsField = false;
            this.lockEnableAVSubmissionsField = false;
            this.lockEnableAVSilentSubmissionsField = false;
            this.lockEnableSONARBadSubmissionsField = false;
            this.lockEnableSONARGoodSubmissionsField = false;
            this.lockEnableSONARAdvGoodSubmissionsField = false;
            this.lockEnableIntrusionPrevSubmissionsField = false;
            this.lockEnableClientDataSubmissionsField = false;
            this.lockEnableStatPingsField = false;
            this.lockEnableFileSubmissionsField = false;
            this.applyModeField = SubmissionSettingsApplyMode.ADMIN;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableSubmissions {
            get {
                return this.enableSubmissionsField;
            }
            set {
                this.enableSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableMrCleanSubmissions {
            get {
                return this.enableMrCleanSubmissionsField;
            }
            set {
                this.enableMrCleanSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableReputation {
            get {
                return this.enableReputationField;
            }
            set {
                this.enableReputationField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableAVSubmissions {
            get {
                return this.enableAVSubmissionsField;
            }
            set {
                this.enableAVSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableAVSilentSubmissions {
            get {
                return this.enableAVSilentSubmissionsField;
            }
            set {
                this.enableAVSilentSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableSONARBadSubmissions {
            get {
                return this.enableSONARBadSubmissionsField;
            }
            set {
                this.enableSONARBadSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableSONARGoodSubmissions {
            get {
                return this.enableSONARGoodSubmissionsField;
            }
            set {
                this.enableSONARGoodSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableSONARAdvGoodSubmissions {
            get {
                return this.enableSONARAdvGoodSubmissionsField;
            }
            set {
                this.enableSONARAdvGoodSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableIntrusionPrevSubmissions {
            get {
                return this.enableIntrusionPrevSubmissionsField;
            }
            set {
                this.enableIntrusionPrevSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableClientDataSubmissions {
            get {
                return this.enableClientDataSubmissionsField;
            }
            set {
                this.enableClientDataSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableFileSubmissions {
            get {
                return this.enableFileSubmissionsField;
            }
            set {
                this.enableFileSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool UploadLearnedApp {
            get {
                return this.uploadLearnedAppField;
            }
            set {
                this.uploadLearnedAppField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableStatPings {
            get {
                return this.enableStatPingsField;
            }
            set {
                this.enableStatPingsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableSubmissions {
            get {
                return this.lockEnableSubmissionsField;
            }
            set {
                this.lockEnableSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableReputation {
            get {
                return this.lockEnableReputationField;
            }
            set {
                this.lockEnableReputationField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableMrCleanSubmissions {
            get {
                return this.lockEnableMrCleanSubmissionsField;
            }
            set {
                this.lockEnableMrCleanSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableAVSubmissions {
            get {
                return this.lockEnableAVSubmissionsField;
            }
            set {
                this.lockEnableAVSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableAVSilentSubmissions {
            get {
                return this.lockEnableAVSilentSubmissionsField;
            }
            set {
                this.lockEnableAVSilentSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableSONARBadSubmissions {
            get {
                return this.lockEnableSONARBadSubmissionsField;
            }
            set {
                this.lockEnableSONARBadSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableSONARGoodSubmissions {
            get {
                return this.lockEnableSONARGoodSubmissionsField;
            }
            set {
                this.lockEnableSONARGoodSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableSONARAdvGoodSubmissions {
            get {
                return this.lockEnableSONARAdvGoodSubmissionsField;
            }
            set {
                this.lockEnableSONARAdvGoodSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableIntrusionPrevSubmissions {
            get {
                return this.lockEnableIntrusionPrevSubmissionsField;
            }
            set {
                this.lockEnableIntrusionPrevSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableClientDataSubmissions {
            get {
                return this.lockEnableClientDataSubmissionsField;
            }
            set {
                this.lockEnableClientDataSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableStatPings {
            get {
                return this.lockEnableStatPingsField;
            }
            set {
                this.lockEnableStatPingsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LockEnableFileSubmissions {
            get {
                return this.lockEnableFileSubmissionsField;
            }
            set {
                this.lockEnableFileSubmissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SubmissionSettingsApplyMode.ADMIN)]
        public SubmissionSettingsApplyMode ApplyMode {
            get {
                return this.applyModeField;
            }
            set {
                this.applyModeField = value;
            }
        }
    }
}
