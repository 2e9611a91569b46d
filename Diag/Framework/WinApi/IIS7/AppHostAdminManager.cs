/*
 * Wraps the IIS application host admin COM object, which the constructor creates by CLSID and
 * Dispose releases. GetAdminSection forwards to it and returns null on any exception, including
 * when the as-cast left the field null.
 */
namespace Alvovio.Diag.Framework.WinApi.IIS7
{
    using System;
    using System.Runtime.InteropServices;

    public sealed class AppHostAdminManager : IDisposable
    {
        private IAppHostAdminManager itc;

        public AppHostAdminManager()
        {
            itc = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("228fb8f7-fb53-4fd5-8c7b-ff59de606c5b"))) as IAppHostAdminManager;
        }
        public IAppHostElement GetAdminSection(string SectionName, string Path) 
        {
            try {
                return itc.GetAdminSection(SectionName, Path);
            } catch {
                return null;
            }
        }

        public void Dispose()
        {
            if (itc != null)
            {
                Marshal.ReleaseComObject(itc);
                // Clearing the field makes a second Dispose skip the release.
                itc = null;
            }
            GC.SuppressFinalize(this);
        }
    }
}
