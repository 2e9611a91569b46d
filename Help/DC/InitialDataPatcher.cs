using System.IO;
using System.Net;

using Alvovio.Diag.Framework;
using Alvovio.Help.Globals;

namespace Alvovio.Help.DC
{
    /// <summary>
    /// Fetches the data update file while the start-up collection runs, then applies it to the new
    /// report database: the file holds tables as XML, inserted the way CreateDb inserts its data
    /// files. An OS may register a class derived from this one.
    /// </summary>
    public class InitialDataPatcher
    {
        System.Threading.Tasks.Task<string> _Check;

        /// <summary>
        /// With disableUpdate nothing is fetched and no update is applied.
        /// </summary>
        public virtual void BeginUpdateCheck(string url, bool disableUpdate)
        {
            if (disableUpdate)
            {
                _Check = System.Threading.Tasks.Task.FromResult<string>(null);
                return;
            }
            _Check = System.Threading.Tasks.Task.Run(() =>
            {
                string file = Path.Combine(SymHelpProperties.Current.PrivateTempDir.Path, "sdupdate.dat");
                using (var web = new WebClient())
                {
                    web.DownloadFile(url, file);
                }
                return file;
            });
        }

        /// <summary>
        /// True when the update file arrived within timeout_ms; a failed fetch gives false.
        /// </summary>
        public virtual bool WaitForUpdateCheckToFinish(int timeout_ms)
        {
            try
            {
                return _Check.Wait(timeout_ms) && _Check.Result != null;
            }
            catch
            {
                return false;
            }
        }

        public virtual void ApplyUpdate(Db db)
        {
            XmlToSql.InsertXml(db, _Check.Result);
        }
    }
}
