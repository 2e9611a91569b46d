/*
 * Builds the view model for a read-only panel of installed products and the scans run for them.
 * When the view loads, Update rebuilds everything in order. It reads the product list and wraps
 * each entry in a Product, which queries the database for finished scan categories and a
 * protection score. It takes a snapshot of the threat-scan settings, sorts all products by display
 * name, and then copies either every product or only installed or scanned ones into Products,
 * depending on ShowAllProducts. The header properties pair a localization ID with a two-line
 * display form.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Text;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Database;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Smr;
using Alvovio.Help;
using Alvovio.Help.Globals;
using RptStatus = Alvovio.Diag.Tables.SdRptTbl.StatusType;

namespace Alvovio.Diag.Ui.Net3.HomeWidgets
{
	/// <summary>
	/// Holds the full product list in _AllProducts and publishes a filtered copy in Products.
	/// Sorting works on both lists; filtering always rebuilds Products from _AllProducts.
	/// </summary>
	[Localize]
	public class InstalledProductsReadOnlyVM : UserControlViewModel<InstalledProductsReadOnly> {
		/// <summary>
		/// Is either null or a one-element list built by FillThreatScan.
		/// </summary>
		private List<ThreatScanType> _ThreatScan;
		/// <summary>
		/// Starts false, so only installed or scanned products are shown until this is turned on.
		/// </summary>
		private bool _ShowAllProducts;
		/// <summary>
		/// Is replaced by a new collection on each filter rather than edited in place.
		/// </summary>
		private ObservableCollection<Product> _Products;

		// Must use LtString. Cannot use string.

		// We need to break the lines here because the WarpPanel does not
		// break lines the same as the old repwin UI which used a listbox.
		// Therefore, I couldn't figure out an other way to replicate the UI.
		// Using the helper class puts the appropriate breaklines in the string


		public LtString ProtectionScoreStr { get; set; }
		/// <summary>
		/// Each Str property holds a localization ID assigned in the constructor. The matching
		/// Header is computed from it on demand, and DependsOn ties the Header's change notice to
		/// the Str property. The same pattern repeats for every pair below.
		/// </summary>
		[DependsOn(nameof(ProtectionScoreStr))]
		public string ProtectionScoreHeader { get { return LtString.BreakIntoTwoLines(ProtectionScoreStr); } }

		public LtString LicensesStr { get; set; }
		[DependsOn(nameof(LicensesStr))]
		public string LicensesHeader { get { return LtString.BreakIntoTwoLines( LicensesStr); } }

		public LtString MaintenanceStr { get; set; }
		[DependsOn(nameof(MaintenanceStr))]
		public string MaintenanceHeader { get { return LtString.BreakIntoTwoLines(MaintenanceStr); } }

		public LtString InstallReqStr { get; set; }
		[DependsOn(nameof(InstallReqStr))]
		public string InstallReqHeader { get { return LtString.BreakIntoTwoLines(InstallReqStr); } }

		public LtString CommonIssuesStr { get; set; }
		[DependsOn(nameof(CommonIssuesStr))]
		public string CommonIssuesHeader { get { return LtString.BreakIntoTwoLines(CommonIssuesStr); } }

		public LtString LogsStr { get; set; }
		[DependsOn(nameof(LogsStr))]
		public string LogsHeader { get { return LtString.BreakIntoTwoLines(LogsStr); } }

		public LtString StandardDataStr { get; set; }
		[DependsOn(nameof(StandardDataStr))]
		public string StandardDataHeader { get { return LtString.BreakIntoTwoLines( StandardDataStr ); } }

		public LtString AllDataStr { get; set; }
		[DependsOn(nameof(AllDataStr))]
		public string AllDataHeader { get { return LtString.BreakIntoTwoLines(AllDataStr); } }

		public LtString OtherScansStr { get; set; }
		[DependsOn(nameof(OtherScansStr))]
		public string OtherScansHeader { get { return LtString.BreakIntoTwoLines(OtherScansStr); } }

		public LtString LPStr { get; set; }
		[DependsOn(nameof(LPStr))]
		public string LPHeader { get { return LtString.BreakIntoTwoLines(LPStr); } }

		public LtString SystemFilesStr { get; set; }
		[DependsOn(nameof(SystemFilesStr))]
		public string SystemFilesHeader { get { return LtString.BreakIntoTwoLines(SystemFilesStr); } }

		public LtString RootkitScanStr { get; set; }
		[DependsOn(nameof(RootkitScanStr))]
		public string RootkitScanHeader { get { return LtString.BreakIntoTwoLines(RootkitScanStr); } }

		public LtString ProgramFilesStr { get; set; }
		/// <summary>
		/// Unlike the other pairs, this derived property is named just Header. It is the two-line
		/// form of ProgramFilesStr.
		/// </summary>
		[DependsOn(nameof(ProgramFilesStr))]
		public string Header { get { return LtString.BreakIntoTwoLines(ProgramFilesStr); } }

		public LtString CustomFilesStr { get; set; }
		[DependsOn(nameof(CustomFilesStr))]
		public string CustomFilesHeader { get { return LtString.BreakIntoTwoLines(CustomFilesStr); } }

		public LtString OtherUserProfilesStr { get; set; }
		[DependsOn(nameof(OtherUserProfilesStr))]
		public string OtherUserProfilesHeader { get { return LtString.BreakIntoTwoLines(OtherUserProfilesStr); } }



		/// <summary>
		/// This is true only after FillThreatScan found a completed load-point scan. It is false
		/// when there was none or when reading the settings threw.
		/// </summary>
		[DependsOn(nameof(ThreatScan))]
		public bool HasThreatScan
		{
			get { return ThreatScan != null; }
		}

		/// <summary>
		/// The setter raises a change for ThreatScan, which through DependsOn also refreshes
		/// HasThreatScan.
		/// </summary>
		public List<ThreatScanType> ThreatScan {
			get { return _ThreatScan; }
			set {
				_ThreatScan = value;
				OnPropertyChanged( nameof( ThreatScan ) );
			}
		}
		
		// The complete list of all products that are installed or not installed
		private List<Product> _AllProducts = new List<Product>();

		/// <summary>
		/// Only assigns the header IDs. No product or scan data is read until OnLoaded calls
		/// Update.
		/// </summary>
		public InstalledProductsReadOnlyVM(InstalledProductsReadOnly control) : base(control) {

			ProtectionScoreStr = (LtString)"ProtectionScore_LT";
			LicensesStr = (LtString)"SoftwareLicenses_LT";
			MaintenanceStr = (LtString)"MaintenanceContracts_LT";
			InstallReqStr = (LtString)"Preinstall_LT";
			CommonIssuesStr = (LtString)"CommonIssues_LT";
			LogsStr = (LtString)"Logs_LT";
			StandardDataStr = (LtString)"LimitedData_LT";
			AllDataStr = (LtString)"AllData_LT";
			OtherScansStr = (LtString)"OtherScans_LT";
			LPStr = (LtString)"CommonLoadPoints_LT";
			SystemFilesStr = (LtString)"SystemFiles_LT";
			RootkitScanStr = (LtString)"RootkitsHeader_LT";
			ProgramFilesStr = (LtString)"ProgramFiles_LT";
			CustomFilesStr = (LtString)"CustomFiles_LT";
			OtherUserProfilesStr = (LtString)"OtherUserProfiles_LT";

		}

		/// <summary>
		/// The setter refilters only when the value actually changes. Setting the same value again
		/// leaves Products untouched.
		/// </summary>
		public bool ShowAllProducts {
			get { return _ShowAllProducts; }
			set {
				if(_ShowAllProducts != value) {
					_ShowAllProducts = value;
					FilterProducts();
				}
			}
		}

		[DependsOn(nameof(Products))]
		public bool IsLicensedProductsVisible {
			// This is false while Products is null (before the first load) or empty. Otherwise it
			// is true if any shown product has IsLicensedProduct set.
			get { return Products != null ? Products.TrueForAny(p => p.IsLicensedProduct) : false ; }
		}

		[DependsOn(nameof(Products))]
		public bool IsProtectionScoreVisible {
			// Follows the same rule as IsLicensedProductsVisible, using the HasProtectionScore
			// flag set by SetProtectionScores.
			get { return Products != null ? Products.TrueForAny(p => p.HasProtectionScore) : false; }
		}


		/// <summary>
		/// Assigning a new collection raises a change that, through DependsOn, also refreshes both
		/// visibility flags.
		/// </summary>
		[Localize]
		public ObservableCollection<Product> Products {
			get { return _Products; }
			set { _Products = value; OnPropertyChanged( nameof( Products ) ); }
		}


		/// <summary>
		/// Each load rebuilds the whole model from the database and settings.
		/// </summary>
		protected override void OnLoaded() {
			Update();
		}

		/// <summary>
		/// Sorting must happen before FilterProducts, because the filter copies _AllProducts in its
		/// current order. Reversing the two would leave Products unsorted until the next sort.
		/// </summary>
		private void Update() {
			_AllProducts.Clear();
			DebugTimer t = new DebugTimer();
			FillProducts();
			FillThreatScan();
			UpdateIsoText();
			SortProducts();
			FilterProducts();
		}

		private void FilterProducts()
		{
			// Example: with five products of which two are installed or scanned, false shows two
			// and true shows all five. Either way a new collection is created, which raises the
			// Products change.
			if( ShowAllProducts ) {
				Products = new ObservableCollection<Product>( _AllProducts );
			} else {
				Products = new ObservableCollection<Product>( _AllProducts.FindAll( p => p.IsInstalledOrScanned ) );
			}
		}

		/// <summary>
		/// Only re-sorts both lists under the current culture. Display names are not translated
		/// again here.
		/// </summary>
		protected override void OnIsoChanged() {
			SortProducts();
		}

		private void SortProducts() {
			if(_AllProducts != null) {
				// A culture-sensitive comparison of display names is used for both lists, so
				// _AllProducts and Products end up in the same relative order.
				_AllProducts.Sort(delegate (Product a, Product b) { return String.Compare(a.ProductDisplayName, b.ProductDisplayName, StringComparison.CurrentCulture); });
			}
			if(Products != null) {
				Products.Sort(delegate (Product a, Product b) { return String.Compare(a.ProductDisplayName, b.ProductDisplayName, StringComparison.CurrentCulture); });
			}
		}

		private void FillProducts() {
			// Any exception, including one from a Product constructor's database calls, clears the
			// whole list. The panel then shows no products rather than a partial set.
			_AllProducts.Clear();
			try {
				var pl = AppUi.Current.ReadProductList();
				foreach (Alvovio.Diag.Product prod in pl) // It's possible for this to throw an exception if we can't open the product database.
				{
					var prd = new Product(prod);
					_AllProducts.Add(prd);
				}
			}
			catch {
				_AllProducts.Clear();
			}
		}

		private void FillThreatScan() {
			try {
				// Only a completed load-point scan yields a list. Otherwise, or if reading the
				// settings throws, ThreatScan becomes null.
				ThreatScanSettings ts = ThreatScanSettings.Current;
				if(ts.ScanLPCompleted) {
					ThreatScan = new List<ThreatScanType> { new ThreatScanType( ts ) };
				}
				else {
					ThreatScan = null;
				}
			}
			catch {
				ThreatScan = null;
			}
		}

		#region Wrapper Classes

		/// <summary>
		/// Wraps one product and computes all of its display data eagerly in the constructor. This
		/// opens database connections once per product.
		/// </summary>
		[Localize]
		public class Product {
			private Alvovio.Diag.Product _Product;


			public Product(Alvovio.Diag.Product product) {
				_Product = product;
				// License and maintenance status start as NA, so HasLicenseStatus stays false
				// unless they are set elsewhere.
				LicenseStatus = MaintenanceStatus = RptStatus.NA;

				ProductDisplayName = GetProductDisplayName(product.DisplayNameLTID);
				// A product whose status is not OK gets the ID "NotInstalled_LT" as its version
				// text. SetScans can still mark it IsInstalledOrScanned if it has finished scans.
				if(product.Status == ProductStatus.OK) {
					IsInstalledOrScanned = true;
					ProductDisplayVersion = product.Version;
				}
				else {
					ProductDisplayVersion = "NotInstalled_LT";
				}
				// One connection serves both SetScans and SetProtectionScores and is disposed
				// after both return.
				using(var db = App.Current.Sdb.OpenDb()) {
					SetScans(db);
					SetProtectionScores(db);
				}
			}

			/// <summary>
			/// Tries the client translation context first. A result that still contains "_LT" is
			/// treated as untranslated, and the server context's translation is returned instead,
			/// whatever it yields.
			/// </summary>
			private string GetProductDisplayName(string ltid) {
				using(var db = App.Current.OpenDbLang(TranslationContext.Client)) {
					string value = ltid.Translate(db);
					if (!value.Contains("_LT"))
					{
						return value;
					}
				}

				using(var db = App.Current.OpenDbLang(TranslationContext.Server)) {
					return ltid.Translate(db);
				}
			}

			private void SetScans(Db db) {
				// Selects the distinct category IDs, with their label, for this product's rows
				// whose StatusI equals 3.
				Sql<SdProdScanTbl> sqlScanTypes = new Sql<SdProdScanTbl>( db );
				sqlScanTypes.AddFieldKeyword( SdProdScanTbl.CategoryI, SqlInst.Keyword.DISTINCT );
				sqlScanTypes.AddField( SdProdScanTbl.Category_LTHD ); // don't need the LTID TableCapsule always retrieves it so there is no additional penalty.
				sqlScanTypes.Where .And( SdProdScanTbl.ProdRowIdFK, SqlWhere.Operator.Equal, _Product.RowId) .And( SdProdScanTbl.StatusI, SqlWhere.Operator.Equal, 3 );                

				var result = sqlScanTypes.ExecuteRows();
				List<string> otherScanNames = new List<string>();


				// In each row, item 0 is the category ID as an int and item 1 is its label. Known
				// categories set a flag; unknown ones are gathered for OtherScans.
				foreach(DataRow row in result.Rows) {
					ProdScan.CategoryType ct = (ProdScan.CategoryType)(int)row.ItemArray[0];
					switch (ct)
					{
						case ProdScan.CategoryType.BasicLogs: BasicLogs = true; break;
						case ProdScan.CategoryType.InstallInfo: InstallReq = true; break;
						case ProdScan.CategoryType.SystemInfo: CommonIssues = true; break;
						case ProdScan.CategoryType.DetailedLogs: Logs = true; break;
						case ProdScan.CategoryType.BasicPropertyData: StandardData = true; break;
						case ProdScan.CategoryType.AllPropertyData: AllData = true; break;
						// The order of case labels does not matter here. The continue cases skip
						// the rest of the loop body, so those categories neither mark the product
						// as scanned nor refresh OtherScans.
						default: otherScanNames.Add( row.ItemArray[1].ToString() ); break;
						case ProdScan.CategoryType.PerformanceTest: continue;
						case ProdScan.CategoryType.LoadPoints: continue; // LPs now shows all the time, always use "LpaData_LT" (one-off situation)
						case ProdScan.CategoryType.ProactiveStatusCheck: continue; // Proactive Condition Status should not appear in ISdC.
						case ProdScan.CategoryType.PerformanceData: continue;
					}
					// Any row that reaches this point marks the product as scanned. OtherScans is
					// rebuilt from the names gathered so far, so the last row leaves the full
					// list.
					IsInstalledOrScanned = true;
					SetOtherScans(otherScanNames);
				}
			}

			/// <summary>
			/// Builds a format string of one-based placeholders, where placeholder iName+1 matches
			/// formatArgs[iName]. Example: names A, "LpaData_LT", B give placeholders {1} and {3},
			/// joined through AppendDelimited, with args [A, null, B]. Skipped names leave a null
			/// slot.
			/// </summary>
			private void SetOtherScans(List<String> names) {
				if(names != null && names.Count > 0) {
					StringBuilder sb = new StringBuilder();
					object[] formatArgs = new object[names.Count];
					for(int iName = 0; iName < names.Count; iName++) {
						string name = names[iName];
						if (name == "LpaData_LT" || name == "ProactiveServices_LT" )
						{
							continue; // LPs now shows all the time, always use "LpaData_LT" (one-off situation)
						}
						sb.AppendDelimited("{" + (iName+1) + "}", ", ");
						formatArgs[iName] = names[iName];
					}
					OtherScans = LtString.Format(sb.ToString(), formatArgs );
				}
			}

			/// <summary>
			/// Looks up the score entry whose ProductShortName matches this product. A missing
			/// entry or NotCalculatedYet means no score. Calculated stores the score, and any other
			/// status still sets HasProtectionScore but leaves ProtectionScore null. An exception
			/// clears HasProtectionScore.
			/// </summary>
			private void SetProtectionScores(Db db) {
				try {
					POScore poScore = DbVarClass<POScore>.LookupList(db, SymHelpProperties.Current.ExecutionDir).Find(p => p.ProductShortName == _Product.ShortName);
					if(poScore == null || poScore.Status == POScore.StatusType.NotCalculatedYet) {
						HasProtectionScore = false;
					}
					else {
						if(poScore.Status == POScore.StatusType.Calculated) {
							ProtectionScore = poScore.Score;
						}
						else {
							ProtectionScore = null;
						}
						HasProtectionScore = true;
					}
				}
				catch {
					HasProtectionScore = false;
				}
			}

			public string ProductDisplayName { get; set; }
			public string ProductDisplayVersion { get; set; }
			public bool IsInstalledOrScanned { get; set; }
			public string SpecialLicenseText { get; set; } // there may be some special text in the license box, not related to the license.

			public RptStatus LicenseStatus { get; set; }
			public RptStatus MaintenanceStatus { get; set; }
			public bool InstallReq { get; set; }
			public bool CommonIssues { get; set; }
			public bool BasicLogs { get; set; }
			public bool Logs { get; set; }
			public bool StandardData { get; set; }
			public bool AllData { get; set; }
			public string OtherScans { get; set; }

			public bool IsLicensedProduct { get; set; }

			/// <summary>
			/// This is false while LicenseStatus keeps its NA default from the constructor.
			/// </summary>
			public bool HasLicenseStatus { get { return LicenseStatus != RptStatus.NA; } }
			double? m_ProtectionScore;
			/// <summary>
			/// This is null both before a score is set and when the matching entry's status is
			/// neither Calculated nor NotCalculatedYet.
			/// </summary>
			public double? ProtectionScore { get { return m_ProtectionScore; } set { m_ProtectionScore = value; } }
			public bool HasProtectionScore { get; set; }

			// Command for hyperlink
			public ICommand ProtectionScoreClick {
				get {
					// A new command is created on every read. It navigates to the report page with
					// "PS|" followed by this product's short name.
					return new RelayCommand(o => {
						AppUi3.Current.Navigate("Report_LT", "PS|" + _Product.ShortName);						
					});
				}
			}
		}
		#endregion //Wrapper Classes

		/// <summary>
		/// Snapshot of the threat-scan settings: system and program files count only when
		/// Completed, and custom files only when at least one is marked Scanned.
		/// </summary>
		public class ThreatScanType
		{
			/// <summary>
			/// RootKits and UserProfiles copy the settings flags as they are, with no completion
			/// check. Example: CustomFiles becomes true only if ScanCustomFiles is set, the list is
			/// not null, and at least one entry has Scanned set.
			/// </summary>
			public ThreatScanType( ThreatScanSettings settings ) {
				SystemFiles = settings.ScanSystemFiles == ThreatScanSettings.State.Completed;
				RootKits = settings.ScanForRootkits;
				ProgramFiles = settings.ScanProgramFiles == ThreatScanSettings.State.Completed;
				CustomFiles = settings.ScanCustomFiles && settings.CustomFiles != null && settings.CustomFiles.Count( f=>f.Scanned ) > 0;
				UserProfiles = settings.ScanUserProfiles;
			}
			public bool SystemFiles { get; set; }
			public bool RootKits { get; set; }
			public bool ProgramFiles { get; set; }
			public bool CustomFiles { get; set; }
			public bool UserProfiles { get; set; }
		}
	}
} // namespace Alvovio.Diag.Ui.Net3.HomeWidgets
