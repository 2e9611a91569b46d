using System;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;
using Alvovio.Help.Globals;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// Registry reads and debug-file naming shared by the Selsarex plug-ins.
    /// </summary>
    public static class CommonMethods
    {
        /// <summary>
        /// The value as a string, or null when it is missing or not a string.
        /// </summary>
        public static string ReadRegString(RegKey key, string valuename)
        {
            RegValue v;
            if (key.TryGetValue(valuename, out v) && v.Kind == RegValueKind.String)
                return v.StringValue;
            return null;
        }

        /// <summary>
        /// The directory the value names, or null when the value is missing or the directory does
        /// not exist.
        /// </summary>
        public static string ReadRegDir(RegKey key, string valuename)
        {
            string dir = ReadRegString(key, valuename);
            if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir))
                return dir;
            return null;
        }

        /// <summary>
        /// The support case number the user entered, or "0000" when there is none.
        /// </summary>
        public static string GetCaseNumber()
        {
            string caseNumber = "0000";
            try
            {
                using (Db db = UserSdb.Current.OpenDb())
                    caseNumber = SdVar.Get<string>(db, "CaseNumber", SdVarTbl.VarType.File, caseNumber);
            }
            catch (Exception) { }
            return caseNumber;
        }

        /// <summary>
        /// Short name and version of the detected Selsarex product, e.g. "NIS_22.16.2.22".
        /// </summary>
        public static string GetProductNameAndVersion()
        {
            var settings = NIS.CurrentProductSettings;
            return settings == null ? "Selsarex" : settings.Prod_ShortName + "_" + settings.Version;
        }
    }
}
