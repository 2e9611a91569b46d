/*
 * Loads a Win32 module by file name and copies its RCDATA resources into memory streams. Open must
 * succeed before GetRCData is called, and Close or Dispose frees the module. The handle is zeroed
 * afterwards, so freeing twice does nothing. Each resource is copied into a managed array, so the
 * returned streams stay usable after the module is freed.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace Alvovio.Help
{
    //This class opens a Win32 DLL module and access the resources within(eg.RC data)
    internal class Win32ResourceLoader : IDisposable
    {
        // Hinstance of the loaded dll file
        private IntPtr _hMod;

        #region kernel32.dll function prototype declarations

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags); 
     
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool FreeLibrary(IntPtr hModule); 
     
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hModule); 

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr FindResource(IntPtr hModule, int lpName, int lpType); 
     
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr LoadResource(IntPtr hModule, IntPtr hResInfo); 
     
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern uint SizeofResource(IntPtr hModule, IntPtr hResInfo);

        #endregion

        /// <summary>
        /// Dispose only closes, so a using block frees the module.
        /// </summary>
        public virtual void Dispose()
        {
            this.Close();
        }

        public bool Open(string dllFile)
        {
            //Open the module
            _hMod = Win32ResourceLoader.LoadLibraryEx(dllFile, IntPtr.Zero, 0x00000002);

            // A zero handle means the load failed; the caller gets false, and GetRCData throws
            // until an Open succeeds.
            if (IntPtr.Zero == _hMod)
                return false;

            return true;
        }

        public void Close()
        {
            if (IntPtr.Zero != _hMod)
            {
                bool bo = Win32ResourceLoader.FreeLibrary(_hMod);
                _hMod = IntPtr.Zero;
            }
        }

        public MemoryStream GetRCData(int resourceId)
        {
            // Throws if Open was never called, failed, or Close has already run.
            if (IntPtr.Zero == _hMod)
                throw new System.Exception("Handle to module not valid");

            //Locate resource
            int RT_RCDATA = 10;
            int resType = RT_RCDATA;

            IntPtr hResInfo = Win32ResourceLoader.FindResource(_hMod, resourceId, resType);

            //Load the contents of the file and return them.
            uint resourceSize = Win32ResourceLoader.SizeofResource(_hMod, hResInfo);
            IntPtr resourceHGlobal = Win32ResourceLoader.LoadResource(_hMod, hResInfo);

            // The buffer is sized from SizeofResource, so the copy below takes the whole resource.
            byte[] resContents = new byte[resourceSize];

            System.Runtime.InteropServices.Marshal.Copy(resourceHGlobal, resContents, 0, (int)resourceSize);

            return new MemoryStream(resContents);
        }
    }
}
