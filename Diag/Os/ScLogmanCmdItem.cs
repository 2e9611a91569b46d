/*
 * Builds one logman command line (import, start, stop, delete or query) from its properties and
 * runs it as an external command, keeping the resulting status. Collect is the entry point. It
 * stores the calling collector and switches to cmd.exe with a generated output file for QUERY. For
 * IMPORT it expands and quotes the import file path. It then builds the options with GetExeOptions
 * and runs them through StartCommand. For IMPORT, GetExeOptions first writes the embedded XML
 * resource to that path, so the path must already be expanded and quoted. A static counter shared
 * by all instances gives output files and command names a numeric suffix.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Reflection;
using System.Security;
using System.Security.Permissions;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    public class ScLogmanCmdItem : ScriptItem
    {
        /// <summary>
        /// Shared by every instance. NextSerial increments it before returning, so the first call
        /// gives 1 and the next gives 2.
        /// </summary>
        private static int serial = 0;
        public enum LogManCommands
        {
            IMPORT,
            START,
            STOP,
            DELETE,
            QUERY
        }

        /// <summary>
        /// Filled by GetExeOptions during Collect and then copied onto the external command.
        /// </summary>
        internal string ExeOptions;
        /// <summary>
        /// Used for every command except QUERY, which Collect switches to cmd.exe in the same
        /// folder.
        /// </summary>
        internal string ExePath = @"%windir%\System32\";
        internal string ExeName = "LogMan.exe";
        internal bool RunUnrestricted = true;
        internal ExpandBy ExpandBy = ExpandBy.Environment;
        /// <summary>
        /// Options for QUERY, run under cmd.exe: /C runs the logman query command line, and the
        /// string ends at the &gt;&gt; append operator.
        /// </summary>
        internal string sQuery = " /C logman query >> ";
        /// <summary>
        /// {0} is CollectorName and {1} is XMLImportFileName. Collect has already wrapped the file
        /// name in quotes, so only the collector name is quoted here.
        /// </summary>
        internal string sImportFmt = " import \"{0}\" -xml {1} ";
        /// <summary>
        /// The START, STOP and DELETE formats take only CollectorName, quoted so that a name with
        /// spaces stays one argument.
        /// </summary>
        internal string sStartFmt = " start \"{0}\" ";
        internal string sStopFmt = " stop \"{0}\" ";
        internal string sDeleteFmt = " delete \"{0}\" ";
        /// <summary>
        /// The collector passed to Collect. StartCommand and CollectPerfMonFiles hand it on when
        /// they run their commands, so Collect must run before either of them.
        /// </summary>
        internal Collector sCmd;

        public string ViewPath
        {
            set;
            get;
        }

        public string OutputFilename
        {
            set;
            get;
        }

        public string XMLImportFileName
        {
            set;
            get;
        }

        //Path to resource in diag.dll or Alvovio.ScriptableDiag.dll for embedded xml
        public string EmbeddedXMLFile
        {
            set;
            get;
        }

        /// <summary>
        /// Chooses the expander Collect uses for XMLImportFileName. ExtDllExecutable and
        /// ExtDllConfig go through ExpandFromReg; any other value goes through Tables.Expand.
        /// </summary>
        public ExpandBy ImportFileExpandBy
        {
            set;
            get;
        }

        public ScExternalCmd.CollectionDestType FileDestination
        {
            set;
            get;
        }

        /// <summary>
        /// OPTIONAL: Direct all files collected from the command line exe to this directory
        /// </summary>
        public string DirInArchive
        {
            set;
            get;
        }

        //name of collector to pass to logman
        public string CollectorName
        {
            get;
            set;
        }

        public LogManCommands LogManCommand
        {
            get;
            set;
        }

        /// <summary>
        /// When true, GetExeOptions appends -ets to the options of any command, QUERY included.
        /// </summary>
        public bool SendToETS
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as RUNNING and is replaced by the external command's status once StartCommand
        /// returns.
        /// </summary>
        public Alvovio.Diag.Tables.SdCmdTbl.Status CmdStatus = Tables.SdCmdTbl.Status.RUNNING;

        public ScLogmanCmdItem()
        {
            FileDestination = ScExternalCmd.CollectionDestType.Archive;
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public void Collect(Collector scriptCmd)
        {
            sCmd = scriptCmd;
            ScExternalCmd cmd = new ScExternalCmd();

            //If this is a query command, redirect the output to a file
            if (LogManCommand == LogManCommands.QUERY)
            {
                // A QUERY without a file name gets a generated one; on the first serial this is
                // Logman_Query_1.txt.
                if (string.IsNullOrEmpty(OutputFilename))
                {
                    OutputFilename = "Logman_Query_" + NextSerial() + ".txt";
                }
                ExeName = "cmd.exe";
                ExePath = @"%windir%\system32";
                ExpandBy = ExpandBy.Environment;
            }
            else
            {
                OutputFilename = " ";
            }

            if (LogManCommand == LogManCommands.IMPORT)
            {
                if (ImportFileExpandBy == ExpandBy.ExtDllExecutable || ImportFileExpandBy == ExpandBy.ExtDllConfig)
                {
                    // Expansion uses the calling collector's Db and RowId.
                    XMLImportFileName = ExpandFromReg.Value(scriptCmd.Db, ImportFileExpandBy, XMLImportFileName, scriptCmd.RowId, new ObjectName(this));
                }
                else
                {
                    XMLImportFileName = Alvovio.Diag.Tables.Expand.Value(scriptCmd.Db, ImportFileExpandBy, XMLImportFileName, scriptCmd.RowId, new ObjectName(this));
                }
                // The expanded path is wrapped in double quotes so logman receives it as one
                // argument. EmbeddedXmlToXMLImportFile strips these quotes again before it writes
                // the file.
                XMLImportFileName = XMLImportFileName.Insert(0, "\"");
                XMLImportFileName += "\"";
            }

            // This must come after the quoting above, because both the IMPORT format and the XML
            // write read XMLImportFileName.
            ExeOptions = GetExeOptions();

            cmd.ExeName = ExeName;
            cmd.ExePath = ExePath;
            cmd.ExpandBy = ExpandBy;
            cmd.FileDestination = FileDestination;
            cmd.ExeOptions = ExeOptions;
            cmd.OutputFilename = OutputFilename;
            cmd.RunUnrestricted = RunUnrestricted;
            cmd.DirInArchive = DirInArchive;

            StartCommand(cmd);
        }

        private static int NextSerial()
        {
            return serial += 1;
        }

        //Simple StdOut and StdErr collector
        internal void StartCommand(ScExternalCmd Command)
        {
            ScExternalCmds cmd = new ScExternalCmds();
            cmd.Commands.Add(Command);

            // The run is named from Name, the command and a fresh serial, for example
            // "Item.START.3".
            cmd.DirectCmd(new ObjectName(this), Name + "." + LogManCommand.ToString() + "." + NextSerial(), sCmd);
            CmdStatus = cmd.CmdStatus;
        }

        internal string GetExeOptions()
        {
            string options = string.Empty;

            //Will Load the values of the LogmanCommandInfo
            if (LogManCommand == LogManCommands.IMPORT)
            {

                //Construct XML file based off embdedded definition
                EmbeddedXmlToXMLImportFile();

                // For IMPORT the XML file is written before the options are built, so it exists
                // when logman runs.
                options = string.Format(sImportFmt,
                                            CollectorName,
                                                XMLImportFileName);
            }
            if (LogManCommand == LogManCommands.START)
            {
                options = string.Format(sStartFmt,
                                            CollectorName);

            }
            if (LogManCommand == LogManCommands.STOP)
            {
                options = string.Format(sStopFmt,
                                            CollectorName);
            }
            if (LogManCommand == LogManCommands.DELETE)
            {
                options = string.Format(sDeleteFmt,
                                            CollectorName);
            }
            if (LogManCommand == LogManCommands.QUERY)
            {
                options = sQuery;
            }

            // -ets makes logman act directly on event trace sessions.
            if (SendToETS)
                options += " -ets";

            return options;

        }

        internal void EmbeddedXmlToXMLImportFile()
        {
            // The resource is looked up by the name in EmbeddedXMLFile in the executing assembly.
            Assembly asm = Assembly.GetExecutingAssembly();
            StreamReader reader = null;
            try
            {
                // An unknown resource name gives a null stream, and StreamReader throws on it. The
                // error is logged and the method returns without writing a file.
                reader = new StreamReader(asm.GetManifestResourceStream(EmbeddedXMLFile), true);
            }
            catch (Exception Ex)
            {
                using (Db Db = App.Current.Sdb.OpenDb())
                {
                    new CmdLogEntry(new ObjectName(this), Tables.SdCmdLogTbl.EntryType.ERROR, "Exception Caught during XmlIn.Read(): " + Ex.ToString()).Write(Db);
                }
                return;
            }
            string xmlConfig = null;
            if (reader != null)
            {
                xmlConfig = reader.ReadToEnd();
                // Each %~% placeholder in the XML is replaced with the app's private temp
                // directory.
                xmlConfig = xmlConfig.Replace("%~%", App.Current.PrivateTempDir);
                reader.Close();
            }

            if (xmlConfig != null)
            {
                try
                {
                    // The quotes added by Collect are removed to get a plain path. Any existing
                    // file is overwritten, and the text is written as UTF-16.
                    StreamWriter writer = new StreamWriter(XMLImportFileName.Replace("\"", ""), false, UnicodeEncoding.Unicode);
                    writer.Write(xmlConfig);
                    writer.Close();

                }
                catch (Exception ex)
                {
                    // A write failure is logged and not rethrown, so GetExeOptions still builds
                    // the import options afterwards.
                    using (Db Db = App.Current.Sdb.OpenDb())
                    {
                        new CmdLogEntry(new ObjectName(this), Tables.SdCmdLogTbl.EntryType.ERROR, "Exception Caught during XmlOut.Write(): " + ex.ToString()).Write(Db);
                    }
                }
            }
        }
        /// <summary>
        /// Collects the files matching SMSMSE\**\*.* under the private temp directory, placing them
        /// under DirInArchive when one is set.
        /// </summary>
        internal void CollectPerfMonFiles()
        {

            ScBinaryFile scBinaryFile = new ScBinaryFile();

            scBinaryFile.ExpandBy = ExpandBy.None;
            scBinaryFile.Path = (App.Current.PrivateTempDir + "\\" + @"SMSMSE\**\*.*").Replace("\"", "");
            scBinaryFile.SystemView = SystemView.Native;
            if (!string.IsNullOrEmpty(DirInArchive))
                scBinaryFile.DirInArchive = DirInArchive;

            ScBinaryFiles scBinaryFiles = new ScBinaryFiles();
            //Add the item to the collector command
            scBinaryFiles.Items.Add(scBinaryFile);

            //Set the name of your command.
            scBinaryFiles.Name = Name + "." + LogManCommand.ToString() + "." + NextSerial();

            //Direct the command to directly run it self
            scBinaryFiles.DirectCmd(new ObjectName(this), Name + "." + LogManCommand.ToString() + "." + NextSerial(), sCmd);

        }

    }
}
