using System;
using System.Text;
using System.Windows.Markup;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using DC = Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Retrieves the value of a given property from a configuration info file and then collects matching text files.
    /// </summary>
    [ContentProperty("ConfigFile")]
    public class ScTextFileByConfig : ScTextFile
    {
        /// <summary>
        /// Collect the configuration info file first, then the text file that matches the path 
        /// containing the property.
        /// </summary>
        /// <param name="collector"></param>
        /// <param name="scriptCmd"></param>
        /// <param name="outRelativePathMap"></param>
        public override void CollectItem(
            DC.IFileInfoCollector collector,
            Collector scriptCmd,
            System.Collections.Generic.Dictionary<long, PathMap> outRelativePathMap = null)
        {
            // Without a config file the path cannot be resolved, so the item is only logged and
            // skipped.
            if (IsConfigFileNull()) return;

            try
            {
                // The config file must be collected first, because SetPath reads its properties
                // from the database.
                ConfigFile.CollectItem(collector, scriptCmd, null);

                if (!SetPath(scriptCmd)) return;

                // Expansion is turned off because the % tokens have already been replaced here and
                // must not be expanded again.
                ExpandBy = Framework.ExpandBy.NoExpansion;
                base.CollectItem(collector, scriptCmd, outRelativePathMap);
            }
            catch (Exception e)
            {
                string str = string.Format("Description: {0}, Path: {1}", Description, Path);
                e.ReportTo(ReportException.To.DcLog, str); 
            }

        }

        bool IsConfigFileNull()
        {
            if (ConfigFile != null) return false;

            var e = new NullReferenceException(string.Format("ScTextFileByConfig.ConfigFile is NULL.  Description: {0}, Path: {1}", Description, Path));
            e.ReportTo(ReportException.To.DcLog);
            return true;
        }

        bool SetPath(Collector scriptCmd)
        {
            var array = Path.Split('%');
            var pathStr = new StringBuilder(Path.Length * 2);

            // Split tokenizes the string based on inclusion of the delimiter.
            // The odd indices will contain potential property strings and the even indices will 
            // start the string with the delimiter. If only 1 % char exists, the array will be of fixed length.
            // If there are more than 3, then the string will more that one property. 
            for (int i = 0; i < array.Length; i++)
            {
                // Even indices are literal text; odd indices sit between two '%' marks and name a
                // property. For "a%X%b", "X" is looked up and the result is "a"+value+"b".
                if ((i & 0x01) == 0)
                {
                    pathStr.Append(array[i]);
                    continue;
                }

                var propValue = ConfigFileInfo.LookupProperty(scriptCmd.Db, ConfigFile.FileUID, array[i]);
                // An unknown or empty property aborts the whole path instead of collecting a
                // partly expanded one.
                if (String.IsNullOrEmpty(propValue))
                {
                    scriptCmd.Log(new CmdLogEntry(new ObjectName(), SdCmdLogTbl.EntryType.Error,
                        "Could not expand config file property " + array[i] + " from " + ConfigFile.Path));
                    return false;
                }

                pathStr.Append(propValue);
            }

            // Overwrites Path, so a second call on the same object would see the already expanded
            // value.
            Path = pathStr.ToString();
            return true;
        }

        /// <summary>
        /// Points to a collected file that contains the configuration information
        /// </summary>
        public ScTextFile ConfigFile { protected get; set; }
    }
}
