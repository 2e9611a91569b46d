/*
 * Connects the NAV product to diagnostics. OnInit loads the shared build settings once, detects
 * the product and takes its display names from those settings. CollectProduct gathers product
 * information, adds a summary document when the installed app name matches, and always writes help
 * links. LookupFix maps autofix ids to new handler instances.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{
    public class NAV : SelsarexProductWrite, IAutofixProductPlugin
    {
        internal string ProductName = "NAV_LT";
        internal string ProductShortName = "NAV";
	    public static string serialnumbervar = string.Empty;
        /// <summary>
        /// Static, so the first OnInit loads it once and every NAV instance shares it.
        /// CollectProduct skips product collection while it is null.
        /// </summary>
        public static SelsarexProductSettings CurrentProductSettings;

        /// <summary>
        /// The setter ignores its value; the name changes only through OnInit.
        /// </summary>
        public override string Name { get { return ProductName; } set { } }
        public override string ShortName { get { return ProductShortName; } set { } }
        public override List<string> ProductFileXml { get { return new List<string> { "NAV.xml" }; } }
        public override Alvovio.Help.DebugModel CurrentDebugSettings
        {
            get { var model = new NAVDebugModel(); model.ReadFromSystem(); return model; }
        }

        public override void OnInit()
        {
            if (CurrentProductSettings == null)
            {
                CurrentProductSettings = ProductSettingsFactory.GetCurrentNAVProductBuildSetting();
            }

            DetectProduct(CurrentProductSettings);

            // Overwrites the default names, so Name and ShortName reflect the detected build only
            // after OnInit has run.
            ProductName = CurrentProductSettings.Prod_LongName;
            ProductShortName = CurrentProductSettings.Prod_ShortName;
        }
        public override void CollectProduct()
        {
            try
            {
                if (CurrentProductSettings != null)
                {
                    CollectProductInfo(CurrentProductSettings);
                    if (IsInstalled == true && CurrentProductSettings.Prod_InstalledAppName == NAVProductSettings.NAV_InstalledAppName)
                    {
                        serialnumbervar = "NAV.SN";
                        // NAVSummary is used to get the details on subscription and serial number
                        new FlowDoc("NAVSummary", SdResource.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Alvovio.Diag.Products.Scripts.INFO_NAV.xaml"), new ObjectName(), SdProd.ProductShortName.NAV.ToString()).Write(Db);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures during collection are logged with their source and stack trace, and
                // they do not stop the help links below from being written.
                string message = ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace;
                DebugLog.Current.Write(DebugLog.EntryType.Error, message);
            }

            // generate help links
            new SymHelpLink(SymHelpLink.Key.Problem, "NAV_LT", "NAV.0", (int)Brand).Write(Db);
            new SymHelpLink(SymHelpLink.Key.Solution, "NAV_LT", "NAV.0", (int)Brand).Write(Db);
        }

        public Alvovio.Help.IAutofixHandler LookupFix(string id)
        {
            // Checked before the switch: any id containing bfe in any letter case, for example
            // rhc_BFE_check, returns the Bfe autofix. An id that matches no case returns null, and
            // a null id throws from Contains.
            if (id.Contains("bfe",System.StringComparison.CurrentCultureIgnoreCase))
            {
                return new RHC_Bfe.Autofix();
            }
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
