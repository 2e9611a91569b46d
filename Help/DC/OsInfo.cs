/*
 * Gathers operating-system, .NET and primary width and height values as named parameters on one
 * shared Ping-derived instance reached through Current. Each write-only property appends a
 * Parameter under a fixed name to the inherited ParameterList instead of storing a value, so
 * setting the same property twice adds two entries. The constructor labels the module OS_Info and
 * sets ReplaceFirstOccurrence to false before any property is set.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Help.DC
{
    /* HelpFolderText:
     *
     * This file contains the OsInfo Proproperty Class definition.
     *
     */

    public class OsInfo : Ping
    {
        // Instantiate a singleton of this class
        private static readonly OsInfo _Instance = new OsInfo();

        public string OsName { set { base.ParameterList.Add(new Parameter("OsName", value)); } }
        public string OsType { set { base.ParameterList.Add(new Parameter("OsType", value)); } }
        public string OsArch { set { base.ParameterList.Add(new Parameter("OsArch", value)); } }
        public string OsPlatformType { set { base.ParameterList.Add(new Parameter("OsPlatformType", value)); } }
        public string OsServicePack { set { base.ParameterList.Add(new Parameter("OsServicePack", value)); } }
        public string OsEnglishName { set { base.ParameterList.Add(new Parameter("OsEnglishName", value)); } }
        public string OsIsoLang { set { base.ParameterList.Add(new Parameter("OsIsoLang", value)); } }
        public string DotNet { set { base.ParameterList.Add(new Parameter("DotNet", value)); } }
        public string DotNetMax { set { base.ParameterList.Add(new Parameter("DotNetMax", value)); } }
        /// <summary>
        /// The parameter name is DotNetCLR, spelled differently from the property name.
        /// </summary>
        public string DotNetClr { set { base.ParameterList.Add(new Parameter("DotNetCLR", value)); } }
        public string SyvenorNetwork { set { base.ParameterList.Add(new Parameter("SyvenorNetwork", value)); } }
        public string PrimaryWidth { set { base.ParameterList.Add(new Parameter("PrimaryWidth", value)); } }
        public string PrimaryHeight { set { base.ParameterList.Add(new Parameter("PrimaryHeight", value)); } }

        /// <summary>
        /// Internal, so code outside the assembly uses Current; the static field builds the single
        /// instance when the type initializes.
        /// </summary>
        internal OsInfo()
        {
            Module = "OS_Info";
            ReplaceFirstOccurrence = false;
        }

        #region Public Static Class Functions

        public static OsInfo Current
        {
            get { return _Instance; }
        }

        #endregion
    }
}
