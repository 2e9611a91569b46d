/*
 * Page for choosing the report type. Proactive data collection sets the 180 scan flag, both on
 * load and in silent runs. The two proactive properties pass straight through to the scan dialog.
 * With the 180 flag off, Next needs a valid access code. Codes shorter than seven characters give
 * null, longer ones are compared with a fixed value, and that three-way result drives the status
 * and tooltip.
 */
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Help;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag
{
	namespace Ui.Net3.ScanPages
	{
		[Localize]
		public class SelectPsReportTypeVM : ScanStepPageVM<SelectPsReportType>
		{
			public SelectPsReportTypeVM()
			{}

			public override bool IsVisible
			{
				get { return true; }
			}

			public override void RunSilent()
			{
				if ((ProductDataCollectionType.Proactive == ScanDialog.DataCollectionType))
				{
					IsProactive180Scan = true;
				}
			}

			protected override void OnLoaded()
			{		
				if (ProductDataCollectionType.Proactive == ScanDialog.DataCollectionType)
				{
					IsProactive180Scan = true;
				}
			}


			[DependsOn("IsAccessCodeValid", "IsProactive180Scan")]
			public override bool IsNextEnabled
			{
				get
				{
					// Reads the dialog flag directly, so any flag change allows Next.
					if (!ScanDialog.IsProactive180Scan)
					{
						return (IsAccessCodeValid == true);
					}
          else
          {
            return true;
          }
				}
			}

			internal void OnReportTypeChanged()
			{
				// Called from outside so that Next is re-evaluated after the report type changes.
				OnPropertyChanged("IsNextEnabled");
			}

			[DependsOn("IsProactiveFullScan")]
			public bool IsProactive180Scan
			{
				get { return ScanDialog.IsProactive180Scan; }
				set
				{
					ScanDialog.IsProactive180Scan = value;
					OnPropertyChanged("IsProactive180Scan");
				}
			}

			[DependsOn("IsProactive180Scan")]
			public bool IsProactiveFullScan
			{
				get { return ScanDialog.IsProactiveFullScan; }
				set
				{
					ScanDialog.IsProactiveFullScan = value;
					OnPropertyChanged("IsProactiveFullScan");
				}
			}
					
			private string _AccessCode = "";
			
			public string AccessCode
			{
				get { return _AccessCode; }
				set
				{
					_AccessCode = value;
					OnPropertyChanged("AccessCode");
				}
			}

			[DependsOn("AccessCode")]
			public bool? IsAccessCodeValid 
			{
				get 
				{
					// For example, "ABC" gives null, which means Unknown status and the incomplete
					// tooltip. Seven or more characters that don't match give false, which means
					// Bad.
					if (AccessCode.Length < 7)
					{
						return null;
					}
					return AccessCode == "EXAMPLE";
				}
			}

			[DependsOn("IsAccessCodeValid")]
			public SdRptTbl.StatusType AccessCodeStatus
			{
			    get
			    {
                   if (IsAccessCodeValid == null) return SdRptTbl.StatusType.Unknown;
                   if (IsAccessCodeValid == false) return SdRptTbl.StatusType.Bad;
                   return SdRptTbl.StatusType.Good;
			    }
			}

			[DependsOn("AccessCodeStatus")]
			public string AccessCodeStatusToolTip
			{
				get
				{
					switch (AccessCodeStatus)
					{
						case SdRptTbl.StatusType.Bad:
							return ("PsInvalidAccessCode_LT".Translate());
						case SdRptTbl.StatusType.Unknown:
							return ("PsIncompleteAccessCode_LT".Translate());
						case SdRptTbl.StatusType.Good:
						// A valid code shows no tooltip.
						default:
							return null;
					}
				}
			}

		}
	}
}
