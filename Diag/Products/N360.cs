/* N360.cs
 * 
 * Managed module for collecting Selsarex 360 diagnostics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Tables.NAtpNet;
using Alvovio.Help;
using Alvovio.Help.Factory;
using Alvovio.Diag.Framework.Win.MsiApi;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Data;
using Alvovio.Diag.Tables.SymLastDefAck_ProductSettingInfo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Alvovio.Diag.Framework.Win.NamedPipe;
using System.Security.Principal;
using Alvovio.Diag.Ui;
using SDFW = Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Js;
using System.Windows.Forms;
using Alvovio.Diag.Tables.BFE.Win;
using Alvovio.Diag.Tables.VulnativeSW;
using Alvovio.Diag.Tables.NFSW2000x;
using Alvovio.Diag.Tables.PcTuneUp;
using StreamWriter = System.IO.StreamWriter;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// Supplies the product plugin for the N360 and NSBU variants. OnInit resolves the product
    /// settings once and takes the product names from them, and when a window exists it adds tool
    /// menus and the NAT add-in. CollectProduct writes a summary document and help links into the
    /// diagnostic database. The static CurrentProductSettings is filled in OnInit and read later by
    /// CollectProduct and RecognizedVersions, so OnInit must run first for product-specific output.
    /// LookupFix maps autofix ids to handlers. PupData carries one PupTbl record, built from a
    /// database row, a registry key with uninstall-style values or a PupItem, and saves or reads
    /// those rows.
    /// </summary>
    public class N360 : SelsarexProductWrite, Alvovio.Help.IAutofixProductPlugin
    {
        /// <summary>
        /// Defaults used until OnInit copies the long and short names from the detected product
        /// settings; Name and ShortName read these fields.
        /// </summary>
        internal string ProductName = "NSBU_LT";
        internal string ProductShortName = "NSBU";
        public N360() { }
        /// <summary>
        /// Set by CollectProduct to the serial-number key of the installed variant, "N360.SN" or
        /// "NSBU.SN", and empty until an installed product is collected; being static, it is shared
        /// by every instance.
        /// </summary>
        public static string serialnumbervar = string.Empty;
        /// <summary>
        /// Static and filled once by OnInit, so later instances reuse the first settings found;
        /// while it is null, CollectProduct skips collection and RecognizedVersions uses the fixed
        /// app names.
        /// </summary>
        public static SelsarexProductSettings CurrentProductSettings;

        /// <summary>
        /// NAT add-in set by LoadPCTuneUp; stays null when no window existed at init or when
        /// creating it from the file threw.
        /// </summary>
        Alvovio.Help.INatPlugin nat;

        public override string Name
        {
            get { return ProductName; }
            // Assignments are ignored; the name changes only through ProductName, which OnInit
            // sets.
            set { }
        }

        public override string ShortName
        {
            get { return ProductShortName; }
            set { }
        }

        public override List<string> ProductFileXml
        {
            // Returns a new list on each read, holding the one product XML file name.
            get { return new List<string> { @"N360.xml" }; }
        }


		public override DebugModel CurrentDebugSettings
		{
			get
			{
                // Builds and fills a fresh model on every read, so each access reflects the
                // current system state rather than a cached copy.
                N360DebugModel model = new N360DebugModel();
                model.ReadFromSystem();
                return model;
			}
		}


        #region Load Plugin

        /// <summary>
        /// Detection runs on the settings before the names are copied from them, so Name and
        /// ShortName report the detected product once this returns.
        /// </summary>
        public override void OnInit()
        {
            //Find the actual product
            if (CurrentProductSettings == null)
            {
                // Only the first call fetches settings; a second N360 instance skips this and uses
                // the static value already set.
                CurrentProductSettings = ProductSettingsFactory.GetCurrentN360ProductBuildSetting();
            }
            DetectProduct(CurrentProductSettings);
            ProductName = CurrentProductSettings.Prod_LongName;
            ProductShortName = CurrentProductSettings.Prod_ShortName;

            // Menus are added only when a window (AppUi) exists, so quiet runs never try to load
            // the agent tools.
            if (AppUi.Current != null)
            {
                ToolsMenu toolsMenu = new ToolsMenu();
                AppUi.Current.ToolsMenuItems.Add(toolsMenu);
                AgentToolsMenu agentToolsMenu = new AgentToolsMenu();
                // The agent tools menu is passed to the NAT add-in, which adds its own items to
                // it.
                LoadPCTuneUp(agentToolsMenu);
            }
        }

        private void LoadPCTuneUp(ICustomMenuItems menuItems)
        {
            // The NAT add-in is built into the program assembly; if it fails to load, nat stays
            // null and LoadNat does nothing.
            string natFile = typeof(N360).Assembly.Location;
            if (File.Exists(natFile))
            {
                try
                {
                    // The add-in type is created by name from the file, then initialised and given
                    // the menu; any exception from these steps is swallowed, so init continues
                    // without the tools.
                    nat = ObjectFactory.CreateFromFile<INatPlugin>(natFile, "Alvovio.Diag.QuavoTiaTools.NAT");
                    nat.Init(new ObjectName(this));
                    nat.AgentToolsMenuAdd(menuItems);
                }
                catch (Exception)
                {
                }
            }
        }


        #endregion


        #region Load
        public override void Load(ObjectName source)
        {
            // The base load runs before the add-in load, and Reload keeps the same order.
            base.Load(source);
            LoadNat(source);
        }
        public override void Reload(ObjectName source)
        {
            base.Reload(source);
            LoadNat(source);
        }
        private void LoadNat(ObjectName source)
        {
            if (nat != null)
            {
                nat.Load(source);
            }
        }
        #endregion

        #region Collect
        /// <summary>
        /// Collects details for the settings found in OnInit and, when the product is installed,
        /// writes one summary flow document chosen by the installed app name; help links are
        /// written afterwards whatever happened.
        /// </summary>
        public override void CollectProduct()
		{
			try
			{
                //Collecting the installed prosuct
                if (CurrentProductSettings != null)
                {
                    CollectProductInfo(CurrentProductSettings);
                    if (IsInstalled == true)
                    {
                        // Matching the N360 app name picks the N360 summary and serial key; any
                        // other installed app name takes the NSBU branch.
                        if (CurrentProductSettings.Prod_InstalledAppName == N360ProductSettings.N360_InstalledAppName)
                        {
                            serialnumbervar = "N360.SN";
                            // The summary text is a XAML script embedded as a resource in this
                            // assembly, and the document is tagged with the product short name.
                            new FlowDoc("N360Summary",
                            SdResource.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Alvovio.Diag.Products.Scripts.INFO_N360.xaml"),
                            new ObjectName(), SdProd.ProductShortName.N360.ToString())
                            .Write(Db);
                        }
                        else
                        {
                            serialnumbervar = "NSBU.SN";
                            new FlowDoc("NSBUSummary",
                            SdResource.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Alvovio.Diag.Products.Scripts.INFO_NSBU.xaml"),
                            new ObjectName(), SdProd.ProductShortName.NSBU.ToString())
                            .Write(Db);
                        }
                    }
                }
            }
			catch (Exception exception)
			{
				// Message, source and stack trace are joined with newlines into one error entry;
				// the exception is not rethrown, so the help links below are still written.
				string msg = exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace;
				DebugLog.Current.Write(DebugLog.EntryType.Error, msg);
			}
			
			// Both links are written even when settings are null or the product is not installed,
			// passing the current Brand as an integer.
			new SymHelpLink(SymHelpLink.Key.LiveTopicTOC, "N360_LT", "N360.0", (int) Brand).Write(Db);
			new SymHelpLink(SymHelpLink.Key.LiveTopicBase, "N360_LT", "N360.0", (int) Brand).Write(Db);
        }


        #endregion

        #region Manage Version File
        protected override ICollection<SdProdVersion> RecognizedVersions
        {
            get
            {
                Dictionary<string, string> productVersions;
                try
                {
                    // A failure of any exception type while reading the versions file falls back
                    // to the fixed table below.
                    productVersions = LoadProductVersions("N360_Versions.txt");
                }
                catch
                {
                    productVersions = new Dictionary<string, string> {
                        { "NSBU", "22.16.2.22" },
                        { "N360", "22.16.2.22" },
                    };
                }
                var result = new List<SdProdVersion>();
                foreach (var kv in productVersions)
                {
                    string longName = null;
                    // The long name comes from the detected settings when their short name equals
                    // the key, otherwise from the fixed app name for NSBU or N360; other keys get
                    // a null long name. Example: key "N360" with detected short name "NSBU" takes
                    // the N360 app-name constant.
                    if (CurrentProductSettings != null && CurrentProductSettings.Prod_ShortName.Equals(kv.Key))
                    {
                        longName = CurrentProductSettings.Prod_LongName;
                    }
                    else if ("NSBU".Equals(kv.Key))
                    {
                        longName = NSBUProductSettings.NSBU_InstalledAppName;
                    }
                    else if ("N360".Equals(kv.Key))
                    {
                        longName = N360ProductSettings.N360_InstalledAppName;
                    }
                    // Each entry is created with status Unsupported regardless of its version.
                    result.Add(new SdProdVersion(kv.Key, kv.Value, longName, SdProdVersionTbl.VersionStatus.Unsupported));
                }
                return result;
            }
        }

        #endregion

        #region IAutofixProductPlugin Members

        /// <summary>
        /// Returns null for ids it does not know; id must not be null, because Contains is called
        /// on it first.
        /// </summary>
        public IAutofixHandler LookupFix(string id)
        {
            // This case-insensitive substring test runs before the switch, so any id containing
            // bfe in any case, e.g. "RHC_BFE_Check", gets the BFE handler; the switch below
            // compares exactly and case-sensitively.
            if (id.Contains("bfe", StringComparison.CurrentCultureIgnoreCase))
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

        #endregion
    }

    /// <summary>
    /// Holds one PupTbl record. Found is true for entries read from the registry and false for
    /// entries built from a PupItem, and rows read back keep their stored value.
    /// </summary>
    class PupData
    {

        public string m_sUUID { get; private set; }
        public string m_sProductName { get; private set; }
        public string m_sDisplayVersion { get; private set; }
        public string m_sKbLink { get; private set; }
        public string m_sInstallDate { get; private set; }
        public string m_sInstallLocation { get; private set; }
        public string m_sInstallSource { get; private set; }
        public string m_sPublisher { get; private set; }
        public string m_sUninstall { get; private set; }
        public bool m_sFound { get; private set; }

        /// <summary>
        /// Order matters: the row constructor reads results by index, so index 0 is UUID and index
        /// 9 is Found.
        /// </summary>
        private static Field[] columns = {
                                           PupTbl.UUID_LTH,
                                           PupTbl.ProductName_LTH,
                                           PupTbl.DisplayVersion_LTH,
                                           PupTbl.Kblink_LTH,
                                           PupTbl.InstallDate_LTH,
                                           PupTbl.InstallLocation_LTH,
                                           PupTbl.InstallSource_LTH,
                                           PupTbl.Publisher_LTH,
                                           PupTbl.UninstallString_LTH,
                                           PupTbl.Found_LTH
                                       };

        /// <summary>
        /// Expects a row selected with the columns array; column 9 must hold a bool or the cast
        /// throws.
        /// </summary>
        private PupData(System.Data.DataRow row)
        {
            m_sUUID = row[0].ToString();
            m_sProductName = row[1].ToString();
            m_sDisplayVersion = row[2].ToString();
            m_sKbLink = row[3].ToString();
            m_sInstallDate = row[4].ToString();
            m_sInstallLocation = row[5].ToString();
            m_sInstallSource = row[6].ToString();
            m_sPublisher = row[7].ToString();
            m_sUninstall = row[8].ToString();
            m_sFound = (Boolean)row[9];
        }

        public PupData(string sUuid, string sKblink, RegKey key)
        {    
            m_sUUID = sUuid;
            m_sKbLink = sKblink;

            // Missing registry values become empty strings rather than null.
            m_sProductName = key.GetStringValue("DisplayName", "");
            m_sDisplayVersion = key.GetStringValue("DisplayVersion", "");
            m_sInstallDate = key.GetStringValue("InstallDate", "");
            m_sInstallLocation = key.GetStringValue("InstallLocation", "");
            m_sInstallSource = key.GetStringValue("InstallSource", "");
            m_sPublisher = key.GetStringValue("Publisher", "");
            m_sUninstall = key.GetStringValue("UninstallString", "");
            m_sFound = true;
        }

        /// <summary>
        /// Version, install date, location, source and uninstall fields stay null here, and Found
        /// is false.
        /// </summary>
        public PupData(PupItem pi)
        {
            m_sUUID = pi.uuid;
            m_sProductName = pi.name;
            m_sKbLink = pi.kbLink;
            m_sPublisher = pi.publisher;
            m_sFound = false;
        }

        /// <summary>
        /// Inserts a new row with every column; an insert failure throws, so reaching the return
        /// means success and the value is always true.
        /// </summary>
        public bool Save(Db db)
        {
            using (Sql<PupTbl> sql = new Sql<PupTbl>(db))
            {
                // The KB link field is read back by RetrievePupFromDb and the list readers, so it
                // is added to the insert with the other columns.
                sql.AddField(PupTbl.UUID_LTH, this.m_sUUID);
                sql.AddField(PupTbl.ProductName_LTH, this.m_sProductName);
                sql.AddField(PupTbl.DisplayVersion_LTH, this.m_sDisplayVersion);
                sql.AddField(PupTbl.Kblink_LTH, this.m_sKbLink);
                sql.AddField(PupTbl.InstallDate_LTH, this.m_sInstallDate);
                sql.AddField(PupTbl.InstallLocation_LTH, this.m_sInstallLocation);
                sql.AddField(PupTbl.InstallSource_LTH, this.m_sInstallSource);
                sql.AddField(PupTbl.Publisher_LTH, this.m_sPublisher);
                sql.AddField(PupTbl.UninstallString_LTH, this.m_sUninstall);
                sql.AddField(PupTbl.Found_LTH, this.m_sFound);
                sql.Insert(DbException.Throw.Yes);
            }
            return true;
        }

        public static PupData RetrievePupFromDb(Db db, string sUuid)
        {
            using (Sql<PupTbl> sql = new Sql<PupTbl>(db))
            {
                // Selects by exact UUID and returns only the first matching row, or null when none
                // match.
                sql.Where = sql.Where.And<string>(PupTbl.UUID_LTH, SqlWhere.Operator.Equal, sUuid);
                sql.AddFields(columns);
                System.Data.DataTable table = sql.ExecuteRows();
                if (table.Rows.Count > 0)
                {
                    return new PupData(table.Rows[0]);
                }
            }
            return null;
        }

        public static int RetrievePupEntrycount(Db db)
        {
            using (Sql<PupTbl> sql = new Sql<PupTbl>(db))
            {
                sql.AddField(PupTbl.UUID_LTH);
                // Counts by loading every row's UUID, with no filter.
                return sql.ExecuteRows().Rows.Count;
            }
        }

        public static List<PupData> RetrieveAllPupsFoundFromDb(Db db)
        {
            using (Sql<PupTbl> sql = new Sql<PupTbl>(db))
            {
                sql.Where = sql.Where.And<bool>(PupTbl.Found_LTH, SqlWhere.Operator.Equal, true);
                sql.AddFields(columns);
                System.Data.DataTable table = sql.ExecuteRows();
                // An empty result gives null rather than an empty list, so callers must check for
                // null.
                if (table.Rows.Count == 0)
                {
                    return null;
                }
                List<PupData> lp = new List<PupData>();
                foreach (System.Data.DataRow row in table.Rows)
                {
                    lp.Add(new PupData(row));
                }
                return lp;
            }
        }

        /// <summary>
        /// Same as RetrieveAllPupsFoundFromDb without the Found filter: all rows, or null when the
        /// table is empty.
        /// </summary>
        public static List<PupData> RetrieveAllPupsFromDb(Db db)
        {
            using (Sql<PupTbl> sql = new Sql<PupTbl>(db))
            {
                sql.AddFields(columns);
                System.Data.DataTable table = sql.ExecuteRows();
                if (table.Rows.Count == 0)
                {
                    return null;
                }
                List<PupData> lp = new List<PupData>();
                foreach (System.Data.DataRow row in table.Rows)
                {
                    lp.Add(new PupData(row));
                }
                return lp;
            }
        }
    }
}
