using System;
using System.Runtime.InteropServices;
using System.IO;

namespace Alvovio.Help
{
    /// <summary>
    /// The only real form of API exposure is currently DLLImports 
    /// </summary>
    class Win32ResourceLoader : IDisposable
    {
        /// <summary>
        /// Handle to the dll that we are loading the resources from
        /// </summary>
        private IntPtr _hMod;

        #region Imports

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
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
        /// Dispose has been called
        /// </summary>
        public virtual void Dispose()
        {
            Close();
        }


        /// <summary>
        /// Open a handle to the dll whose resources we will be looking at
        /// </summary>
        public bool Open(string dllFile)
        {
            // Load the required dll into our address space
            this._hMod = LoadLibraryEx(dllFile, IntPtr.Zero, 2);

            if (IntPtr.Zero == this._hMod)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Close any opened handles to dlls that we have
        /// </summary>
        public void Close()
        {
            if (IntPtr.Zero != this._hMod)
            {
                // Clearing the handle afterwards makes repeated Close or Dispose calls harmless.
                FreeLibrary(this._hMod);
                this._hMod = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Read in the actual data 
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public MemoryStream GetRCData(int resourceId)
        {
            if (IntPtr.Zero == this._hMod)
            {
                throw new Exception("Handle to module not valid");
            }

            // Type 10 is RT_RCDATA.
            IntPtr hRes = FindResource(this._hMod, resourceId, 10);
            // A zero handle from a missing resource is not checked here; the sizes and pointers
            // that follow depend on the lookup succeeding.
            uint size = SizeofResource(this._hMod, hRes);
            IntPtr ptr = LoadResource(this._hMod, hRes);

            // Read the whole thing into memory
            byte[] bigArray = new byte[size];
            // Copies the data into managed memory, so the stream stays readable after the module
            // is freed.
            Marshal.Copy(ptr, bigArray, 0, (int)size);

            return new MemoryStream(bigArray);
        }

    }
}
