/*
 * Product plug-in for SEPC. On init it loads the shared SEPC settings once, detects the product
 * and copies its names. On collection it gathers product info, writes a summary document and help
 * links into the report database. It also maps autofix ids to handler objects. The settings live
 * in a static field, so the names and versions reflect the detected product only after OnInit has
 * run; before that, the built-in values "SEPC_LT" and "SCS" are reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;

using Alvovio.Help;


namespace Alvovio.Diag.Products
{
    public class SEPC : SelsarexProductWrite, IAutofixProductPlugin
    {
        /// <summary>
        /// Every SEPC instance shares this static field. OnInit fills it once, and CollectProduct
        /// and RecognizedVersions read it.
        /// </summary>
        public static SelsarexProductSettings CurrentProductSettings;

        public SEPC()
            : base()
        { }

        /// <summary>
        /// The empty setter throws assignments away. The reported name changes only when OnInit
        /// writes ProductName.
        /// </summary>
        public override string Name
        {
            get { return ProductName; }
            set { }
        }
        internal string ProductName = "SEPC_LT";

        public override string ShortName
        {
            get { return ProductShortName; }
            set { }
        }
        internal string ProductShortName = "SCS";

        public override List<String> ProductFileXml
        {
            get { return new List<String> { "SEPC.xml" }; }
        }

        /// <summary>
        /// Its product list holds the proactive review (SEPC.xml's ProactiveServices scan), so the
        /// data-collection wizard asks for the proactive report type when it is checked.
        /// </summary>
        public override ProductDataCollectionType DataCollectionDefault
        {
            get { return ProductDataCollectionType.Proactive; }
        }

        public override DebugModel CurrentDebugSettings
        {
            get 
            {
                // Each get builds a new model and reads it from the system. Nothing is cached, so
                // two reads can differ.
                SEPCDebugModel lModel = new SEPCDebugModel();
                lModel.ReadFromSystem();
                return lModel; 
            }
        }

        public override void OnInit()
        {
            // Only the first call asks the factory; later calls and other instances reuse the
            // stored settings.
            if (CurrentProductSettings == null)
            {
                CurrentProductSettings = Alvovio.Diag.Products.ProductSettingsFactory.GetCurrentSEPCProductBuildSetting();
            }
            this.DetectProduct(CurrentProductSettings);
            // The names copied here replace the defaults. An unmodified SEPCProductSettings gives
            // "SEPC_LT" and "SCS", the same values the fields already held.
            this.ProductName = CurrentProductSettings.Prod_LongName;
            this.ProductShortName = CurrentProductSettings.Prod_ShortName;
        }

        public override void CollectProduct()
        {
            try
            {
                // With no settings, nothing is collected here, but the help links below are still
                // written.
                if (CurrentProductSettings != null)
                {
                    this.CollectProductInfo(CurrentProductSettings);


                    // IsInstalled is read only after CollectProductInfo has run.
                    if ((this.IsInstalled))
                    {
                        // This field is static, so once any instance finds the product installed,
                        // every later reader sees "SCS.SN".
                        serialnumbervar = "SCS.SN";
                        Tables.FlowDoc lSummary = new Tables.FlowDoc("SEPCSummary", Framework.SdResource.GetString(Assembly.GetExecutingAssembly(), "Alvovio.Diag.Products.Scripts.INFO_SEPC.xaml"), new ObjectName(), Tables.SdProd.ProductShortName.SCS.ToString());
                        lSummary.Write(this.Db);
                    }
                }

            }
            catch (Exception xcpt)
            {
                // The error is logged with its message, source and stack trace and then not
                // rethrown, so the method goes on to write the help links.
                string strCatchMessage = xcpt.Message + "\n" + xcpt.Source + "\n" + xcpt.StackTrace;
                DebugLog.Current.Write(DebugLog.EntryType.Error, strCatchMessage);
            }

            // These two lines sit outside the try, so both links are written even when collection
            // failed or found nothing.
            new Tables.SymHelpLink(Tables.SymHelpLink.Key.TAU, "SEPC_LT", "SEPC.0", (int)this.Brand).Write(Db);
            new Tables.SymHelpLink(Tables.SymHelpLink.Key.TAU_Help, "SEPC_LT", "SEPC.0", (int)this.Brand).Write(Db);
        }

        public static String serialnumbervar = String.Empty;

        protected override ICollection<SdProdVersion> RecognizedVersions
        {
            get
            {
                // Holds a single recognized entry. Keys are product short names and values are
                // version strings.
                Dictionary<String, String> versions = new Dictionary<string, string>()
				{
					{"SCS","22.16.2.22"}
				};

                // A new list is built on every get.
                List<SdProdVersion> lVersions = new List<SdProdVersion>();
                foreach (KeyValuePair<string, string> prods in versions)
                {
                    string prod = null;
                    // The display name is chosen in order. If the settings' short name matches the
                    // key, its Prod_LongName is used ("SEPC_LT" unless it was changed). Otherwise
                    // the key "SCS" falls back to the static installed-app name "Internet
                    // Security". Any other key gets null.
                    if ((SEPC.CurrentProductSettings != null) && (SEPC.CurrentProductSettings.Prod_ShortName.Equals(prods.Key)))
                    {
                        prod = CurrentProductSettings.Prod_LongName;
                    }
                    else if ("SCS".Equals(prods.Key))
                    {
                        prod = Products.SEPCProductSettings.SEPC_InstalledAppName;
                    }

                    lVersions.Add(new SdProdVersion(prods.Key, prods.Value, prod));
                }

                return lVersions;
            }
        }
	
		/// <remarks>
		/// Returns an autofix, if one exists.
		/// </remarks>
		
		public IAutofixHandler LookupFix(String id)
		{
          // This test runs before the switch and ignores case, so any id containing "bfe", such as
          // "X_BFE", gets the Bfe autofix.
          if (id.Contains("bfe",StringComparison.CurrentCultureIgnoreCase))
          {
              return new RHC_Bfe.Autofix();
          }
            // Ids are matched exactly and case-sensitively. An unknown id returns null, meaning
            // there is no autofix.
            switch (id)
            {
                case "RHC_SystemDateTime":
                    return new RHC_SystemDateTime.Autofix(true);
                case "RHC_NISProfileList":
                    return new RHC_NISProfileList.Autofix();
                case "RHC_UpdateFailure":
                    return new RHC_UpdateFailure.Autofix();
                case "RHC_CorruptedLicense":
                    return new RHC_CorruptedLicense.Autofix();
                case "RHC_Bfe_Service":
                    return new RHC_Bfe.Autofix();
                default:
                    return null;
            }
        }
    }
}
