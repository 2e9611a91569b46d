/*
 * Runs gpresult.exe in the background with an argument supplied by a subclass, then stores the
 * resulting output file in the Db as a viewable text or HTML record. RunBackground calls
 * TryCreate, which sets OutputFile in the private temp directory, launches the tool and asks the
 * subclass to validate the captured output. The validation result and any exception are kept in
 * fields. RunPostBackground reads those fields, so it must run after RunBackground: it reports a
 * stored exception, passes on a result that is not Successful, or calls Collect to store the file.
 */
using System;
using System.IO;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Path = System.IO.Path;
using Process = Alvovio.Diag.Framework.WinApi.Process;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Script that collects the GroupPolicy in a format specified by the caller.
    /// </summary>
    public abstract class ScGroupPolicy : BackgroundCollector
    {
        /// <summary>
        /// Shared view path for both the collected output view and any exception view written by
        /// this class.
        /// </summary>
        private const string ViewPath = "Permissions_LT\\GroupPolicy_LT";

        private readonly OutputOption _outputType;
        private bool _isFileOutputValid;
        private Exception _CollectException;

        /// <summary>
        /// Stays null until TryCreate runs; Collect depends on it being set.
        /// </summary>
        protected string OutputFile { get; private set; }

        public override string ProgressOperation
        { get { return ProgressTitle.Translate(); } }

        public override bool IsOptional
        { get { return true; } }

        protected abstract String ProgressTitle { get; }
        protected abstract String OutputFilename { get; }
        protected abstract String CmdParameter { get; }
        /// <summary>
        /// When true, OutputFile is passed to gpresult as a second argument after CmdParameter;
        /// otherwise only CmdParameter is passed.
        /// </summary>
        protected abstract Boolean IsFileCmdParameter { get; }
        /// <summary>
        /// Receives the text captured from gpresult and decides whether the output file is
        /// collected later.
        /// </summary>
        protected abstract Boolean IsValidOutput(String result);

        protected ScGroupPolicy(OutputOption outputType)
        {
            _outputType = outputType;
        }

        public enum OutputOption
        {
            Text,
            Html,
            Xml
        }

        public override SdCmdTbl.Status RunPreBackground()
        {
            return SdCmdTbl.Status.Successful;
        }

        public override SdCmdTbl.Status RunBackground()
        {
            ResetProgress(_Type: ProgressModeType.Determinate, _Operation: ProgressOperation);
            try
            {
                _isFileOutputValid = TryCreate();
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so that it is not stored as a collection failure.
                throw;
            }
            catch (Exception _Exception)
            {
                // Other exceptions are kept for RunPostBackground, which reports them and writes
                // an exception view.
                _CollectException = _Exception;
                return SdCmdTbl.Status.Failed;
            }
            // A failed validation maps to Error, which RunPostBackground passes straight through
            // without collecting anything.
            return (_isFileOutputValid) ? SdCmdTbl.Status.Successful : SdCmdTbl.Status.Error;
        }

        public override SdCmdTbl.Status RunPostBackground(SdCmdTbl.Status background_result)
        {
            if (_CollectException != null)
            {
                _CollectException.ReportTo(ReportException.To.Both, Db);
                new ExceptionView(_CollectException, new ObjectName(this), ViewPath).Write(Db);
                return SdCmdTbl.Status.Failed;
            }
            else if (background_result != SdCmdTbl.Status.Successful)
            {
                return background_result;
            }

            try
            {
                // The status returned by Collect is ignored; success here depends only on Collect
                // not throwing.
                if (_isFileOutputValid)
                    Collect();
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception _Exception)
            {
                _Exception.ReportTo(ReportException.To.Both, Db);
                new ExceptionView(_Exception, new ObjectName(this), ViewPath).Write(Db);
                return SdCmdTbl.Status.Failed;
            }
            return SdCmdTbl.Status.Successful;
        }

        private Boolean TryCreate()
        {
            OutputFile = Path.Combine(App.Current.PrivateTempDir, OutputFilename);

            Process.LaunchFlags _Flags = Process.LaunchFlags.CreateNoWindow |
                                         Process.LaunchFlags.UseShellExecute;
            // For example, with IsFileCmdParameter true the arguments are CmdParameter followed by
            // the full temp path of OutputFilename.
            String[] _Parms = (IsFileCmdParameter)
                ? new String[] {CmdParameter, OutputFile}
                : new String[] {CmdParameter};

            String _Result = Process.LaunchAndCaptureOutput(@"gpresult.exe",
                                                          _Parms,
                                                          _Flags,
                                                          worker:BackgroundWorker2,
                                                          pollParent:true);
            // The worker is checked for cancellation after the launch returns and before the
            // captured output is validated.
            this.CheckForCancel();
            return IsValidOutput(_Result);
        }

        /// <summary>
        /// The format is Html when the output option is Html or the file has an ".html" extension,
        /// in any case. Everything else, including Xml output, is stored as Text.
        /// </summary>
        private SdCmdTbl.Status Collect()
        {
            FormatType _FileFormatType = FormatType.Text;
            if (_outputType == OutputOption.Html || OutputFile.ToLowerInvariant().EndsWith(".html"))
                _FileFormatType = FormatType.Html;

            FileInfoCollector _FileInfoCollector = new FileInfoCollector(Db);

            Int64 _FileId = new TextFileCollector (OutputFile, SystemView.Unrestricted, 
                _FileFormatType).Collect(Db, _FileInfoCollector);

            // A zero file id skips writing the view, yet the method still reports Successful.
            if (_FileId != 0)
            {
                var _VfOut = new ViewTextFile
                {
                    FileId = _FileId,
                    Format = _FileFormatType,
                    Path = ViewPath,
                    Source = new ObjectName()
                };
                _VfOut.Write(Db);
            }
            return SdCmdTbl.Status.Successful;
        }
    }
}
