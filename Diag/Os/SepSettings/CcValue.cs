/*
 * CcValue is the managed form of one setting: its name, type, text form and length. CcValue<T>
 * fetches one named value of type T from a native path. TryGet asks the library for the type that
 * T reports, checks the result block, then decodes it by T's class name, and Dispose frees the
 * native block. The decoded Value is a managed copy and stays usable after Dispose.
 */
using System;
using System.Runtime.InteropServices;
using Alvovio.Diag.Framework;


namespace Alvovio.Diag.Os.SepSettings
{
    public abstract class CcValue
    {
        [DllImport("StLibC2.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern void DeleteCcValue(IntPtr intPtr);

        public abstract CcDto.CcValueType Type { get; }

        public abstract string AsString { get; }

        /// <summary>
        /// Settable so that JSON deserialization can fill it through the parameterless constructor.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// CcCollect uses this to report the size of blacklisted values.
        /// </summary>
        public abstract int Len { get; }

        /// <summary>
        /// For json deserialization
        /// </summary>
        protected CcValue()
        {
        }

        protected CcValue(string name)
        {
            Name = name;
        }
    }
    public class CcValue<T> : CcBase where T : CcValue, new()
    {
        private readonly string _name;
        public T Value { get; set; }

        public CcValue(string path, string name) : base(path)
        {
            _name = name;
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposable || IsDisposed)
            {
                return;
            }
            Framework.DebugLog.Current.Write(Framework.DebugLog.EntryType.Entry, DebugMesg(string.Empty));
            // Frees whatever GetCcValue returned, including failed results.
            CcValue.DeleteCcValue(IntPtr);
            IsDisposed = true;
            Framework.DebugLog.Current.Write(Framework.DebugLog.EntryType.Exit, DebugMesg(string.Empty));
        }

        public bool TryGet(Db db)
        {
            SepIsolateIni.Copy(db);
            return TryGet();
        }

        private bool TryGet()
        {
            // Only the first call reaches native code. Later calls return the stored outcome and
            // keep the first Value.
            if (IsTryGet != null)
            {
                return IsTryGet.Value;
            }
            Framework.DebugLog.Current.Write(Framework.DebugLog.EntryType.Entry, DebugMesg(string.Empty));
            // Only the Type of this throwaway instance is used, to tell the library which type to
            // return; the new() constraint exists for this.
            CcValue inferValue = new T();
            if (inferValue.Type == CcDto.CcValueType.None)
            {
                Error = "Unable to convert type to a ccSetting Type";
                Framework.DebugLog.Current.Write(Framework.DebugLog.EntryType.Error,
                    DebugMesg(Error));
                return Return();
            }
            CcDto.CcValue intPtrParam = GetValue(Path, _name, inferValue.Type);

            if (!intPtrParam.IsOk)
            {
                Error = intPtrParam.ErrorMsg;
                Framework.DebugLog.Current.Write(Framework.DebugLog.EntryType.Error, 
                    DebugMesg(Error));
                return Return();
            }
            
            // Decoding goes by T's class name, so CcFileTime, whose Type is ULong, is read through
            // AsEPochDate rather than AsULong. A tag mismatch leaves Value null.
            CcDto.CcPtr ptr = (CcDto.CcPtr)Marshal.PtrToStructure(intPtrParam.Ptr, typeof(CcDto.CcPtr));
            switch (typeof(T).Name)
            {
                case nameof(CcString):
                    Value = ptr.AsString() as T;
                    break;
                case nameof(CcDword):
                    Value = ptr.AsDword() as T;
                    break;
                case nameof(CcULong):
                    Value = ptr.AsULong() as T;
                    break;
                case nameof(CcFileTime):
                    Value = ptr.AsEPochDate() as T;
                    break;
                case nameof(CcBinary):
                    Value = ptr.AsBinary() as T;
                    break;
            }
            Framework.DebugLog.Current.Write(Framework.DebugLog.EntryType.Exit, DebugMesg(string.Empty));
            return Return();
        }

        private CcDto.CcValue GetValue(string path, string name, CcDto.CcValueType type)
        {
            // Stored before marshaling so that Dispose can free the block even when IsOk is false.
            IntPtr = GetCcValue(path, name, type);
            return (CcDto.CcValue)Marshal.PtrToStructure(IntPtr, typeof(CcDto.CcValue));
        }

        private string DebugMesg(string prefixMesg)
        {
            return $"{prefixMesg} CcValue for path: {Path}, Name: {_name}";
        }
    }
}
