using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Reporting;
using Alvovio.Help;
using Globals = Alvovio.Help.Globals;
using ProductStatus = Alvovio.Diag.Database.ProductStatus;

namespace Alvovio.Diag
{
	/// <summary>
	/// Runs one silent collection from the constructor: the first option in cmdLinePrecedence that
	/// is present and configures a scan wins; otherwise a ForSupport collection runs. At most one
	/// script engine run happens per instance.
	/// </summary>
	public class RunSilent
	{
		public RunSilent(bool isWindows)
		{
			_IsWindows = isWindows;
			bool cmdlineScanned = false;
			foreach(CmdLineOption cmdline in cmdLinePrecedence)
			{
				// ConfigureScans is evaluated only when the option is present, so a failed
				// configuration here is retried by the default branch below, which adds to the
				// same _ProductList.
				if(App.Current.CmdLine.IsCmdLineOption(cmdline) && ConfigureScans())
				{
					cmdlineScanned = true;
					SendScanPing(cmdline);
					RunScriptEngine();
					break;
				}
			}
			//Default if no cmdline/healthcheck/for support specified- gather for support
			if(!cmdlineScanned && ConfigureScans())
			{
				// The ping reports ForSupport even when no option was given at all.
				SendScanPing(CmdLineOption.forsupport);
				RunScriptEngine();
			}
		}
		
		/// <summary>
		/// Returns false only when no specific scan option is present and LstProds, DebugState or
		/// Help is; product scans may still be enabled in the database before that result.
		/// </summary>
		private bool ConfigureScans()
		{
			//Boolean to define whether scan was actually configured
			//(under some circumstances, no scan should be run)
			bool scanConfigured = true;
			
			//Indicates that there were items on the commandline which
			//need to override the product selection
			bool overrideProdSelection = false;
			
			//Indicates that either Scan All or Scan Selected was selected from the commandline
			bool alreadyScanned = false;
			
			using(Db sdbDb = App.Current.Sdb.OpenDb())
			{
				//Step One: Check for User product specification via the -prods cmdline
				
				//PartProducts = All active products
				List<SdProd> products = SdProd.LookupDisplayedProducts(sdbDb);
				
				List<string> cmdlineproducts = new List<string>();
				if(App.Current.CmdLine.IsCmdLineOption(CmdLineOption.prod))
				{
					string prods = App.Current.CmdLine.GetCmdOption<string>(CmdLineOption.prod);
					if(!string.IsNullOrEmpty(prods))
					{
	                    // Names are split on commas only, so spaces around a name stay and will
	                    // not match a product short name.
	                    cmdlineproducts.AddRange(prods.Split(','));
					}
				}
				
				//Remove any products specified in the cmdline that don't exist.
				//After this step, cmdlineproducts now contains a filtered list of product
				//names that the user wants to specifically gather.
				cmdlineproducts.RemoveAll(
                    delegate(string cprod)
                    {
                         // Unknown names are dropped silently; if none survive, the run falls back
                         // to the not-absent product set instead of failing.
                         return !products.Exists(delegate(SdProd prod) 
                         		{
                         			return prod.ShortName.Equals(cprod, StringComparison.CurrentCultureIgnoreCase);
                         		});
                    });
				
				// Products named on the command line are kept even when a prior run marked them
				// Absent.
				if(cmdlineproducts.Count > 0)
				{
					//Step 1, Option A: 
					//If cmdline product(s) specified and valid, disable all product
					//*selection* except those specified on the cmdline; 
					//override DB active status with cmdline products
					products.RemoveAll(delegate(SdProd prod) {
                        return !cmdlineproducts.Exists(delegate(string cprod)
                           {
                              return prod.ShortName.Equals(cprod, StringComparison.CurrentCultureIgnoreCase);
                           });
                        });
				}
				else
				{
					//Step 2, Option B:
					//No user-specified products via cmdline
					//Remove products already marked as "not-installed" via prior run
					//(this is to give a significant performance boost to the ScanPlugins where possible)
					products.RemoveAll(delegate(SdProd prod) { 
					                   	return prod.Status == ProductStatus.Absent;
					                   });
				}
				
				
				//Create a list of all product names returned from either Option A or B above;
				//these are the products to be scanned!
				List<string> prodshortnames = products.ConvertAll(delegate(SdProd p) {return p.ShortName; });
				
				//Step 2B: Check for Specific Scans on the command line
				List<CategoryType> categories = new List<CategoryType>();
				// Every mapped option present is applied, not only the one that won precedence, so
				// several categories can be enabled in one run.
				foreach(KeyValuePair<CmdLineOption, CategoryType> kvpair in cmdLineMap)
				{
					if(App.Current.CmdLine.IsCmdLineOption(kvpair.Key))
					{
						overrideProdSelection = true;
						SdProdScan.EnableProductScans(sdbDb, kvpair.Value, prodshortnames);
						categories.Add(kvpair.Value);
						
						// ForSupportAllData maps to ProductState, so this widens it to ShowProduct
						// and AvailableOnDemandLogs; the Contains check keeps categories free of a
						// duplicate ShowProduct from HealthCheck or AutoDetect.
						if(kvpair.Key == CmdLineOption.alldata)
						{
							//Ensure ForSupportAllData also enables ShowProduct and AvailableOnDemandLogs
							SdProdScan.EnableProductScans(sdbDb, CategoryType.ShowProduct, prodshortnames);
							SdProdScan.EnableProductScans(sdbDb, CategoryType.AvailableOnDemandLogs, prodshortnames);
							
							if(!categories.Contains(CategoryType.ShowProduct))
							{
								categories.Add(CategoryType.ShowProduct);
							}
						}
						// ShowProduct and NAVDiagFile alone leave alreadyScanned false, so only
						// products with Present status are added to the list below.
						if(kvpair.Value != CategoryType.ShowProduct && kvpair.Value != CategoryType.NAVDiagFile)
						{
							alreadyScanned = true;
						}
					}
				}
				
				// Runs before the default PassiveScan/ProductState path, so with no scan options
				// categories is empty and no plugin silent scan starts.
				SetProductExtendedScanOptions(categories, prodshortnames);
				
				//Step 2C: Else (no Specific Scans on Command Line)
				//      First, check for "special" cmdline options that indicate no scans should be run
				if(!overrideProdSelection)
				{
					if(App.Current.CmdLine.IsAnyCmdLineOption(new CmdLineOption[] {CmdLineOption.LstProds, CmdLineOption.DebugState, CmdLineOption.Help}))
					{
						scanConfigured = false;
					}
					else
					{
						//Default - Passive Scan and Product State
						SdProdScan.EnableProductScans(sdbDb, CategoryType.PassiveScan, prodshortnames);
						SdProdScan.EnableProductScans(sdbDb, CategoryType.ProductState, prodshortnames);
						alreadyScanned = true;
					}
				}

				//Step 3:  Build the Product List
				//Using the database, build a concrete List<Product> object 
				//of actual product objects to scan.
				foreach(SdProd prod in products)
				{
					// Without a real scan category, products whose status is not Present are
					// skipped even though they were kept in the selection.
					if(alreadyScanned || prod.Status == ProductStatus.Present)
					{	
						_ProductList.Add(new Product(prod));
					}
				}
			}
			
			//A final (unrelated) check to see if a custom file should be collected.
	        if(_IsWindows)
	        {
	            if(CustomFileItem.LoadCustomFileScript())
	            {
	                CustomFileItem.EnableCollector();
	            }
	        }
			
			return scanConfigured;
		}
		
		private void SetProductExtendedScanOptions(List<CategoryType> enabledScans, List<string> productShortNames)
		{
			IProductPlugin productPlugin;
			foreach(string productShortName in productShortNames)
			{
				// Each qualifying plugin receives the full name list, not just its own short name.
				if(App.Current.ProductPlugins.TryGetValue(productShortName, out productPlugin) && IsScanUiDisplayed(productPlugin, enabledScans))
				{
					ISilentScan silentScan = productPlugin.GetExtension<ISilentScan>();
					if (silentScan != null)
					{
						silentScan.SilentScan(productShortNames, enabledScans);
					}
				}
				
			}	
		}
		
		/// <summary>
		/// HealthCheck never counts as showing advanced scan options, even when the plugin lists
		/// it.
		/// </summary>
		static bool IsScanUiDisplayed(IProductPlugin plugin, ICollection<CategoryType> selectedCategories)
		{
			foreach (CategoryType category in plugin.CategoriesWithAdvancedScanOptions)
			{
				if (selectedCategories.Contains(category) && category != CategoryType.HealthCheck)
				{
					return true;
				}
			}
			return false;
		}
		
		private void RunScriptEngine()
		{
			// The flag is set before subscribing and starting, so a Done raised during Start is
			// not lost.
			_IsScriptRunning = true;
			ScriptEngine.Current.Done += this.ScriptEngineDone;
			ScriptEngine.Current.Start();
			// Blocks the caller until Done fires, polling once a second; on Windows DoEvents keeps
			// the message loop running, which the engine's completion may depend on.
			while(_IsScriptRunning)
			{
				System.Threading.Thread.Sleep(1000);
				if(_IsWindows) Application.DoEvents();
			}
		}
		
		void ScriptEngineDone() 
		{
			// Unsubscribing keeps a later engine run from calling back into this finished
			// instance.
			ScriptEngine.Current.Done -= this.ScriptEngineDone;
			_IsScriptRunning = false;
		}
		
		private void SendScanPing(CmdLineOption cmd)
		{
			// Options without a mapping leave None and send no ping.
			UiActivityType activityType = UiActivityType.None;
			switch(cmd)
			{
				case CmdLineOption.AutoDetect:
				case CmdLineOption.healthchk:
				case CmdLineOption.DiagnosticFile:
					activityType = UiActivityType.AutoDetect;
					break;
					
				case CmdLineOption.ReadEvtLogsManual:
					activityType = UiActivityType.ReadEvtLogsManual;
					break;
				
				case CmdLineOption.forsupport:
					activityType = UiActivityType.ForSupport;
					break;
					
				case CmdLineOption.logs:
					activityType = UiActivityType.ForSupportLogsOnly;
					break;
					
				case CmdLineOption.ScanProdsActive:
					activityType = UiActivityType.ScanProdsActive;
					break;
				
				case CmdLineOption.alldata:
					activityType = UiActivityType.ForSupportAllData;
					break;
				
				default:
					break;
			}
			
			if(activityType != UiActivityType.None)
			{
				SelsarexTelemetry.SendUiPing( activityType.ToString() );
			}
		}
		
		private List<ProductShortName> ConvertProductList()
		{
			List<ProductShortName> pList = new List<ProductShortName>();
			foreach(Product p in _ProductList)
			{
				pList.Add(new ProductShortName() {ShortName = p.ShortName, SessionId = Globals.UserSdb.Current.Sdb.Settings.SessionId});
			}
			return pList;
		}
		
		private enum ScanDataType
		{
	        HealthCheck=0,
	        ForSupport=1,
	        ForSupportAllData=2,
	        ForSupportLogsOnly=3
		}
		
		#region Private Member Variables
		bool _IsWindows = false;
		bool _IsScriptRunning = false;
		List<Product> _ProductList = new List<Product>();
		private Dictionary<CmdLineOption, CategoryType> cmdLineMap =
			new Dictionary<CmdLineOption, CategoryType>() {
				{ CmdLineOption.healthchk,        CategoryType.ShowProduct },
				{ CmdLineOption.ReadEvtLogsManual,  CategoryType.AvailableOnDemandLogs },
				{ CmdLineOption.DiagnosticFile,     CategoryType.NAVDiagFile },
				{ CmdLineOption.ScanProdsActive,    CategoryType.MalwareDetectionLogs },
				{ CmdLineOption.forsupport,         CategoryType.PassiveScan },
				{ CmdLineOption.logs, CategoryType.AllLogs },
				{ CmdLineOption.AutoDetect,         CategoryType.ShowProduct },
				{ CmdLineOption.alldata,  CategoryType.ProductState } };
	    /// <summary>
	    /// Order matters: the first present option in this list decides the ping type in the
	    /// constructor.
	    /// </summary>
	    private List<CmdLineOption> cmdLinePrecedence = new List<CmdLineOption>
	    {
            // Tier 1 precedence: Takes immediate precedence over lower scans, when on cmdline
            CmdLineOption.forsupport,
	        CmdLineOption.ScanProdsActive,
	        // Tier 2 precedence: After tier 1, but before remaining scans, when on the cmdline
            CmdLineOption.logs,
	        CmdLineOption.healthchk,
	        // Tier 3 precedence: Only if neither tier 1 nor 2 are on the cmdline.
	        CmdLineOption.AutoDetect,
	        CmdLineOption.DiagnosticFile,
	        CmdLineOption.ReadEvtLogsManual,
	        CmdLineOption.alldata
	    };
		#endregion
	}
}
