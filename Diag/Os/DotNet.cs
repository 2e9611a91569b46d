using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// The installed .NET Framework versions, each as "v" and its full version, e.g.
    /// "v2.0.50727.4927" or "v4.8.04084", and the version of the running CLR.
    /// </summary>
    [Serializable]
    public class DotNet : DbVarClass<DotNet>
    {
        protected override string Dll { get { return "Os.dll"; } }

        public List<string> Versions { get; set; }
        public string ClrVersion { get; set; }

        public DotNet()
        {
            Versions = new List<string>();
        }

        public bool IsInstalled
        {
            get { return Versions.Count > 0; }
        }

        /// <summary>
        /// The highest installed version without its "v", or "" when none is installed.
        /// </summary>
        public string MaxVersionNoV
        {
            get
            {
                string max = Versions.OrderBy(v => ToVersion(v)).LastOrDefault();
                return max == null ? string.Empty : max.TrimStart('v', 'V');
            }
        }

        /// <summary>
        /// True when a version starting with the given one is installed ("4.5" matches
        /// "v4.5.51209"), or, with acceptNewer, when any installed version is at least the given
        /// one.
        /// </summary>
        public bool IsVersionInstalled(string version, bool acceptNewer)
        {
            if (string.IsNullOrEmpty(version))
                return false;
            Version wanted = ToVersion(version);
            foreach (string installed in Versions)
            {
                Version have = ToVersion(installed);
                if (acceptNewer ? have >= wanted : IsPrefix(wanted, have))
                    return true;
            }
            return false;
        }

        static bool IsPrefix(Version wanted, Version have)
        {
            return wanted.Major == have.Major && wanted.Minor == have.Minor
                && (wanted.Build < 0 || wanted.Build == have.Build)
                && (wanted.Revision < 0 || wanted.Revision == have.Revision);
        }

        /// <summary>
        /// "v4" and "4" read as 4.0; text that is no version reads as 0.0.
        /// </summary>
        internal static Version ToVersion(string text)
        {
            string digits = text.Trim().TrimStart('v', 'V');
            if (!digits.Contains("."))
                digits += ".0";
            Version version;
            return Version.TryParse(digits, out version) ? version : new Version(0, 0);
        }
    }

    /// <summary>
    /// Reads the installed .NET Framework versions from the registry (NET Framework Setup\NDP),
    /// stores them as DotNet and gives them to OsInfo.
    /// </summary>
    public class ScDotNet : Collector
    {
        const string NdpKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";

        public override string ProgressOperation
        {
            get { return "ScDotNetDescription_LT"; }
        }

        public override SdCmdTbl.Status Run()
        {
            DotNet dotNet = new DotNet();
            dotNet.ClrVersion = Environment.Version.ToString();

            using (RegistryKey ndp = Registry.LocalMachine.OpenSubKey(NdpKey))
            {
                if (ndp != null)
                {
                    foreach (string name in ndp.GetSubKeyNames().Where(n => n.StartsWith("v", StringComparison.OrdinalIgnoreCase)))
                    {
                        using (RegistryKey key = ndp.OpenSubKey(name))
                        {
                            AddVersion(dotNet, key);
                            using (RegistryKey full = key == null ? null : key.OpenSubKey("Full"))
                            {
                                AddVersion(dotNet, full);
                            }
                        }
                    }
                }
            }

            Alvovio.Help.DC.OsInfo.Current.DotNet = string.Join(",", dotNet.Versions);
            Alvovio.Help.DC.OsInfo.Current.DotNetMax = dotNet.MaxVersionNoV;
            Alvovio.Help.DC.OsInfo.Current.DotNetClr = dotNet.ClrVersion;
            dotNet.Write(Db, false);
            return SdCmdTbl.Status.ProgramFinished;
        }

        /// <summary>
        /// A key counts when it has a Version value and no Install value of 0.
        /// </summary>
        static void AddVersion(DotNet dotNet, RegistryKey key)
        {
            if (key == null)
                return;
            string version = key.GetValue("Version") as string;
            object install = key.GetValue("Install");
            if (string.IsNullOrEmpty(version) || (install != null && Convert.ToInt32(install) == 0))
                return;
            string entry = "v" + version;
            if (!dotNet.Versions.Contains(entry))
                dotNet.Versions.Add(entry);
        }
    }
}
