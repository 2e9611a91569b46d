using System.Text;
using Alvovio.Diag.Framework;
using Alvovio.Help.Startup;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Os.Startup
{
    /// <summary>
    /// The Windows start-up work, run in the background on a new or reopened report before the
    /// plug-ins load: the report records the machine's ANSI code page as AnsiCodePageMap, the
    /// characters of bytes 128-255, by which its ANSI text is read on any machine
    /// (AnsiConversionEncoding).
    /// </summary>
    public class StartupForWinOs : IStartupForOs
    {
        public void BackgroundInit()
        {
            var map = new StringBuilder(128);
            for (int b = 128; b < 256; ++b)
            {
                // A lead byte of a double-byte code page decodes to nothing alone: '?' as the map's default.
                string c = Encoding.Default.GetString(new[] { (byte)b });
                map.Append(c.Length == 1 ? c[0] : '?');
            }
            using (Db db = Globals.UserSdb.Current.OpenDb())
                DbVar.Set(db, "AnsiCodePageMap", map.ToString(), new ObjectName(this));
        }
    }
}
