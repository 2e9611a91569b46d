using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// A safe-mode fix (the agent tools' remote-session dialog is one) is written to the report
    /// before the reboot, and the program relaunched in safe mode runs it with its data.
    /// </summary>
    [Collection("App.Current")]
    public class AutofixInSafemodeTests
    {
        public class TargetData : DbVarClass<TargetData>
        {
            protected override string Dll { get { return "Alvovio.Tests.dll"; } }
            public string Target { get; set; }
        }

        public class RecordingFix : AutofixInSafemode<TargetData>
        {
            public static string Ran;
            public override void Fix() { Ran = AutofixId + ":" + FixData.Target; }
        }

        [Fact]
        public void RelaunchInSafeModeRunsTheFixWrittenBeforeTheReboot()
        {
            SdbFile sdb = QuietReport.Start();
            using (Db db = sdb.OpenDb())
            {
                new AutofixInSafemode<TargetData, RecordingFix>
                {
                    DataForFix = new TargetData { Target = "LMI" },
                    AutoFix = new RecordingFix { AutofixId = "Autofix_LMIConnect" }
                }.Write(db);
            }
            RecordingFix.Ran = null;

            // A plain relaunch runs no fix.
            new StartupSymHelp(Program.Start(new[] { "/relaunch", sdb.FileNameInTemp })).RunAutofixInSafemode();
            Assert.Null(RecordingFix.Ran);

            new StartupSymHelp(Program.Start(new[] { "/relaunchsafemode", sdb.FileNameInTemp })).RunAutofixInSafemode();
            Assert.Equal("Autofix_LMIConnect:LMI", RecordingFix.Ran);
        }
    }
}
