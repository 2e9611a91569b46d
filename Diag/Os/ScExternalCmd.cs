/*
 * Runs one external program as a script step and pulls its output file into the collection.
 * Collect(Collector) first calls Init, which checks registration, expands the program's folder,
 * quotes it and joins the program name, builds the output path in the private temp folder and puts
 * that path into the options in place of %OUTPUTFILENAME%. Only if Init succeeds does the
 * protected Collect run the program, either restricted or not. When the program ran, Collect hands
 * the output file to a text-file or binary-file collector, or to both. CmdStatus records the
 * outcome for the calling collector.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Text.RegularExpressions;

using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Diag.Cache;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Permissions;

using SdCmdLogTbl = Alvovio.Diag.Tables.SdCmdLogTbl;
using SdCmdTbl = Alvovio.Diag.Tables.SdCmdTbl;
using CmdLogEntry = Alvovio.Diag.Tables.CmdLogEntry;

namespace Alvovio.Diag.Os
{
    public class ScExternalCmd : ScriptItem
    {
        /// <summary>
        /// TXT and Archive are aliases with the same values as SDB and SDBZ, so every comparison
        /// against SDB or SDBZ also matches them.
        /// </summary>
        public enum CollectionDestType { SDB, SDBZ, TXT = SDB, Archive = SDBZ, Share }  // Share: both the text file and the archive
        public enum CommandLibrary { winapi, dotnet }

        private Collector _ScriptCmd;
        /// <summary>
        /// A single space stands for no output file; Init turns it into an empty output path.
        /// </summary>
        private string _outputFilename = " ";
        /// <summary>
        /// The quoted output path as Init built it; Collect restores OutFilePath from it when Init
        /// had cleared it.
        /// </summary>
        private string _Finaloutputfilepath;

        public int ProcessTimeOut { get; set; }
        public string ViewPath { get; set; }
        public string OutputFilename { get { return _outputFilename; } set { _outputFilename = value; } }
        public string ExeName { get; set; }
        public string ExePath { get; set; }
        public string ExeOptions { get; set; }
        public bool RunUnrestricted { get; set; }
        public ExpandBy ExpandBy { get; set; }
        public CollectionDestType FileDestination { get; set; }
        public List<DisplayFont> DisplayFonts { get; set; }
        public SystemView SystemView { get; set; }
        public CommandLibrary CommandSource { get; set; }
        public bool RunOnlyIfExeExists { get; set; } // default to false to not break existing scripts
        public bool UseOutputFileNameInExeArgument { get; set; }

        public string Product { get; private set; }
        public string ExePathExpanded { get; private set; }
        public string OutFilePath { get; private set; }
        /// <summary>
        /// Starts as Unknown. Init, IsRegistered and Collect set it to RanError or Success, and
        /// ScExternalCmds reads it after each command.
        /// </summary>
        public SdCmdTbl.Status CmdStatus = SdCmdTbl.Status.Unknown;
		public string DirInArchive { get; set; }
        public List<string> Groups { get; set; }

        public ScExternalCmd()
        {
            RunUnrestricted = false;
            FileDestination = CollectionDestType.SDB;
            ExePath = App.Current.ExecutionDir;
            Groups = new List<string>();
            DisplayFonts = new List<DisplayFont>();
            SystemView = SystemView.Wow64;
            // Default timeout value handed to the program runner.
            ProcessTimeOut = 300000;
            CommandSource = CommandLibrary.dotnet;
            RunOnlyIfExeExists = false;
        }

        public void Collect(Collector scriptCmd)
        {
            // Init must come first: it sets _ScriptCmd, ExePathExpanded and OutFilePath, which
            // Collect reads.
            if (Init(scriptCmd))
            {
                Collect();
            }
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected virtual void Collect()
        {
            bool ExCmdRanOk = false;
            bool isExePresent = true;

			// The check only runs when RunOnlyIfExeExists is set; otherwise the program is started
			// without checking for it first.
			if (RunOnlyIfExeExists && !ExeExists(ExePathExpanded))
			{
				_ScriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.FileError, String.Format("The command {0} was not run because the program {1} was not found on the system", this.Name,ExePathExpanded)));
				isExePresent = false;
				CmdStatus = SdCmdTbl.Status.RanError;
			}

			if (isExePresent)
			{
				if (RunUnrestricted)
				{
					// The unrestricted runner also receives whether the dotnet library is selected
					// and whether the output file name goes into the argument.
					if (!RunExternalCmd.ExecuteApp(ExePathExpanded, OutFilePath, ExeOptions, SystemView, ProcessTimeOut, _ScriptCmd.BackgroundWorker, CommandSource == CommandLibrary.dotnet, UseOutputFileNameInExeArgument))
					{
						DebugLog.Current.Write(DebugLog.EntryType.Debug, "Error with RunExternalCmd.ExecuteApp()");
						CmdLogEntry err_log = new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.FileError, String.Format("Error with RunExternalCmd.ExecuteApp(): {0} {1}{2}", ExePathExpanded, ExeOptions, OutFilePath));
						_ScriptCmd.Log(err_log);
						CmdStatus = SdCmdTbl.Status.RanError;
					}
					else
					{
						ExCmdRanOk = true;
						DebugLog.Current.Write(DebugLog.EntryType.Debug, "Success with RunExternalCmd.ExecuteApp()");
						_ScriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.FileError, String.Format("Success with RunExternalCmd.ExecuteApp(): {0} {1}{2}", ExePathExpanded, ExeOptions, OutFilePath)));
						CmdStatus = SdCmdTbl.Status.Success;
					}
				}
				else if (!RunExternalCmd.ExecuteApp_S(ExePathExpanded, OutFilePath, ExeOptions, SystemView, ProcessTimeOut, _ScriptCmd.BackgroundWorker))
				{
					CmdLogEntry err_log = new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.FileError, String.Format("Error with RunExternalCmd.ExecuteApp_S(): {0} {1}", ExePathExpanded, ExeOptions));
					_ScriptCmd.Log(err_log);
					DebugLog.Current.Write(DebugLog.EntryType.Debug, "Error with RunExternalCmd.ExecuteApp_S()");
					CmdStatus = SdCmdTbl.Status.RanError;
				}
				else
				{
					ExCmdRanOk = true;
					DebugLog.Current.Write(DebugLog.EntryType.Debug, "Success with RunExternalCmd.ExecuteApp_S()");
					_ScriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.FileError, String.Format("Success with RunExternalCmd.ExecuteApp_S(): {0} {1}", ExePathExpanded, ExeOptions)));
					CmdStatus = SdCmdTbl.Status.Success;
				}
			}

            // After a failure, or when the program is missing, nothing is collected and CmdStatus
            // already holds RanError.
            if (ExCmdRanOk)
            {
                DebugLog.Current.Write(DebugLog.EntryType.Debug, "ExCmdRanOk==true");
                // Init clears OutFilePath when the options took the output path, so it is restored
                // here so that the collectors below can find the file.
                if (string.IsNullOrEmpty(OutFilePath))
                {
                    OutFilePath = _Finaloutputfilepath;
                }
                {
                    // Share matches both this test and the next one, so the output is collected as
                    // text and as a binary file.
                    if (FileDestination == CollectionDestType.SDB || FileDestination == CollectionDestType.Share)
                        {
                            DebugLog.Current.Write(DebugLog.EntryType.Debug, "CollectionDestType.SDB");
                            // SetFilePath wrapped the path in quotes, and those are removed here
                            // so that the result is a plain file path.
                            ScTextFile textFile = new ScTextFile { Path = OutFilePath.Replace("\"", ""), ExpandBy = ExpandBy.None, SystemView = SystemView.Native };
                            if (!string.IsNullOrEmpty(ViewPath))
							{
								var vtf = new ViewTextFile { Path = ViewPath };
								// Only the first configured font is applied to the text view.
								if (DisplayFonts.Count > 0)
								{
									vtf.DisplayFont = DisplayFonts[0];
								}
								textFile.Views.Add(vtf);
							}
                            ScTextFiles textFiles = new ScTextFiles { Items = { textFile }, Name = _ScriptCmd.Name };
                            // The entry is named after this command's name joined to the output
                            // file name.
                            textFiles.DirectCmd(new ObjectName(this), Name + "." + OutputFilename, _ScriptCmd);
                        }
                    if (FileDestination == CollectionDestType.SDBZ || FileDestination == CollectionDestType.Share)
                        {
                            DebugLog.Current.Write(DebugLog.EntryType.Debug, "CollectionDestType.SDBZ");
                            ScBinaryFile binFile = new ScBinaryFile();
                            binFile.Path = OutFilePath.Replace("\"", "");
                            binFile.ExpandBy = ExpandBy.None;
                            binFile.SystemView = SystemView.Native;
                            binFile.Groups = Groups;
                            if (!string.IsNullOrEmpty(DirInArchive))
                            {
                                binFile.DirInArchive = DirInArchive;
                            }
                            ScBinaryFiles binFiles = new ScBinaryFiles { Items = { binFile }, Name = _ScriptCmd.Name };

                            // Unlike the text branch, the entry name here begins with the parent
                            // collector's name.
                            binFiles.DirectCmd(new ObjectName(this), _ScriptCmd.Name + "." + OutputFilename, _ScriptCmd);
                        }
                }
            }
        }

        private bool ExeExists(String fullExePath)
        {
            FileInfoCollector _DC = new FileInfoCollector(_ScriptCmd.Db);
            try
            {
                // Quotes are trimmed because ExePathExpanded is stored quoted. Any exception
                // during lookup counts as the program not being there.
                long id = FileInfoCollector.CollectFileInfo(_ScriptCmd.Db, fullExePath.Trim(new char[] { '\"' }), SystemView);
                
                if (!FileInfo.Lookup(_ScriptCmd.Db, id).Exists)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// GetFilePath builds the exe or the filename to be used.
        /// </summary>
        /// <param name="db"> db object </param>
        /// <param name="filePath"> File path is the ExeFile name or the path to the file or null </param>
        /// <returns> returns the complete path of the exe or filename </returns>
        public string GetFilePath(Db db, string filePath)
        {
            // Expands the path according to this command's ExpandBy setting.
            return Tables.Expand.Value(db, ExpandBy, filePath);
        }

        /// <summary>
        /// Example: instPath C:\Tools and inFileName a.exe give "C:\Tools\a.exe" including the
        /// quotes; with instPath C:\Tools\ the separator is not added again and the result is the
        /// same.
        /// </summary>
        public string SetFilePath(string instPath, string inFileName)
        {
            // always start with begin quote
            string returnValue = "\"";
            returnValue += instPath;

            // insert the separator (a backslash on Windows) unless it's the last character (maybe trailing separator was stripped due to adding quote.)
            string separator = System.IO.Path.DirectorySeparatorChar.ToString();
            if (returnValue[returnValue.Length - 1] == separator[0])
            {
                returnValue += inFileName;
            }
            else
            {
                returnValue = returnValue + separator + inFileName;
            }

            // end with end quote
            returnValue += "\"";

            // strip double separator, past the leading pair of a network share path (\\server\share)
            returnValue = returnValue.Substring(0, 2) + returnValue.Substring(2).Replace(separator + separator, separator);
            return returnValue;
        }

        /// <summary>
        /// Init does checks for invalid inputs
        /// </summary>
        /// <param name="scriptCmd"></param>
        /// <returns></returns>
        bool Init(Collector scriptCmd)
        {
            _ScriptCmd = scriptCmd;

            // Registration must pass before anything else; a failure there has already set
            // RanError and logged it.
            if (!IsRegistered()) { return false; } //Check registry keys if needed

            Product = _ScriptCmd.ShortName; //In order to build path for prodguid

            DebugLog.Current.Write(DebugLog.EntryType.Debug, "Product : " + Product);
            // Sets ExePathExpanded from ExePath. A failed expansion leaves it empty, which the
            // check below catches.
            ExpandFilename();
            // The output path is quoted, for example "<temp>\out.txt", so that it can be put
            // straight into a command line.
            _Finaloutputfilepath = OutputFilename == " " ? string.Empty : SetFilePath(App.Current.PrivateTempDir, OutputFilename);
            OutFilePath = _Finaloutputfilepath; // Ideally, we should not have two variables for OutFilePath.
            // The %OUTPUTFILENAME% token is matched in any case and replaced by the output path; the
            // other arguments reach the program as given.
            if (!string.IsNullOrEmpty(ExeOptions) && ExeOptions.ToUpper().Contains("%OUTPUTFILENAME%"))
            {
                // A match evaluator is used so that characters such as $ in the path are inserted
                // literally rather than read as substitution syntax. The output path is then
                // cleared, so that the runner receives it only through the options.
                ExeOptions = Regex.Replace(ExeOptions, "%OUTPUTFILENAME%", m => OutFilePath, RegexOptions.IgnoreCase);
                OutFilePath = string.Empty;
            }
            // this happens prior to this call, but it's safe to do again..
            if (String.IsNullOrEmpty(ExePathExpanded))
            {
                DebugLog.Current.Write(DebugLog.EntryType.Debug, "ExePathExpand failed." + ExePathExpanded);
                CmdLogEntry log_error = new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.FileError, "ExePathExpand Failed: " + ExePathExpanded);
                _ScriptCmd.Log(log_error);
                CmdStatus = SdCmdTbl.Status.RanError;
                return false;
            }
            string path = ExePathExpanded;
            // Turns the expanded folder into the quoted full program path; ExeExists and the
            // runners use this value.
            ExePathExpanded = SetFilePath(path, ExeName);
            DebugLog.Current.Write(DebugLog.EntryType.Debug, "ExePathExpanded with quotations & filename : " + ExePathExpanded);
            return true;
        }
        private void ExpandFilename()
        {
            // Registry-based expansion goes through the local ExpandFromReg; every other mode goes
            // through the table expander. Both receive the row id and object name for their own
            // error logging.
            if (ExpandBy == ExpandBy.Reg || ExpandBy == ExpandBy.RegAll)
            {
                ExePathExpanded = Diag.Os.ExpandFromReg.Value(_ScriptCmd.Db, ExpandBy, ExePath, _ScriptCmd.RowId, new ObjectName(this));//Handling of error is not required as it is already done in this method.
            }
            else
            {
                ExePathExpanded = Tables.Expand.Value(_ScriptCmd.Db, ExpandBy, ExePath, _ScriptCmd.RowId, new ObjectName(this)); //error is logged inside tables (dll) lib.
            }
        }
        private bool IsRegistered()
        {
            // A RanError result from registration stops Init before any path is built.
            if (Register(_ScriptCmd, new ObjectName(this), CmdStatus) == SdCmdTbl.Status.RanError)
            {
                _ScriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.FileError, "this.Register(scriptCmd, new ObjectName(this), _CmdStatus) == SdCmdTbl.Status.RanError)"));
                DebugLog.Current.Write(DebugLog.EntryType.Debug, "this.Register(scriptCmd, new ObjectName(this), _CmdStatus) == SdCmdTbl.Status.RanError)");
                CmdStatus = SdCmdTbl.Status.RanError;
                return false;
            }
            return true;
        }
    }
}
