namespace Alvovio.Diag.Framework.Win.SMR
{
	// Values exchanged with the native scan engine. Several callers name the same value in
	// more than one form; those names are aliases.

	/// <summary>Kind of program (load point or file) the engine reports.</summary>
	public enum ProgramType
	{
		Process = 0,
		Service = 1,
		StartupService = 2,
		LpProcess = 3,
		LpService = 4,
		LpDriver = 5,
		TaskLink = 6,
		Debugger = 7,
		Plugin = 8,
		MpsBrowserBHO = 9,
		MpsBrowserHostProperty = 10,
		IEOptionalAddin = 11,
		IERegistrySettings = 12,
		NetworkConnection = 13,
		SystemSettings = 14,
		MicrosoftFix = 15,
		CustomFile = 16,
		Directory = 17,
		QuarantinedFile = 18,
		Whitelisted = 19,
		SignatureNot = 20,
	}

	/// <summary>What the engine concluded about a program.</summary>
	public enum ProgramDisposition
	{
		Ok = 0,
		Whitelisted = 1,
		PresumedSuspiciousMaybeRemove = 2,
		PresumedSuspiciousCanRemove = 3,
		WarnAndReport = 4,
		Allow = 5,
		Block = 6,
		StopAndProtect = 7,
		OkRemoveFailed = 8,
		UnableToRepair = 9,
	}

	/// <summary>Why the engine judged a program as it did.</summary>
	public enum SmrReason
	{
		Unknown = 0, ReasonUnsure = Unknown, SmrUnsure = Unknown,
		External = 1, ReasonExternal = External, HasExtRep = External,
		SignatureVerified = 2, ReasonSigned = SignatureVerified, IsSigned = SignatureVerified,
		NotSuspicious = 3, ReasonNotSuspicious = NotSuspicious,
		KnownBadByTargetName = 4, ReasonName = KnownBadByTargetName, NameMatchSmrAll = KnownBadByTargetName,
		Hidden = 5, ReasonHidden = Hidden, HiddenFile = Hidden,
		ContentModified = 6, ReasonContent = ContentModified, FileContentMatch = ContentModified,
		ReputationHidden = 7, ReasonReputation = ReputationHidden, ReputationMatch = ReputationHidden,
		GoodFileFromReputationData = 8,
		Module = 9,
	}

	/// <summary>The remediation the engine recommends.</summary>
	public enum RecommendedAction
	{
		NoChange = 0,
		Remediate = 1,
		Quarantine = 2,
	}

	/// <summary>The remediation chosen for a program.</summary>
	public enum SmrAction
	{
		NoChange = 0,
		Remediate = 1,
		Quarantine = 2,
		Save = 3,
	}

	/// <summary>Kind of change a program made.</summary>
	public enum SideEffectType
	{
		File = 0,
		RegistryKey = 1,
		RegistryValue = 2,
		BootRegKey = 3,
		BootRegVal = 4,
		BootRecord = 5,
	}

	/// <summary>Type of an item in an engine collection.</summary>
	public enum ItemType
	{
		None = 0,
		Bool = 1,
		Int = 2,
		Long = 3,
		Interface = 4,
	}

	/// <summary>File hash algorithms of the engine.</summary>
	public enum HashAlgorithm
	{
		MD5 = 0, Md5 = MD5,
		SHA256 = 1, Sha256 = SHA256,
	}

	/// <summary>Hash algorithms of the engine's digest object.</summary>
	public enum DigestAlgorithm
	{
		MD5 = 0,
		SHA1 = 1,
		SHA256 = 2,
	}

	public static class HashAlgorithmExtensions
	{
		/// <summary>Length of the hash in bytes.</summary>
		public static int HashSize(this HashAlgorithm algorithm)
		{
			return algorithm == HashAlgorithm.MD5 ? 16 : 32;
		}

		public static int HashSize(this DigestAlgorithm algorithm)
		{
			switch (algorithm) {
			case DigestAlgorithm.MD5: return 16;
			case DigestAlgorithm.SHA1: return 20;
			}
			return 32;
		}
	}

	/// <summary>How the engine reaches the network.</summary>
	public enum ProxyType
	{
		IESettings = 0,
		AutoDetect = 1, AutoDetectProxy = AutoDetect,
		Explicit = 2, ExplicitProxy = Explicit,
	}

	/// <summary>Aggressiveness of the rootkit detection.</summary>
	public enum RootkitDetectionMode
	{
		FullScan = 0,
		UseRootKitResults = 1,
		Preboot = 2,
		ResultsForNextBoot = 3,
	}

	/// <summary>How hard network transfers retry.</summary>
	public enum NetworkResiliencyEffort
	{
		Normal = 0,
	}

	/// <summary>Progress states the engine reports.</summary>
	public enum SmrStatusCode
	{
		Ok = 0,
		GatheringLoadPoints,
		ExaminingLoadPoint,
		LoadPointError,
		EvaluatingFile,
		EvaluatingInfectedFile,
		ProcessingData,
		SubmittingData,
		FinishedSubmittingData,
		SubmittingItem,
		FinishedSubmittingItem,
		ReputationInfoNotAvailable,
		RepServerNotAvailable,
		PreparingRootkitScan,
		FinishedPreparingRootkitScan,
		RemovingItem,
		FinishedRemovingItem,
		CantRemoveItem,
		RestoringItem,
		FinishedRestoringItem,
		CantRestoreItem,
		CantSaveSettings,
		CantRestoreSettings,
		Aborting,
	}

	/// <summary>Result code carried with a progress report (0 success).</summary>
	public enum SmrReturnCode
	{
		Ok = 0,
	}
}
