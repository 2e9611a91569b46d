using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// The operating system description that ScSdSystem builds and stores; readers get it back
    /// with Lookup.
    /// </summary>
    [Serializable]
    public class SdSystem : DbVarClass<SdSystem>, Alvovio.Diag.Database.ISdSystem
    {
        protected override string Dll { get { return "Os.dll"; } }

        public PlatformID Platform { get; set; }

        string _ServicePack;
        /// <summary>
        /// Setting the text also sets ServicePackI, e.g. "Service Pack 2" gives 2 and "" gives 0.
        /// </summary>
        public string ServicePack
        {
            get { return _ServicePack; }
            set
            {
                _ServicePack = value;
                int number = 0;
                if (!string.IsNullOrEmpty(value))
                {
                    int.TryParse(value.Substring(value.LastIndexOf(' ') + 1), out number);
                }
                ServicePackI = number;
            }
        }

        public int ServicePackI { get; set; }
        public string VersionString { get; set; }
        public SdSystemVersion Version { get; set; }
        public SdOs.OsPlatformType PlatformType { get; set; }
        public string Name { get; set; }
        public string ProductName { get; set; }
        public SdOs.OsType OsTypeOld { get; set; }
        public string OsTypeOldStr { get; set; }
        public SdOs.OsType OsType { get; set; }
        public string OsTypeStr { get; set; }
        public int EditionId { get; set; }
        public SdOs.OsArchitecture Architecture { get; set; }
        public string Model { get; set; }

        public SdSystem() { }

        /// <summary>
        /// Narrows a view to the stored system: a 32-bit system has only the 32-bit view, so any
        /// requested view becomes Bit32 there; a 64-bit system keeps the requested view.
        /// </summary>
        public static SystemView GetView(Db db, SystemView view)
        {
            SdSystem system = Lookup(db, App.Current.ExecutionDir);
            return system != null && system.Architecture == SdOs.OsArchitecture.Win64 ? view : SystemView.Bit32;
        }
    }

    /// <summary>
    /// A serializable copy of System.Version.
    /// </summary>
    [Serializable]
    public class SdSystemVersion
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }
        public int Revision { get; set; }

        public SdSystemVersion() { }

        public SdSystemVersion(Version version)
        {
            Major = version.Major;
            Minor = version.Minor;
            Build = version.Build;
            Revision = version.Revision;
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);
        }
    }
}
