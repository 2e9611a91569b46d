/*
 * Collects several service-user temp directory items through the shared directory-collector base,
 * and Run passes straight through to it.
 */
using System.Windows.Markup;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    public class ScServiceUserTempDirs : DirCollectorBase<ScServiceUserTempDir, ViewMultiDir, ViewDirectory>    
    {
        public override SdCmdTbl.Status Run()
        {
            return base.Run();
        }
    }
}
