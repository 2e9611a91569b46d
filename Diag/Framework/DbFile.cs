/*
 * Saves a diagnostic database into an archive file and keeps report metadata as variables inside a
 * database. DbFileSave.Save closes the source database and, when a current archive exists, copies
 * it over the destination unless both are the same file. It then adds a small version file and the
 * database itself to the destination archive, passing progress through the callback. DbFileSetting
 * holds the report metadata: creation time, time zone, command line, title, versions, CLR, UI
 * type, session and platform. Write stores these as named variables and Lookup reads them back,
 * with defaults for anything absent.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Xml.XPath;
using System.Security;
using System.Windows.Forms;
using System.Threading;
using System.CodeDom;
using System.Linq;
using Microsoft.CSharp;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Configuration.Assemblies;
using Microsoft.Win32;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Help;
using Alvovio.Help.DC;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Framework
{
    public class DbFileSave
    {
        /// <summary>
        /// Progress reaches the callback as (current, total); a null callback is allowed throughout
        /// and is treated as if it returned true.
        /// </summary>
        public static void Save(string sourceFile,string destFile, ProgressCallbackFn callback)
        {
            // The source is force-closed before anything is copied or archived, so every later
            // step works on the file in its closed state.
            App.Current.Sdb.ForceClose(sourceFile, true);
            Exception exception;
            // When the destination folder cannot be confirmed, nothing is written and the else
            // branch shows the error returned in exception.
            if (SdFile.IsFolderPresent(System.IO.Path.GetDirectoryName(destFile), out exception))
            {


                // When an archive already exists at ArchivePath, its bytes are copied to destFile
                // before any file is added there.
                if (File.Exists(App.Current.ArchivePath))
                {
                    // only copy if the archive and destFile are not the same
                    if (!File.Exists(destFile) || FileSystem.IsSameFile(App.Current.ArchivePath, destFile) != true)
                    {
                        FileSystem.FileCopy(App.Current.ArchivePath, destFile,
                                            delegate(ulong currFirst, ulong totalFirst)
                                                {
                                                    // Forwards copy progress; with no callback the
                                                    // delegate returns true.
                                                    return callback == null || callback(currFirst, totalFirst);
                                                });
                    }
                }

                // The version file is added to the archive before the database itself.
                var sdbz = SdFactory.CreateArgs<IArchive>(TranslationContext.Default, destFile);
                AddVersionFile(callback, sdbz);
                // The error path runs only when adding the database fails and then either there is
                // no callback or the callback returns true for the final (UInt64.MaxValue,
                // UInt64.MaxValue) call; if that call returns false, the failure stays silent.
                if (!sdbz.AddFile(sourceFile, null, callback) && (callback == null || callback(UInt64.MaxValue, UInt64.MaxValue)))
                {
                    SdbzSaveError.SendPing();
                    // In silent mode the failure is only pinged, not shown.
                    if (!App.Current.IsSilentMode)
                    {
                        SdMessageBox.Show("Unable to zip the file: " + sourceFile + Environment.NewLine +
                                          " to destination: " + destFile + Environment.NewLine +
                                          sdbz.ExceptionMessage + Environment.NewLine +
                                          "Please choose a different save location and try again.");
                    }
                }

            }
            else
            {
                // The message is translated from the language database; if opening it or
                // translating throws, a fixed English text is used instead, and either way the
                // folder exception's message is appended.
                string msg = string.Empty;
                try
                {
                    using (var db = App.Current.OpenDbLang())
                    {
                        msg = "PathNotCorrect_LT".Translate(db);
                    }
                }
                catch
                {
                    msg = "Unable to create the folder.";
                }
                SdMessageBox.Show(msg + Environment.NewLine + exception.Message);
            }
        }

        /// <summary>
        /// Writes the text 2.1 as ASCII to a file named Version in the private temp folder and adds
        /// it to the archive. Any exception from writing or adding causes a two-second sleep and a
        /// retry, for up to ten attempts, so a step that keeps failing waits about twenty seconds
        /// before the last exception is reported. A false return from AddFile is not retried.
        /// </summary>
        private static void AddVersionFile(ProgressCallbackFn callback, IArchive sdbz)
        {
            Exception exception = null;
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    string path = App.Current.PrivateTempDir + "\\Version";
                    File.WriteAllText(path, "2.1", Encoding.ASCII);
                    sdbz.AddFile(path, null, callback);
                    return;
                }
                catch (Exception e)
                {
                    exception = e;
                    Thread.Sleep(2000);
                }
            }
            if (exception != null)
            {
                exception.ReportTo(ReportException.To.Alvovio);
            }
        }
    }
    /// <summary>
    /// Report metadata kept in a database as one variable per property, under the names listed in
    /// VarFolder.
    /// </summary>
    public class DbFileSetting
    {
        public DateTime DateCreated { get; set; }
        public string DateCreated24HrsFormat { get; set; }
        public string ComputerTimeZone { get; set; }
        public string CmdLine { get; set; }
        public string Title { get; set; }
        public string VersionMajor { get; set; }
        public string Version { get; set; }
        public Globals.SymHelpProperties.ClrType Clr { get; set; }
        public UiDotNetType UiDotNet { get; set; }
        public string SessionId { get; set; }
        public Globals.PlatformId PlatformId { get; set; }
        /// <summary>
        /// Derived from PlatformId, not stored on its own.
        /// </summary>
        public bool IsWindows { get { return PlatformId == Globals.PlatformId.Windows; } }
        /// <summary>
        /// Variable names shared by Write and Lookup; a value round-trips only if both use the same
        /// constant. TelemetryMachineId is written but never read back here.
        /// </summary>
        internal class VarFolder
        {
            internal const string DateCreated = "DateCreated.Sd";
            internal const string DateCreated24HrsFormat = "DateCreated24HrsFormat.Sd";
            internal const string TimeZone = "TimeZone.Sd";
            internal const string CmdLine = "CmdLine.Sd";
            internal const string Title = "Title.Sd";
            internal const string VersionMajor = "VersionMajor.Sd";
            internal const string Version = "Version.Sd";
            internal const string Clr = "Clr.Sd";
            internal const string UiDotNet = "UiDotNet.Sd";
            internal const string TelemetryMachineId = "Telemetry.MachineId.Sd";
            internal const string TelemetrySessionId = "Telemetry.SessionId.Sd";
            internal const string PlatformId = "PlatformId.Sd";
        }

        /// <summary>
        /// Stamps the current local time; a time of 2:05:09 PM appears as 14:05:09 after the date
        /// part of DateCreated24HrsFormat. The time zone name is the daylight or the standard name,
        /// depending on whether that moment falls in daylight saving time.
        /// </summary>
        internal DbFileSetting()
        {
            DateCreated = DateTime.Now;
            DateCreated24HrsFormat = DateCreated.ToString("yyyy-MM-dd HH:mm:ss");
            TimeZone localZone = TimeZone.CurrentTimeZone;
            ComputerTimeZone = localZone.IsDaylightSavingTime(DateCreated) ? localZone.DaylightName : localZone.StandardName;

            CmdLine = String.Empty;
            Title = String.Empty;
            VersionMajor = String.Empty;
            Version = String.Empty;
        }

        /// <summary>
        /// Refreshes command line, CLR, session and platform from the running app before writing.
        /// DateCreated, time zone, title and versions keep whatever the constructor, Lookup or the
        /// caller set. A null or empty command line is stored as an empty string. UiDotNet is not
        /// written here; WriteUiDotNet does that.
        /// </summary>
        public void Write(Db db)
        {
            CmdLine = App.Current.CmdLine.SafeCommandLine;
            if (string.IsNullOrEmpty(CmdLine))
            {
                CmdLine = string.Empty;
            }

            Clr = App.Current.Clr;
            SessionId = App.Current.SessionId;
            PlatformId = Globals.OsProperties.Current.CodePlatform;

            var objectName = new ObjectName(this);
            DbVar.Set(db, VarFolder.DateCreated, DateCreated, objectName);
            DbVar.Set(db, VarFolder.DateCreated24HrsFormat, DateCreated24HrsFormat, objectName);
            DbVar.Set(db, VarFolder.TimeZone, ComputerTimeZone, objectName);
            DbVar.Set(db, VarFolder.CmdLine, CmdLine, objectName);
            DbVar.Set(db, VarFolder.Title, Title, objectName);
            DbVar.Set(db, VarFolder.Version, Version, objectName);
            DbVar.Set(db, VarFolder.VersionMajor, VersionMajor, objectName);
            DbVar.Set(db, VarFolder.Clr, Clr, objectName);

            // Write telemetery info.
            DbVar.Set(db, VarFolder.TelemetryMachineId, App.Current.MachineId, objectName);
            DbVar.Set(db, VarFolder.TelemetrySessionId, SessionId, objectName);
            // Stored as an int; Lookup casts it back to the enum.
            DbVar.Set(db, VarFolder.PlatformId, (int)PlatformId, objectName);
        }

        /// <summary>
        /// Opens the file's database only for this write and disposes it afterwards.
        /// </summary>
        public void Write(DbFile dbFile)
        {
            using (Db db = dbFile.OpenDb(new ObjectName(this)))
            {
                Write(db);
            }
        }

        /// <summary>
        /// Updates the property and its stored variable together, the variable as an int.
        /// </summary>
        public void WriteUiDotNet(Db db, UiDotNetType uiDotNet)
        {
            var objectName = new ObjectName(this);
            UiDotNet = uiDotNet;
            DbVar.Set(db, VarFolder.UiDotNet, (int)UiDotNet, objectName);
        }

        /// <summary>
        /// Reads from the application's current database. Any failure while opening or reading
        /// resets most fields: DateCreated to now, UiDotNet to Both, Clr to zero and the strings to
        /// empty. SessionId, PlatformId and DateCreated24HrsFormat keep their previous values.
        /// </summary>
        internal void Lookup()
        {
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    Lookup(db);
                }
            }
            catch
            {
                DateCreated = DateTime.Now;
                UiDotNet = UiDotNetType.Both;
                Clr = 0;
                CmdLine = ComputerTimeZone = Title = Version = VersionMajor = "";
            }
        }

        /// <summary>
        /// Each variable falls back to a default when absent: empty strings, the current time, or
        /// Both for UiDotNet. Returns this so the call can be chained after construction.
        /// </summary>
        internal DbFileSetting Lookup(Db db)
        {
            Version = DbVar.Get(db, VarFolder.Version, String.Empty);
            VersionMajor = DbVar.Get(db, VarFolder.VersionMajor, String.Empty);
            ComputerTimeZone = DbVar.Get(db, VarFolder.TimeZone, String.Empty);
            DateCreated = DbVar.Get(db, VarFolder.DateCreated, DateTime.Now);
            DateCreated24HrsFormat = DbVar.Get(db, VarFolder.DateCreated24HrsFormat, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            CmdLine = DbVar.Get(db, VarFolder.CmdLine, String.Empty);
            Title = DbVar.Get(db, VarFolder.Title, String.Empty);
            Clr = DbVar.Get(db, VarFolder.Clr, default(Globals.SymHelpProperties.ClrType));
            UiDotNet = (UiDotNetType)DbVar.Get(db, VarFolder.UiDotNet, (int)UiDotNetType.Both);
            SessionId = DbVar.Get(db, VarFolder.TelemetrySessionId, String.Empty);
            // Reports that store no platform were collected on Windows.
            PlatformId = (Globals.PlatformId)DbVar.Get(db, VarFolder.PlatformId, (int)Globals.PlatformId.Windows);
            return this;
        }
    }


}
