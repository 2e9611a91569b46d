/*
 * Static properties that read each setting from App.Current when an application object exists.
 * Otherwise they fall back to global singletons, so the code can run without one, for example
 * under test mocks. Every getter checks App.Current on each call, so the source can change at
 * runtime. LogCmds has no fallback and returns an empty string without an App.
 */
using System;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    ///     Ugly, but a wrapper for App's properties for App.Current testing mocks
    /// </summary>
    public static class ScGlobal
    {
        public static DbFile Sdb
        {
            get { return App.Current != null ? App.Current.Sdb : Globals.UserSdb.Current.Sdb; }
        }

        public static string ExecutionDir
        {
            get { return App.Current != null ? App.Current.ExecutionDir : Globals.BrileRoProperties.Current.ExecutionDir; }
        }

        public static string LogCmds
        {
            get { return App.Current != null ? App.Current.LogCmds : String.Empty; }
        }

        public static CmdLine CmdLine
        {
            get { return App.Current != null ? App.Current.CmdLine : Globals.BrileRoProperties.Current.CmdLine; }
        }

        public static string Iso
        {
            // The fallback resolves the UI properties through SdFactory instead of a Current
            // singleton.
            get { return App.Current != null ? App.Current.Iso : SdFactory.Return<Globals.IUiProperties>().Iso; }
        }

        public static bool IsSilentMode
        {
            get { return App.Current != null ? App.Current.IsSilentMode : Globals.BrileRoProperties.Current.IsSilent; }
        }

        public static string PrivateTempDir
        {
            // The fallback takes the Path of the temp directory object.
            get { return App.Current != null ? App.Current.PrivateTempDir : Globals.BrileRoProperties.Current.PrivateTempDir.Path; }
        }

        /// <summary>
        /// What the command line's AllStatusType is when no all* option (allok, allerror ...) is given.
        /// </summary>
        public static class CmdLineParser
        {
            /// <summary>
            /// Used when no all* option is given on the command line.
            /// </summary>
            public const Alvovio.Diag.Tables.SdRptTbl.StatusType AllStatusTypeDefault = Alvovio.Diag.Tables.SdRptTbl.StatusType.unknown;
        }

        private static readonly Progress _ProgressOverall = new Progress();
    }
}
