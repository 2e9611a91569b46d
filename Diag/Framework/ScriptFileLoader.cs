/*
 * Provides the shared loading and logging used by script loaders. LoadScript opens a XAML stream
 * from a loose file or an assembly resource and deserializes it. The logging helpers tie entries
 * to the script-file row in SdProdScriptFile when one is set. Derived loaders either receive that
 * row in the constructor or find it by resource name through SetSdProdScriptFile.
 */
using System;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Base functionality for classes that load and run a .xaml file.
    /// </summary>
    public abstract class ScriptFileLoader
    {
        /// <summary>
        /// Null for loaders built by name only; WriteLogEntry then logs without a row id.
        /// </summary>
        protected SdProdScriptFile SdProdScriptFile { get; private set; }

        protected ScriptFileLoader()
        {
        }

        protected ScriptFileLoader(SdProdScriptFile sdProdScriptFile)
        {
            SdProdScriptFile = sdProdScriptFile;
        }

        /// <summary>
        /// Load a script object from an xaml file
        /// </summary>
        internal T LoadScript<T>(string file, string resourceName, string scanGuid, string source) where T : Script
        {
            Stream stream;

            // A loose file is used only when the assembly path does not exist and the resource
            // name points to an existing file. Otherwise the resource is read from the assembly
            // loaded through VerifiedAssembly.
            if (!File.Exists(file) && File.Exists(resourceName))
            {
                stream = File.OpenRead(resourceName);
            }
            else
            {
                stream = VerifiedAssembly.LoadFrom(file).GetManifestResourceStream(resourceName);
            }

            // A missing stream is logged and pinged, then null is returned, so callers must check
            // the result. An empty file path selects the OpenRead message.
            if (stream == null)
            {
                string message = string.IsNullOrEmpty(file) ? 
                    "OpenRead = NULL" + Environment.NewLine +
                    "File: " + Path.GetFileName(file) + Environment.NewLine +
                    "Source: " + source :
                    "GetManifestResourceStream = NULL" + Environment.NewLine +
                    "Resource: " + resourceName + Environment.NewLine +
                    "File: " + Path.GetFileName(file)  + Environment.NewLine +
                    "Source: " + source;

                WriteLogEntry(SdCmdLogTbl.EntryType.XAML_LOAD_FAIL, message);
                ScanCmdError.SendPing(SdCmdTbl.Status.GENERAL_ERROR, scanGuid, "Cant_Load_Xaml", source, message, "");
            }
            else
            {
                // The cast throws if the XAML root is not a T.
                return (T)SdXamlReader.Load(stream);
            }

            return null;
        }

        protected string GetResourceName()
        {
            // For example, Alvovio.Scripts.Disk.xaml gives Disk.xaml; a name with no dot is
            // returned whole.
            string[] token = SdProdScriptFile.ResourceName.Split('.');
            if (token.Length >= 2) return token[token.Length - 2] + "." + token[token.Length - 1];
            return SdProdScriptFile.ResourceName;
        }

        protected void WriteLogEntry(SdCmdLogTbl.EntryType logCmd, string logEntry)
        {
                    
            using (Db db = ScGlobal.Sdb.OpenDb())
            {
                try
                {
                    // Without a row, the entry is logged with an empty ObjectName and no row id.
                    if (SdProdScriptFile == null)
                    {
                        new SdCmdLog(new ObjectName(), logCmd, logEntry).Write(db);
                    }
                    else
                    {
                        new SdCmdLog(SdProdScriptFile.RowId, new ObjectName(this), logCmd, logEntry).Write(db);
                    }
                }
                catch (DbException)
                {
                    // sql error, no need to abort
                }
            }
        }

        protected bool SetSdProdScriptFile(DeleteScriptFile deleteScriptFile)
        {

            // Looks the row up in the current user's database rather than ScGlobal.Sdb.
            using (Db db = Globals.UserSdb.Current.Sdb.OpenDb())
            {
                try
                {
                    // If the lookup throws, the failure is logged and false is returned. On
                    // success, the stored file name becomes a full path in the execution
                    // directory.
                    SdProdScriptFile = SdProdScriptFile.LookupByResourceName(db, deleteScriptFile.File, deleteScriptFile.Name); // if it finds it, it just fills it in.
                    SdProdScriptFile.ResourceFile = Path.Combine(ScGlobal.ExecutionDir, SdProdScriptFile.ResourceFile);
                    return true;
                }
                catch (Exception)
                {
                    WriteLogEntry(SdCmdLogTbl.EntryType.XAML_LOAD_FAIL, string.Format("Unable to find file '{0}', resource '{1}' in SdProdScriptFileTbl", deleteScriptFile.File, deleteScriptFile.Name));
                    return false;
                }
            }
        }

        protected string GetLoggingName()
        {
            // Falls back to the file name alone if the directory part throws, and to the exception
            // text if that throws too.
            try
            {
                return "File: " + Path.GetFileName(SdProdScriptFile.ResourceFile) + Environment.NewLine +
                    "Path: " + Path.GetDirectoryName(SdProdScriptFile.ResourceFile);
            }
            catch (Exception)
            {
                // We could be running in OptionalScriptCmds
            }

            try
            {
                return "File: " + Path.GetFileName(SdProdScriptFile.ResourceFile);
            }
            catch (Exception ex)
            {
                return "File name error: " + ex;
            }
        }

        protected void AddReports(Script script, string scanGuid, string sourceFile)
        {
            // Hands each AddReport entry this loader, the script, the scan id and the source file
            // name.
            foreach (AddReport ar in script.AddReports)
                ar.AddToScriptFile(this, script, scanGuid, sourceFile);
        }
    }
}
