/*
 * Each Java command configures the shared Java IPC server's client process with its settings, then
 * starts that server before use.
 */
using Alvovio.Help;

namespace Alvovio.Diag.Framework.Ipc
{
    public abstract class IpcCmdJava : IpcCmd
    {
        protected IpcCmdJava(JdbcSettingsDotNet jdbcSettingsDotNet)
            : base(IpcServer<IpcServerJava>.Current)
        {
            ((IpcClientProcessJava)IpcServer<IpcServerJava>.Current.IpcClientProcess).SetJava(jdbcSettingsDotNet);
            IpcServer<IpcServerJava>.Current.Start();
        }
    }
}
