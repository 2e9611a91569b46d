/*
 * Defines the NST product plugin. It follows the same path as the NIS plugin but has a single
 * variant and no autofix lookup or version list. OnInit resolves the static settings through
 * ProductSettingsFactory if they are still null, runs DetectProduct, and copies the detected long
 * and short names into Name and ShortName. CollectProduct reads the same static settings, collects
 * registry and path data, and writes the NST summary document only when the product is installed.
 * The two help links are written on every collection, even when the settings are missing or
 * collection fails.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{
    // Define the NST Product..
    public class NST : SelsarexProductWrite
    {
        /// <summary>
        /// Static, so every NST instance shares it; while it is null, CollectProduct writes only
        /// the help links.
        /// </summary>
        public static SelsarexProductSettings CurrentProductSettings;

        internal string ProductName = "NST_LT";
        internal string ProductShortName = "NST";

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
                return new List<string> { "NST.xml" };
            }
        }

        /// <summary>
        /// Each read builds a new NSTDebugModel from the current system state rather than returning
        /// a cached one.
        /// </summary>
        public override DebugModel CurrentDebugSettings
        {
            get
            {
                NSTDebugModel nst = new NSTDebugModel();
                nst.ReadFromSystem();
                return nst;
            }
        }

        // Optional in-process initialization
        public override void OnInit()
        {
            if(null == CurrentProductSettings)
                CurrentProductSettings = ProductSettingsFactory.GetCurrentNSTProductBuildSetting();
            DetectProduct(CurrentProductSettings);

            // Copied after DetectProduct because detection can replace the long name with the
            // bundle display name from the uninstall key.
            ProductName = CurrentProductSettings.Prod_LongName;
            ProductShortName = CurrentProductSettings.Prod_ShortName;
        }

        // Main collector. Runs out-of-process.
        public override void CollectProduct()
        {
            try
            {
                if (null != CurrentProductSettings)
                {
                    CollectProductInfo(CurrentProductSettings);
                    // IsInstalled is checked after CollectProductInfo, so the silo id variable and
                    // path tokens can be written even when no summary follows.
                    if (IsInstalled)
                    {
                        new FlowDoc("NSTSummary", SdResource.GetString(Assembly.GetExecutingAssembly(), "Alvovio.Diag.Products.Scripts.INFO_NST.xaml"),
                             new ObjectName(), SdProd.ProductShortName.NST.ToString()).Write(Db);

                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed so the help links below are still written when collection
                // fails.
                string exceptionDetails = ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace;
                DebugLog.Current.Write(DebugLog.EntryType.Error, exceptionDetails);
            }

            new SymHelpLink(SymHelpLink.Key.Diag, "NST_LT", "NST.0", (int)Brand).Write(Db);
            new SymHelpLink(SymHelpLink.Key.Help, "NST_LT", "NST.0", (int)Brand).Write(Db);            
        }
    }
}
