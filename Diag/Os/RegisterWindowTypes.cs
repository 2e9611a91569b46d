/*
 * Supplies the RegisterTypes base class with two maps, each pairing an abstraction with the
 * Windows class that implements it. One is named for initial initialization and holds the data
 * patcher and secure string pairs. The other is named for background initialization and holds the
 * startup, drive, file system, file, archive and temp file pairs.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Maps each abstraction (the key) to the Windows class that implements it (the value).
    /// </summary>
    public class RegisterWindowTypes : RegisterTypes
    {
        /// <summary>
        /// Holds only two pairs; every other mapping is in BackgroundInitTypes.
        /// </summary>
        protected override IDictionary<Type, Type> InitalInitTypes
        {
            get
            {
                // A new dictionary is built on every get. The collection initializer calls Add, so
                // a repeated key throws ArgumentException.
                return new Dictionary<Type, Type>()
				{
					{ typeof(Alvovio.Help.DC.InitialDataPatcher), typeof(Alvovio.Diag.Framework.InitialDataPatcher) },
					{ typeof(SdSecureStringBase), typeof(Framework.WinApi.SdSecureString) },
				};
            }
        }

        /// <summary>
        /// Unqualified values such as FileInfo and DirectoryInfo resolve through this namespace and
        /// its using directives, not System.IO, which is not imported.
        /// </summary>
        protected override IDictionary<Type, Type> BackgroundInitTypes
        {
            get
            {
                // A fresh dictionary is returned on each get, so changes made to a returned one
                // are not seen by the next caller.
                return new Dictionary<Type, Type>()
				{
					{ typeof(Alvovio.Help.Startup.IStartupForOs), typeof(Alvovio.Diag.Os.Startup.StartupForWinOs) },
					{ typeof(Alvovio.Help.DC.IMinimalOsCollectors), typeof(MinimalOsCollectors) },
					{ typeof(Alvovio.Help.DC.OS.Files.IErrorSuppressor), typeof(Alvovio.Help.DC.OS.Files.Win.ErrorSuppressor) },
					{ typeof(Alvovio.Help.DC.IDriveExtended), typeof(DriveExtended) },
					{ typeof(Alvovio.Help.DC.IFSExtended), typeof(FSExtended) },
					{ typeof(Alvovio.Help.DC.IFSGeometry), typeof(FSGeometry) },
					{ typeof(Alvovio.Help.DC.IFileInfoCollector), typeof(FileInfoCollector) },
					{ typeof(Alvovio.Help.DC.IFileInfo), typeof(FileInfo) },
					{ typeof(Alvovio.Help.DC.IDirectoryInfo), typeof(DirectoryInfo) },
					{ typeof(Alvovio.Help.DC.IFileVersion), typeof(FileVersion) },
					{ typeof(IArchive), typeof(Framework.Win.St7z) },
					{ typeof(IZipFileInfo), typeof(ZipFileInfo) },
					{ typeof(ICollectSdTempFile), typeof(CollectSdTempFile) },
				};
            }
        }
    }
}
