using Alvovio.Diag;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The start of a quiet run (Program.Start, then StartupSymHelp.Init as Program.CollectSilent does),
    /// and a new report made from the template that becomes the user's report.
    /// </summary>
    static class QuietReport
    {
        public static SdbFile Start()
        {
            new StartupSymHelp(Program.Start(new[] { "/quite" })).Init();
            SdbFile sdb = SdbFile.Create();
            Assert.NotNull(sdb);
            UserSdb.Current.Sdb = sdb;
            return sdb;
        }
    }
}
