using System;
using System.Collections.Generic;

namespace Alvovio.Help.Globals
{
    /// <summary>
    /// Maps each abstraction to the class that implements it where the OS is not Windows (the
    /// counterpart of the Windows list in Alvovio.Diag.Os.RegisterWindowTypes): the classes that
    /// run on managed code or have their own non-Windows branch. The Windows-only drive extenders
    /// (IDriveExtended, IFSExtended, IFSGeometry) and IStartupForOs stay unregistered, which their
    /// callers treat as "not available here".
    /// </summary>
    public class RegisterUnixTypes : RegisterTypes
    {
        protected override IDictionary<Type, Type> InitalInitTypes
        {
            get
            {
                return new Dictionary<Type, Type>()
                {
                    { typeof(DC.InitialDataPatcher), typeof(DC.InitialDataPatcher) },
                    { typeof(SdSecureStringBase), typeof(Alvovio.Diag.Framework.WinApi.SdSecureString) },
                };
            }
        }

        protected override IDictionary<Type, Type> BackgroundInitTypes
        {
            get
            {
                return new Dictionary<Type, Type>()
                {
                    { typeof(DC.IMinimalOsCollectors), typeof(Alvovio.Diag.Os.MinimalOsCollectors) },
                    { typeof(DC.OS.Files.IErrorSuppressor), typeof(DC.OS.Files.Win.ErrorSuppressor) },
                    { typeof(DC.IFileInfoCollector), typeof(Alvovio.Diag.Os.FileInfoCollector) },
                    { typeof(DC.IFileInfo), typeof(Alvovio.Diag.Os.FileInfo) },
                    { typeof(DC.IDirectoryInfo), typeof(Alvovio.Diag.Os.DirectoryInfo) },
                    { typeof(DC.IFileVersion), typeof(Alvovio.Diag.Os.FileVersion) },
                    { typeof(IArchive), typeof(ZipArchive) },
                    { typeof(IZipFileInfo), typeof(ZipFileInfo) },
                    { typeof(Alvovio.Diag.Framework.ICollectSdTempFile), typeof(Alvovio.Diag.Os.CollectSdTempFile) },
                };
            }
        }
    }
}
