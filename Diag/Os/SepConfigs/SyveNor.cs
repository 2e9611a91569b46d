namespace Alvovio.Diag.Os.SepConfigs
{
	using System;
	using System.Xml.Serialization;

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class PurgeQuarantined : Schema
	{
		
		private bool enablePurgeField;
		
		private long ageLimitField;
		
		private PurgeQuarantinedAgeUnits ageUnitsField;
		
		private bool enablePurgeSizeField;
		
		private long purgeSizeField;
		
		private PurgeQuarantinedApplyModeEnablePurge applyModeEnablePurgeField;
		
		private PurgeQuarantinedApplyModeAgeLimit applyModeAgeLimitField;
		
		private PurgeQuarantinedApplyModeAgeUnits applyModeAgeUnitsField;
		
		private PurgeQuarantinedApplyModeEnablePurgeSize applyModeEnablePurgeSizeField;
		
		private PurgeQuarantinedApplyModePurgeSize applyModePurgeSizeField;
		
		public PurgeQuarantined() {
			this.enablePurgeField = true;
			this.ageLimitField = ((long)(90));
			this.ageUnitsField = PurgeQuarantinedAgeUnits.PURGE_DAYS;
			this.enablePurgeSizeField = false;
			this.purgeSizeField = ((long)(50));
			this.applyModeEnablePurgeField = PurgeQuarantinedApplyModeEnablePurge.ADMIN;
			this.applyModeAgeLimitField = PurgeQuarantinedApplyModeAgeLimit.ADMIN;
			this.applyModeAgeUnitsField = PurgeQuarantinedApplyModeAgeUnits.ADMIN;
			this.applyModeEnablePurgeSizeField = PurgeQuarantinedApplyModeEnablePurgeSize.ADMIN;
			this.applyModePurgeSizeField = PurgeQuarantinedApplyModePurgeSize.ADMIN;
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(true)]
		public bool EnablePurge {
			get {
				return this.enablePurgeField;
			}
			set {
				this.enablePurgeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(typeof(long), "90")]
		public long AgeLimit {
			get {
				return this.ageLimitField;
			}
			set {
				this.ageLimitField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeQuarantinedAgeUnits.PURGE_DAYS)]
		public PurgeQuarantinedAgeUnits AgeUnits {
			get {
				return this.ageUnitsField;
			}
			set {
				this.ageUnitsField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool EnablePurgeSize {
			get {
				return this.enablePurgeSizeField;
			}
			set {
				this.enablePurgeSizeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(typeof(long), "50")]
		public long PurgeSize {
			get {
				return this.purgeSizeField;
			}
			set {
				this.purgeSizeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeQuarantinedApplyModeEnablePurge.ADMIN)]
		public PurgeQuarantinedApplyModeEnablePurge ApplyModeEnablePurge {
			get {
				return this.applyModeEnablePurgeField;
			}
			set {
				this.applyModeEnablePurgeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeQuarantinedApplyModeAgeLimit.ADMIN)]
		public PurgeQuarantinedApplyModeAgeLimit ApplyModeAgeLimit {
			get {
				return this.applyModeAgeLimitField;
			}
			set {
				this.applyModeAgeLimitField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeQuarantinedApplyModeAgeUnits.ADMIN)]
		public PurgeQuarantinedApplyModeAgeUnits ApplyModeAgeUnits {
			get {
				return this.applyModeAgeUnitsField;
			}
			set {
				this.applyModeAgeUnitsField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeQuarantinedApplyModeEnablePurgeSize.ADMIN)]
		public PurgeQuarantinedApplyModeEnablePurgeSize ApplyModeEnablePurgeSize {
			get {
				return this.applyModeEnablePurgeSizeField;
			}
			set {
				this.applyModeEnablePurgeSizeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeQuarantinedApplyModePurgeSize.ADMIN)]
		public PurgeQuarantinedApplyModePurgeSize ApplyModePurgeSize {
			get {
				return this.applyModePurgeSizeField;
			}
			set {
				this.applyModePurgeSizeField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class PurgeBackup : Schema
	{
		
		private bool enablePurgeField;
		
		private long ageLimitField;
		
		private PurgeBackupAgeUnits ageUnitsField;
		
		private bool enablePurgeSizeField;
		
		private long purgeSizeField;
		
		private PurgeBackupApplyModeEnablePurge applyModeEnablePurgeField;
		
		private PurgeBackupApplyModeAgeLimit applyModeAgeLimitField;
		
		private PurgeBackupApplyModeAgeUnits applyModeAgeUnitsField;
		
		private PurgeBackupApplyModeEnablePurgeSize applyModeEnablePurgeSizeField;
		
		private PurgeBackupApplyModePurgeSize applyModePurgeSizeField;
		
		public PurgeBackup() {
			this.enablePurgeField = true;
			this.ageLimitField = ((long)(90));
			this.ageUnitsField = PurgeBackupAgeUnits.PURGE_DAYS;
			this.enablePurgeSizeField = false;
			this.purgeSizeField = ((long)(50));
			this.applyModeEnablePurgeField = PurgeBackupApplyModeEnablePurge.ADMIN;
			this.applyModeAgeLimitField = PurgeBackupApplyModeAgeLimit.ADMIN;
			this.applyModeAgeUnitsField = PurgeBackupApplyModeAgeUnits.ADMIN;
			this.applyModeEnablePurgeSizeField = PurgeBackupApplyModeEnablePurgeSize.ADMIN;
			this.applyModePurgeSizeField = PurgeBackupApplyModePurgeSize.ADMIN;
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(true)]
		public bool EnablePurge {
			get {
				return this.enablePurgeField;
			}
			set {
				this.enablePurgeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(typeof(long), "90")]
		public long AgeLimit {
			get {
				return this.ageLimitField;
			}
			set {
				this.ageLimitField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeBackupAgeUnits.PURGE_DAYS)]
		public PurgeBackupAgeUnits AgeUnits {
			get {
				return this.ageUnitsField;
			}
			set {
				this.ageUnitsField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool EnablePurgeSize {
			get {
				return this.enablePurgeSizeField;
			}
			set {
				this.enablePurgeSizeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(typeof(long), "50")]
		public long PurgeSize {
			get {
				return this.purgeSizeField;
			}
			set {
				this.purgeSizeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeBackupApplyModeEnablePurge.ADMIN)]
		public PurgeBackupApplyModeEnablePurge ApplyModeEnablePurge {
			get {
				return this.applyModeEnablePurgeField;
			}
			set {
				this.applyModeEnablePurgeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeBackupApplyModeAgeLimit.ADMIN)]
		public PurgeBackupApplyModeAgeLimit ApplyModeAgeLimit {
			get {
				return this.applyModeAgeLimitField;
			}
			set {
				this.applyModeAgeLimitField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeBackupApplyModeAgeUnits.ADMIN)]
		public PurgeBackupApplyModeAgeUnits ApplyModeAgeUnits {
			get {
				return this.applyModeAgeUnitsField;
			}
			set {
				this.applyModeAgeUnitsField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeBackupApplyModeEnablePurgeSize.ADMIN)]
		public PurgeBackupApplyModeEnablePurgeSize ApplyModeEnablePurgeSize {
			get {
				return this.applyModeEnablePurgeSizeField;
			}
			set {
				this.applyModeEnablePurgeSizeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeBackupApplyModePurgeSize.ADMIN)]
		public PurgeBackupApplyModePurgeSize ApplyModePurgeSize {
			get {
				return this.applyModePurgeSizeField;
			}
			set {
				this.applyModePurgeSizeField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class PurgeRepaired : Schema
	{
		
		private bool enablePurgeField;
		
		private long ageLimitField;
		
		private PurgeRepairedAgeUnits ageUnitsField;
		
		private bool enablePurgeSizeField;
		
		private long purgeSizeField;
		
		private PurgeRepairedApplyModeEnablePurge applyModeEnablePurgeField;
		
		private PurgeRepairedApplyModeAgeLimit applyModeAgeLimitField;
		
		private PurgeRepairedApplyModeAgeUnits applyModeAgeUnitsField;
		
		private PurgeRepairedApplyModeEnablePurgeSize applyModeEnablePurgeSizeField;
		
		private PurgeRepairedApplyModePurgeSize applyModePurgeSizeField;
		
		public PurgeRepaired() {
			this.enablePurgeField = true;
			this.ageLimitField = ((long)(90));
			this.ageUnitsField = PurgeRepairedAgeUnits.PURGE_DAYS;
			this.enablePurgeSizeField = false;
			this.purgeSizeField = ((long)(50));
			this.applyModeEnablePurgeField = PurgeRepairedApplyModeEnablePurge.ADMIN;
			this.applyModeAgeLimitField = PurgeRepairedApplyModeAgeLimit.ADMIN;
			this.applyModeAgeUnitsField = PurgeRepairedApplyModeAgeUnits.ADMIN;
			this.applyModeEnablePurgeSizeField = PurgeRepairedApplyModeEnablePurgeSize.ADMIN;
			this.applyModePurgeSizeField = PurgeRepairedApplyModePurgeSize.ADMIN;
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(true)]
		public bool EnablePurge {
			get {
				return this.enablePurgeField;
			}
			set {
				this.enablePurgeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(typeof(long), "90")]
		public long AgeLimit {
			get {
				return this.ageLimitField;
			}
			set {
				this.ageLimitField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeRepairedAgeUnits.PURGE_DAYS)]
		public PurgeRepairedAgeUnits AgeUnits {
			get {
				return this.ageUnitsField;
			}
			set {
				this.ageUnitsField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool EnablePurgeSize {
			get {
				return this.enablePurgeSizeField;
			}
			set {
				this.enablePurgeSizeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(typeof(long), "50")]
		public long PurgeSize {
			get {
				return this.purgeSizeField;
			}
			set {
				this.purgeSizeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeRepairedApplyModeEnablePurge.ADMIN)]
		public PurgeRepairedApplyModeEnablePurge ApplyModeEnablePurge {
			get {
				return this.applyModeEnablePurgeField;
			}
			set {
				this.applyModeEnablePurgeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeRepairedApplyModeAgeLimit.ADMIN)]
		public PurgeRepairedApplyModeAgeLimit ApplyModeAgeLimit {
			get {
				return this.applyModeAgeLimitField;
			}
			set {
				this.applyModeAgeLimitField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeRepairedApplyModeAgeUnits.ADMIN)]
		public PurgeRepairedApplyModeAgeUnits ApplyModeAgeUnits {
			get {
				return this.applyModeAgeUnitsField;
			}
			set {
				this.applyModeAgeUnitsField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeRepairedApplyModeEnablePurgeSize.ADMIN)]
		public PurgeRepairedApplyModeEnablePurgeSize ApplyModeEnablePurgeSize {
			get {
				return this.applyModeEnablePurgeSizeField;
			}
			set {
				this.applyModeEnablePurgeSizeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(PurgeRepairedApplyModePurgeSize.ADMIN)]
		public PurgeRepairedApplyModePurgeSize ApplyModePurgeSize {
			get {
				return this.applyModePurgeSizeField;
			}
			set {
				this.applyModePurgeSizeField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class Forwarding : Schema
	{
		
		private AVServerName aVServerNameField;
		
		private bool enableScanAndDeliverField;
		
		private bool enableForwardingField;
		
		private long portField;
		
		private ForwardingProtocol protocolField;
		
		private long retryTimerField;
		
		private bool autoSubmitHPPSampleField;
		
		private bool lockAutoSubmitHPPSampleField;
		
		private ForwardingApplyModeAutoSubmitHPPSample applyModeAutoSubmitHPPSampleField;
		
		private long hPPSampleSubmissionPercentageField;
		
		private bool autoSubmitAVDetectionField;
		
		private bool lockAutoSubmitAVDetectionField;
		
		private ForwardingApplyModeAutoSubmitAVDetection applyModeAutoSubmitAVDetectionField;
		
		private long aVDetectionSubmissionPercentageField;
		
		public Forwarding() {
			this.enableScanAndDeliverField = true;
			this.enableForwardingField = false;
			this.portField = ((long)(33));
			this.protocolField = ForwardingProtocol.QSFORWARDING_IP;
			this.retryTimerField = ((long)(600));
			this.autoSubmitHPPSampleField = true;
			this.lockAutoSubmitHPPSampleField = false;
			this.applyModeAutoSubmitHPPSampleField = ForwardingApplyModeAutoSubmitHPPSample.ADMIN;
			this.hPPSampleSubmissionPercentageField = ((long)(100));
			this.autoSubmitAVDetectionField = true;
			this.lockAutoSubmitAVDetectionField = false;
			this.applyModeAutoSubmitAVDetectionField = ForwardingApplyModeAutoSubmitAVDetection.ADMIN;
			this.aVDetectionSubmissionPercentageField = ((long)(100));
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public AVServerName AVServerName {
			get {
				return this.aVServerNameField;
			}
			set {
				this.aVServerNameField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(true)]
		public bool EnableScanAndDeliver {
			get {
				return this.enableScanAndDeliverField;
			}
			set {
				this.enableScanAndDeliverField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool EnableForwarding {
			get {
				return this.enableForwardingField;
			}
			set {
				this.enableForwardingField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(typeof(long), "33")]
		public long Port {
			get {
				return this.portField;
			}
			set {
				this.portField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(ForwardingProtocol.QSFORWARDING_IP)]
		public ForwardingProtocol Protocol {
			get {
				return this.protocolField;
			}
			set {
				this.protocolField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(typeof(long), "600")]
		public long RetryTimer {
			get {
				return this.retryTimerField;
			}
			set {
				this.retryTimerField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(true)]
		public bool AutoSubmitHPPSample {
			get {
				return this.autoSubmitHPPSampleField;
			}
			set {
				this.autoSubmitHPPSampleField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool LockAutoSubmitHPPSample {
			get {
				return this.lockAutoSubmitHPPSampleField;
			}
			set {
				this.lockAutoSubmitHPPSampleField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(ForwardingApplyModeAutoSubmitHPPSample.ADMIN)]
		public ForwardingApplyModeAutoSubmitHPPSample ApplyModeAutoSubmitHPPSample {
			get {
				return this.applyModeAutoSubmitHPPSampleField;
			}
			set {
				this.applyModeAutoSubmitHPPSampleField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(typeof(long), "100")]
		public long HPPSampleSubmissionPercentage {
			get {
				return this.hPPSampleSubmissionPercentageField;
			}
			set {
				this.hPPSampleSubmissionPercentageField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(true)]
		public bool AutoSubmitAVDetection {
			get {
				return this.autoSubmitAVDetectionField;
			}
			set {
				this.autoSubmitAVDetectionField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool LockAutoSubmitAVDetection {
			get {
				return this.lockAutoSubmitAVDetectionField;
			}
			set {
				this.lockAutoSubmitAVDetectionField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(ForwardingApplyModeAutoSubmitAVDetection.ADMIN)]
		public ForwardingApplyModeAutoSubmitAVDetection ApplyModeAutoSubmitAVDetection {
			get {
				return this.applyModeAutoSubmitAVDetectionField;
			}
			set {
				this.applyModeAutoSubmitAVDetectionField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(typeof(long), "100")]
		public long AVDetectionSubmissionPercentage {
			get {
				return this.aVDetectionSubmissionPercentageField;
			}
			set {
				this.aVDetectionSubmissionPercentageField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class AVQuarantine : Schema
	{
		
		private Forwarding forwardingField;
		
		private PurgeRepaired purgeRepairedField;
		
		private PurgeBackup purgeBackupField;
		
		private PurgeQuarantined purgeQuarantinedField;
		
		private string nameField;
		
		private AVQuarantineActionOnNewDefs actionOnNewDefsField;
		
		private bool enableDefaultDirectoryField;
		
		private string defaultDirectoryField;
		
		private bool configureQuarantineDirField;
		
		public AVQuarantine() {
			this.actionOnNewDefsField = AVQuarantineActionOnNewDefs.REPAIR_AND_RESTORE;
			this.enableDefaultDirectoryField = true;
			this.configureQuarantineDirField = false;
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Forwarding Forwarding {
			get {
				return this.forwardingField;
			}
			set {
				this.forwardingField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PurgeRepaired PurgeRepaired {
			get {
				return this.purgeRepairedField;
			}
			set {
				this.purgeRepairedField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PurgeBackup PurgeBackup {
			get {
				return this.purgeBackupField;
			}
			set {
				this.purgeBackupField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public PurgeQuarantined PurgeQuarantined {
			get {
				return this.purgeQuarantinedField;
			}
			set {
				this.purgeQuarantinedField = value;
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
		[System.ComponentModel.DefaultValueAttribute(AVQuarantineActionOnNewDefs.REPAIR_AND_RESTORE)]
		public AVQuarantineActionOnNewDefs ActionOnNewDefs {
			get {
				return this.actionOnNewDefsField;
			}
			set {
				this.actionOnNewDefsField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(true)]
		public bool EnableDefaultDirectory {
			get {
				return this.enableDefaultDirectoryField;
			}
			set {
				this.enableDefaultDirectoryField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string DefaultDirectory {
			get {
				return this.defaultDirectoryField;
			}
			set {
				this.defaultDirectoryField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool ConfigureQuarantineDir {
			get {
				return this.configureQuarantineDirField;
			}
			set {
				this.configureQuarantineDirField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class AVQuarantineZone : Schema
	{
		
		private AVQuarantine[] aVQuarantineField;

		[System.Xml.Serialization.XmlElementAttribute("AVQuarantine", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public AVQuarantine[] AVQuarantine
		{
			get
			{
				return this.aVQuarantineField;
			}
			set
			{
				this.aVQuarantineField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class AVCommandScanOptions : Schema
	{
		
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
	public class AVCommandScan : Schema
	{
		
		private Items itemsField;
		
		private ScanFileTypes scanFileTypesField;
		
		private Enhancements enhancementsField;
		
		private CompressedFiles compressedFilesField;
		
		private StorageMigration storageMigrationField;
		
		private ThrottleScan throttleScanField;
		
		private APActions aPActionsField;
		
		private BackupOptions backupOptionsField;
		
		private RemediationOptions remediationOptionsField;
		
		private Notification notificationField;
		
		private RemoteOptions remoteOptionsField;
		
		private CloudScan cloudScanField;
		
		private string scanIDField;
		
		private bool scanAllDrivesField;
		
		private bool lockScanAllDrivesField;
		
		private AVCommandScanScanForSecurityRisks scanForSecurityRisksField;
		
		private bool lockScanForSecurityRisksField;
		
		private AVCommandScanScanType scanTypeField;
		
		private bool scanTypeFieldSpecified;
		
		private bool lockScanTypeField;
		
		private bool adminDefinedField;
		
		private bool lockAdminDefinedField;
		
		public AVCommandScan() {
			this.scanAllDrivesField = false;
			this.lockScanAllDrivesField = false;
			this.scanForSecurityRisksField = AVCommandScanScanForSecurityRisks.VIRAL_HEURISTIC;
			this.lockScanForSecurityRisksField = false;
			this.lockScanTypeField = false;
			this.adminDefinedField = true;
			this.lockAdminDefinedField = false;
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Items Items {
			get {
				return this.itemsField;
			}
			set {
				this.itemsField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ScanFileTypes ScanFileTypes {
			get {
				return this.scanFileTypesField;
			}
			set {
				this.scanFileTypesField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Enhancements Enhancements {
			get {
				return this.enhancementsField;
			}
			set {
				this.enhancementsField = value;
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
		public StorageMigration StorageMigration {
			get {
				return this.storageMigrationField;
			}
			set {
				this.storageMigrationField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ThrottleScan ThrottleScan {
			get {
				return this.throttleScanField;
			}
			set {
				this.throttleScanField = value;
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
		public RemediationOptions RemediationOptions {
			get {
				return this.remediationOptionsField;
			}
			set {
				this.remediationOptionsField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Notification Notification {
			get {
				return this.notificationField;
			}
			set {
				this.notificationField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public RemoteOptions RemoteOptions {
			get {
				return this.remoteOptionsField;
			}
			set {
				this.remoteOptionsField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public CloudScan CloudScan {
			get {
				return this.cloudScanField;
			}
			set {
				this.cloudScanField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ScanID {
			get {
				return this.scanIDField;
			}
			set {
				this.scanIDField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool ScanAllDrives {
			get {
				return this.scanAllDrivesField;
			}
			set {
				this.scanAllDrivesField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool LockScanAllDrives {
			get {
				return this.lockScanAllDrivesField;
			}
			set {
				this.lockScanAllDrivesField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(AVCommandScanScanForSecurityRisks.VIRAL_HEURISTIC)]
		public AVCommandScanScanForSecurityRisks ScanForSecurityRisks {
			get {
				return this.scanForSecurityRisksField;
			}
			set {
				this.scanForSecurityRisksField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool LockScanForSecurityRisks {
			get {
				return this.lockScanForSecurityRisksField;
			}
			set {
				this.lockScanForSecurityRisksField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public AVCommandScanScanType ScanType {
			get {
				return this.scanTypeField;
			}
			set {
				this.scanTypeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ScanTypeSpecified {
			get {
				return this.scanTypeFieldSpecified;
			}
			set {
				this.scanTypeFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool LockScanType {
			get {
				return this.lockScanTypeField;
			}
			set {
				this.lockScanTypeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(true)]
		public bool AdminDefined {
			get {
				return this.adminDefinedField;
			}
			set {
				this.adminDefinedField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool LockAdminDefined {
			get {
				return this.lockAdminDefinedField;
			}
			set {
				this.lockAdminDefinedField = value;
			}
		}
	}
}
