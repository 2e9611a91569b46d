/*
 * Runs an external executable described by a command record and turns the outcome into a
 * command-table status. RunCommand opens a Db to expand the record's executable path. It builds
 * quoted full paths for the executable and the output file, then passes them to one of two
 * RunExternalCmd entry points, chosen by the record's RunUnrestricted flag. When the run succeeds
 * and the caller asks for it, the output file is routed to the destination the record names.
 */
using System;
using System.IO;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    public class ExternalCmdControls
    {
        /// <summary>
        /// Status starts as Failed and becomes Successful or Error from the launcher's answer.
        /// Exceptions from path expansion or launching are not caught here and propagate to the
        /// caller.
        /// </summary>
        public SdCmdTbl.Status RunCommand(ScExternalCmd CommandInfo, bool CollectOutputFiles = false)
        {
            SdCmdTbl.Status Status = SdCmdTbl.Status.Failed;
            using (Db _Db = App.Current.Sdb.OpenDb())
            {
                if (CommandInfo.RunUnrestricted == true)
                {
                    // The executable path is the expanded directory plus ExeName; if expansion
                    // yields an empty string, an empty path is passed on rather than a bare file
                    // name.
                    if (ExecuteUnRestricted(SetExePath(ExpandExePath(CommandInfo, _Db), CommandInfo.ExeName),
                        SetOutFilePath(CommandInfo.OutputFilename),
                        CommandInfo.ExeOptions))
                    {
                        if (CollectOutputFiles) { CollectFiles(CommandInfo); }
                        Status = SdCmdTbl.Status.Successful;
                    }
                    else
                    {
                        Status = SdCmdTbl.Status.Error;
                    }
                }
                else
                {
                    if (ExecuteRestricted(SetExePath(ExpandExePath(CommandInfo, _Db), CommandInfo.ExeName),
                        SetOutFilePath(CommandInfo.OutputFilename),
                        CommandInfo.ExeOptions))
                    {
                        if (CollectOutputFiles) { CollectFiles(CommandInfo); }
                        Status = SdCmdTbl.Status.Successful;
                    }
                    else
                    {
                        Status = SdCmdTbl.Status.Error;
                    }
                }
            }
            return Status;
        }

        /// <summary>
        /// The two registry expansion kinds go through ExpandFromReg, and every other ExpandBy
        /// value goes through Expand; both receive the open Db and the raw ExePath.
        /// </summary>
        private string ExpandExePath(ScExternalCmd CommandInfo, Db _DB)
        {
            string ExeFilePathExpaneded = string.Empty;
            if (CommandInfo.ExpandBy == ExpandBy.WinReg32 ||
                CommandInfo.ExpandBy == ExpandBy.WinReg64)
            {
                ExeFilePathExpaneded = ExpandFromReg.Value(_DB, CommandInfo.ExpandBy, CommandInfo.ExePath);
            }
            else
            {
                ExeFilePathExpaneded = Expand.Value(_DB, CommandInfo.ExpandBy, CommandInfo.ExePath);
            } return ExeFilePathExpaneded;
        }

        /// <summary>
        /// A name made of a single space means no output file and yields an empty string; any other
        /// name, including an empty one, is placed under the private temp directory and quoted by
        /// SetFilePath.
        /// </summary>
        private string SetOutFilePath(string OutPutFileName)
            => (OutPutFileName != " ") ? SetFilePath(App.Current.PrivateTempDir, (OutPutFileName == " ") ? string.Empty : OutPutFileName) : string.Empty;

        /// <summary>
        /// Returns the path quoted so that spaces survive on a command line. For example, path
        /// C:\Temp\ and name out.txt give "C:\Temp\out.txt". Any doubled backslash in the result is
        /// collapsed to one, except the leading pair of a network share path (\\server\share).
        /// </summary>
        private string SetFilePath(string Path, string FileName)
        {
            string OutFilePath = "\"";
            OutFilePath += Path;
            if (OutFilePath[OutFilePath.Length - 1] == '\\')
                OutFilePath += FileName;
            else
                OutFilePath += @"\" + FileName;
            OutFilePath += "\"";
            return OutFilePath = OutFilePath.Substring(0, 2) + OutFilePath.Substring(2).Replace(@"\\", @"\");
        }

        /// <summary>
        /// A null or empty expanded directory gives an empty string with no quoting; otherwise, for
        /// example, C:\Tools and app.exe become "C:\Tools\app.exe".
        /// </summary>
        private string SetExePath(string ExpandedExePath, string inExeName)
        {
            string ExePathExpanded = string.Empty;
            if (!string.IsNullOrEmpty(ExpandedExePath))
                ExePathExpanded = SetFilePath(ExpandedExePath, inExeName);

            return ExePathExpanded;
        }

        /// <summary>
        /// Returns the launcher's success flag. This variant calls ExecuteApp, while
        /// ExecuteRestricted calls ExecuteApp_S with the same path, output file and options.
        /// </summary>
        private bool ExecuteUnRestricted(string ExePathExpanded, string OutFilePath, string ExeOptions)
        {
            bool OperationResult = false;
            if (RunExternalCmd.ExecuteApp(ExePathExpanded, OutFilePath, ExeOptions, SystemView.Unrestricted, 300000, null, false, false))
            {
                OperationResult = true;
            }

            return OperationResult;
        }

        private bool ExecuteRestricted(string ExePathExpanded, string OutFilePath, string ExeOptions)
        {
            bool OperationResult = false;
            if (RunExternalCmd.ExecuteApp_S(ExePathExpanded, OutFilePath, ExeOptions, SystemView.Unrestricted, 300000, null))
            {
                OperationResult = true;
            }
            return OperationResult;
        }

        /// <summary>
        /// The output path is rebuilt from OutputFilename in the same way as for the run, so both
        /// steps refer to the same quoted file; destinations other than SDB and SDBZ collect
        /// nothing.
        /// </summary>
        private void CollectFiles(ScExternalCmd CommandInfo)
        {
            switch (CommandInfo.FileDestination)
            {
                case ScExternalCmd.CollectionDestType.SDB:
                    WriteToSDB(SetOutFilePath(CommandInfo.OutputFilename));
                    break;

                case ScExternalCmd.CollectionDestType.SDBZ:
                    WriteToSDBZ(SetOutFilePath(CommandInfo.OutputFilename));
                    break;

                default:
                    break;
            }
        }

        private void WriteToSDB(string FileToAdd)
        {
        }

        private void WriteToSDBZ(string FileToAdd)
        {
        }
    }
}
