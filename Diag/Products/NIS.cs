/*
 * Defines the product plugin that tells which of two related installs, NS or NIS, is present,
 * writes that product's diagnostic data into the database, lists its recognized versions, and
 * returns autofix handlers by id. OnInit fills the static CurrentProductSettings through
 * ProductSettingsFactory if it is still null, runs DetectProduct, and copies the detected names
 * into Name and ShortName. CollectProduct then reads that same static state to decide which
 * summary document to write. CurrentProductSettings and serialnumbervar are static, so every NIS
 * instance in the process shares them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Factory;

namespace Alvovio.Diag.Products
{
    // Define the NIS Product..
    public class NIS : SelsarexProductWrite, IAutofixProductPlugin
    {
        /// <summary>
        /// Set by OnInit and read by CollectProduct and RecognizedVersions; while it is null, both
        /// skip their settings-based branches.
        /// </summary>
        public static SelsarexProductSettings CurrentProductSettings;
        /// <summary>
        /// Set by CollectProduct to "NIS.SN" or "NS.SN" to match the detected variant; it stays
        /// empty until a collection finds the product installed.
        /// </summary>
        public static string serialnumbervar = string.Empty;

        /// <summary>
        /// Defaults that apply until OnInit replaces them with the detected long and short names.
        /// </summary>
        internal string ProductName = "NS_LT";
        internal string ProductShortName = "NS";

        /// <summary>
        /// The setter discards assigned values, so the name changes only when OnInit rewrites
        /// ProductName; ShortName below behaves the same way.
        /// </summary>
        public override string Name 
        { 
            get 
            { 
                return ProductName; 
            } 

            set 
            { 
            } 
        }

        public override string ShortName
        { 
            get 
            { 
                return ProductShortName; 
            } 

            set 
            { 
            } 
        }

        public override List<string> ProductFileXml
            {
                get
                {
                    return new List<string> { "NIS.xml" };
                }
            }

        /// <summary>
        /// Each read builds a new NISDebugModel and loads it from the system, so callers get a
        /// fresh snapshot rather than a cached object.
        /// </summary>
        public override DebugModel CurrentDebugSettings
        {
            get
            {
                NISDebugModel nis = new NISDebugModel();
                nis.ReadFromSystem();
                return nis;
            }
        }
        // Optional in-process initialization
        public override void OnInit()
        {
            // Settings that are already present, from an earlier OnInit or assigned from outside,
            // are kept; the factory also caches, so a repeated call returns the same object.
            if(null == CurrentProductSettings)
                    CurrentProductSettings = ProductSettingsFactory.GetCurrentNISProductBuildSetting();
                // DetectProduct has to run before the names are copied because it can replace
                // Prod_LongName with the bundle display name read from the uninstall key.
                DetectProduct(CurrentProductSettings);

                ProductName = CurrentProductSettings.Prod_LongName;
                ProductShortName = CurrentProductSettings.Prod_ShortName;
        }

        // Main collector. Runs out-of-process.
        public override void CollectProduct()
        {
            try
            {
                // If OnInit has not run, nothing product-specific is collected, but the help links
                // at the end are still written.
                if (null != CurrentProductSettings)
                {
                    CollectProductInfo(CurrentProductSettings);
                    //Obtain serial number
                    if (IsInstalled)
                    {
                        // Only settings whose installed-app name equals
                        // NISProductSettings.NIS_InstalledAppName get the NIS summary; every other
                        // settings object, including the not-installed NS default that the factory
                        // returns, goes to the NS branch.
                        if (CurrentProductSettings.Prod_InstalledAppName == NISProductSettings.NIS_InstalledAppName)
                        {
                            serialnumbervar = "NIS.SN";
                            // The summary layout is an embedded resource of this assembly; the
                            // FlowDoc is tagged with the product short name and written to Db.
                            new FlowDoc("NISSummary", SdResource.GetString(System.Reflection.Assembly.GetExecutingAssembly(),
                                   "Alvovio.Diag.Products.Scripts.INFO_NIS.xaml"), new ObjectName(), SdProd.ProductShortName.NIS.ToString()).Write(Db);

                        }
                        else
                        {
                            serialnumbervar = "NS.SN";
                            new FlowDoc("NSSummary", SdResource.GetString(System.Reflection.Assembly.GetExecutingAssembly(),
                                   "Alvovio.Diag.Products.Scripts.INFO_NS.xaml"), new ObjectName(), SdProd.ProductShortName.NS.ToString()).Write(Db);
                        }
                    }
                }
            }
            catch (Exception ee1)
            {
                // The error is logged with its message, source and stack trace and then swallowed,
                // so the help links below are still written.
                string exceptionDetails = ee1.Message + "\n" + ee1.Source + "\n" + ee1.StackTrace;
                DebugLog.Current.Write(DebugLog.EntryType.Error, exceptionDetails);
            }

            // Both links are written on every call, whether or not the product was found, was
            // installed, or failed to collect.
            new SymHelpLink(SymHelpLink.Key.Diag, "NIS_LT", "NIS.0", (int)Brand).Write(Db);
            new SymHelpLink(SymHelpLink.Key.Help, "NIS_LT", "NIS.0", (int)Brand).Write(Db);            
        }

        protected override ICollection<SdProdVersion> RecognizedVersions 
        {
            get 
            {
                Dictionary<string,string> prodVersions;

                try                
                {
                    // LoadProductVersions catches download failures itself and returns what it has
                    // read, so an unreachable server gives an empty or partial list rather than
                    // these defaults; the defaults apply only when the call itself throws.
                    prodVersions = LoadProductVersions("NS_Versions.txt");
                }
                catch
                {
                    prodVersions = new Dictionary<string, string>();
                    prodVersions.Add("NS", "22.16.2.22");
                    prodVersions.Add("NIS", "22.16.2.22");
                }

                // Each pair becomes one SdProdVersion marked Release. Its display name comes from
                // the current settings when their short name equals the key; otherwise it comes
                // from the static NS or NIS installed-app name, and it stays null for any other
                // key. For example, if the settings short name is "NIS", the "NIS" entry gets the
                // detected long name and the "NS" entry gets
                // NSProductSettings.NS_InstalledAppName.
                List<SdProdVersion> listProdVersions = new List<SdProdVersion>();
                foreach (KeyValuePair<string, string> pair in prodVersions)
                {
                    string s = null;
                    if (CurrentProductSettings != null && CurrentProductSettings.Prod_ShortName.Equals(pair.Key))
                    {
                        s = CurrentProductSettings.Prod_LongName;
                    }
                    else
                    {
                        if ("NS".Equals(pair.Key))
                        {
                            s = NSProductSettings.NS_InstalledAppName;
                        }
                        else if ("NIS".Equals(pair.Key))
                        {
                            s = NISProductSettings.NIS_InstalledAppName;
                        }
                    }
                    listProdVersions.Add(new SdProdVersion(pair.Key, pair.Value, s, SdProdVersionTbl.VersionStatus.Release));
                }
                return listProdVersions;
            }
        }

        /// <summary>
        /// Returns a new handler for each call. Any id that contains "bfe", in any letter case, is
        /// matched before the exact-match switch, and an unknown id returns null.
        /// </summary>
        public IAutofixHandler LookupFix(string id)
        {
            if (id.Contains("bfe", StringComparison.CurrentCultureIgnoreCase))
                return new RHC_Bfe.Autofix();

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
            }
            return null;
        }
        //PC tune up use case
        private void LoadPCTuneUp()
        {
            // The add-in is built into the program assembly; load or Init errors are ignored.
            string nataddinassemblypath1 = typeof(NIS).Assembly.Location;
            // The load is attempted only when the assembly has a file on disk; an assembly with an
            // empty Location fails File.Exists and is skipped.
            if (File.Exists(nataddinassemblypath1))
                try
                {
                    // CreateFromFile is given the full type name; the created object is not
                    // stored, so Init is the only call made on it.
                    ObjectFactory.CreateFromFile<IPlugin>(nataddinassemblypath1, "Alvovio.Diag.QuavoTiaTools.NAT")
                        .Init(new ObjectName(this));
                }
                catch (Exception)
                {

                }
        }
    }
}
