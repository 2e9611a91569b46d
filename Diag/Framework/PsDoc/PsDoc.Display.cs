/*
 * Translation modes and display targets for serialized documents; Display keeps renamed members
 * readable from XML through XmlEnum while their old names no longer compile.
 */
using System;
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework.PsDoc
{
	public enum Translate
    {
		Yes,
		No,
		// Other kinds and names callers use.
		Strictly,
		Transparent,
		SplitLines,
		DoTranslate = Yes,
		Dynamically = Yes,
		None = No,
	}

	[Flags]
	public enum Display {
        FlowDocProtectionOverview = 1 << 0,
        WordDocProtectionOverview = 1 << 1,

        /// <summary>
        /// Obsolete with error set to true, so any reference fails to compile; the value 4 stays
        /// shared with WordDocBCSPremiere.
        /// </summary>
        [Obsolete("WordDocAgent is included only for backward compatibility with SDBZs from DalreLin 2.1.182.  Use WordDocBCSPremiere instead.", true)]
		WordDocAgent = 1 << 2,
        /// <summary>
        /// XmlSerializer reads and writes this value as the text WordDocAgent, so XML using that
        /// name maps here.
        /// </summary>
        [XmlEnum("WordDocAgent")]
		WordDocBCSPremiere = 1 << 2,

        [Obsolete("FlowDocAgent is included only for backward compatibility with SDBZs from DalreLin 2.1.182.  Use FlowDocBCSPremiere instead.", true)]
		FlowDocAgent = 1 << 3,
        [XmlEnum("FlowDocAgent")]
		FlowDocBCSPremiere = 1 << 3,
		
        /// <summary>
        /// FlowDoc is 1|8 = 9; WordDoc below is 2|4 = 6.
        /// </summary>
        FlowDoc = FlowDocProtectionOverview | FlowDocBCSPremiere,
		WordDoc = WordDocProtectionOverview | WordDocBCSPremiere,

		[Obsolete("Customer is included only for backward compatibility with SDBZs from DalreLin 2.1.182.  Use ProtectionOverview instead.", true)]
		Customer = 1 << 0 | 1 << 1,
		[XmlEnum("Customer")]
        ProtectionOverview = FlowDocProtectionOverview | WordDocProtectionOverview,

		[Obsolete("Agent is included only for backward compatibility with SDBZs from DalreLin 2.1.182.  Use BCSPremiere instead.", true)]
		Agent = 1 << 2 | 1 << 3,
		[XmlEnum("Agent")]
        BCSPremiere = WordDocBCSPremiere | FlowDocBCSPremiere,

		/// <summary>
		/// Ten in decimal, the same bits as WordDocProtectionOverview (2) plus FlowDocBCSPremiere
		/// (8).
		/// </summary>
		[XmlEnum("SelfHelp")]
		SelfHelp = 0x000a,

		/// <summary>
		/// Every bit is set (-1), so a flag test of any member against All succeeds.
		/// </summary>
		All = ~0,

		// Other names callers use.
		AllUsers = All,
		ConfigReview = BCSPremiere,
		SaveProWebExported = WordDocBCSPremiere,
		SINGLE_SCAN = WordDocBCSPremiere,
		WITHOUT_QUESTION = WordDocProtectionOverview,
		docsOnly = WordDoc,
    };
}
