/*
 * Bridges managed code to the Volume Shadow Copy API. A native object property block is laid out
 * as an Int32 type at offset 0 and a union at offset 8, holding either a snapshot or a provider
 * structure. VssObjectPropMarshaler converts between that block and VssObjectProp in both
 * directions. VssObjectProp keeps both structures but exposes only the one that matches its Type.
 * VssObjectProp(IntPtr) and AllocateMemoryBlock let callers read a native block directly or
 * allocate one. VssBackupComponents obtains an IVssBackupComponents instance from vssapi.dll and
 * checks it with QueryInterface before returning it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Security.Permissions;
#region VssApi

namespace Alvovio.Diag.Framework.WinApi.VssApi
{
    public class VssObjectPropMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// Created lazily by GetInstance and shared by every caller, including the
        /// VssObjectProp(IntPtr) constructor.
        /// </summary>
        private static VssObjectPropMarshaler marshaler;
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            VssObjectType objType = (VssObjectType)Marshal.ReadInt32(pNativeData);
            // The union begins 8 bytes in. ToInt64 keeps the pointer arithmetic correct on both
            // 32-bit and 64-bit processes.
            IntPtr datapoint = new IntPtr(pNativeData.ToInt64() + 8);

            switch (objType)
            {
                // Snapshot and SnapshotSet share the snapshot layout; Provider uses the provider
                // layout; any other type yields an object with only Type set and zeroed
                // structures.
                case VssObjectType.Snapshot:
                case VssObjectType.SnapshotSet:
                    VssSnapshotProp objSnap = (VssSnapshotProp)Marshal.PtrToStructure(datapoint, typeof(VssSnapshotProp));
                    return new VssObjectProp(objType, objSnap);
                case VssObjectType.Provider:
                    VssProviderProp objProv = (VssProviderProp)Marshal.PtrToStructure(datapoint, typeof(VssProviderProp));
                    return new VssObjectProp(objProv);
                default:
                    return new VssObjectProp(objType);
            }
        }

        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        public IntPtr MarshalManagedToNative(object managedObj)
        {
            // A null managedObj throws NullReferenceException from GetType before this check runs.
            if (typeof(VssObjectProp).IsAssignableFrom(managedObj.GetType()) == false)
                throw new ArgumentException("Cannot convert object to VssObjectProp");

            VssObjectProp prop = (VssObjectProp)managedObj;
            int bufferSize = GetNativeDataSize();
            IntPtr mem = Marshal.AllocCoTaskMem(bufferSize);

            // Zero-filling leaves bytes 4 to 7 and any unused union bytes at zero, so a type with
            // no structure yields an all-zero union.
            for (int i = 0; i < bufferSize; i++)
                Marshal.WriteByte(mem, i, 0);

            IntPtr dataPtr = new IntPtr(mem.ToInt64() + 8);

            Marshal.WriteInt32(mem, (int)prop.Type);

            switch (prop.Type)
            {
                case VssObjectType.Snapshot:
                case VssObjectType.SnapshotSet:
                    // fDeleteOld is false because the memory is freshly allocated and holds no
                    // earlier structure to free.
                    Marshal.StructureToPtr(prop.Snap, dataPtr, false);
                    break;
                case VssObjectType.Provider:
                    Marshal.StructureToPtr(prop.Prov, dataPtr, false);
                    break;
            }

            // The caller owns this block and releases it through CleanUpNativeData.
            return mem;
        }

        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        public void CleanUpNativeData(IntPtr pNativeData)
        {
            // Expects memory from AllocCoTaskMem, as returned by MarshalManagedToNative or
            // AllocateMemoryBlock.
            Marshal.FreeCoTaskMem(pNativeData);
        }

        /// <summary>
        /// Managed results need no explicit release, so this is left empty.
        /// </summary>
        public void CleanUpManagedData(Object managedObj)
        {
        }

        public int GetNativeDataSize()
        {
            return VssObjectProp.Size;
        }

        /// <summary>
        /// The cookie is ignored; every call returns the same instance.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            if (marshaler == null)
                marshaler = new VssObjectPropMarshaler();
            return marshaler;
        }
    }

    public class VssObjectProp
    {
        public VssObjectType Type;
        // Object properties:

        // Snapshot properties - Type = SnapShotObject
        private VssSnapshotProp _Snap;

        /// <summary>
        /// Throws InvalidOperationException unless Type is Snapshot or SnapshotSet.
        /// </summary>
        public VssSnapshotProp Snap
        {
            get
            {
                switch (Type)
                {
                    case VssObjectType.Snapshot:
                    case VssObjectType.SnapshotSet:
                        return _Snap;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        // Provider Properties - Type = Provider
        private VssProviderProp _Prov;
        /// <summary>
        /// Throws InvalidOperationException unless Type is Provider.
        /// </summary>
        public VssProviderProp Prov
        {
            get
            {
                switch (Type)
                {
                    case VssObjectType.Provider:
                        return _Prov;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Overall size of this structure - including
        /// the larger of the two types of properties (snapshot and provider)
        /// </summary>
        public static int Size
        {
            // In a 64-bit process this is 4 + 4 + max(128, 72) = 136 bytes; in a 32-bit process it
            // is 4 + 4 + max(96, 60) = 104 bytes.
            get { return 4 + 4 + Math.Max(VssSnapshotProp.Size, VssProviderProp.Size); }
        }


        /// <summary>
        /// Each constructor fills both structures, so the inactive one is zero-initialized rather
        /// than left unset.
        /// </summary>
        public VssObjectProp(VssProviderProp prop)
        {
            Type = VssObjectType.Provider;
            _Prov = prop;
            _Snap = new VssSnapshotProp();
        }

        public VssObjectProp(VssObjectType type, VssSnapshotProp prop = new VssSnapshotProp())
        {
            Type = type;
            _Prov = new VssProviderProp();
            _Snap = prop;
        }

        public VssObjectProp()
        {
            Type = VssObjectType.None;

            _Prov = new VssProviderProp();
            _Snap = new VssSnapshotProp();
        }

        /// <summary>
        /// Allocate the memory block to be imported into the native library w/ default values
        /// </summary>
        /// <returns></returns>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        public static IntPtr AllocateMemoryBlock()
        {
            // The block is zeroed, and the caller owns it until passing it to
            // VssObjectProp(IntPtr) or CleanUpNativeData, either of which frees it.
            int size = Size;
            IntPtr mem = Marshal.AllocCoTaskMem(size);

            for (int i = 0; i < size; i++)
                Marshal.WriteByte(mem, i, 0);

            return mem;
        }

        public VssObjectProp(IntPtr pNativeData)
        {
            // A null pointer produces an object of type None without reading or freeing anything.
            if (pNativeData.ToInt64() == 0)
            {
                this.Type = VssObjectType.None;

                _Prov = new VssProviderProp();
                _Snap = new VssSnapshotProp();
                return;
            }
            // The block is read and then freed, so pNativeData must come from CoTaskMem allocation
            // and must not be used after this constructor.
            VssObjectProp outProp = (VssObjectProp)VssObjectPropMarshaler.GetInstance(null).MarshalNativeToManaged(pNativeData);
            VssObjectPropMarshaler.GetInstance(null).CleanUpNativeData(pNativeData);
            this.Type = outProp.Type;
            this._Prov = outProp._Prov;
            this._Snap = outProp._Snap;
        }
    }

    /// <summary>
    /// Sequential layout with a Unicode charset makes the LPWStr fields marshal as wide-string
    /// pointers; field order and types define the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct VssProviderProp
    {
        public Guid m_ProviderId;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string m_pwszProviderName;
        public VssProviderType m_eProviderType;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string m_pwszProviderVersion;
        public Guid m_providerVersionid;
        public Guid m_ClassId;

        public static int Size
        {
            get
            {
                // Size depends on pointer width because the string fields are pointers.
                return IntPtr.Size == 8 ? 72 : 60;
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct VssSnapshotProp
    {
        public Guid m_SnapshotId;                             // Snapshot ID
        public Guid m_SnapshotSetId;                          // Snapshot set ID
        public Int32 m_lSnapshotCount;                         // Count of snapshots created in the set
        [MarshalAs(UnmanagedType.LPWStr)]
        public string m_pwszSnapshotDeviceObject;              // Snapshot device object
        [MarshalAs(UnmanagedType.LPWStr)]
        public string m_pwszOriginalVolumeName;                // Original volume name
        [MarshalAs(UnmanagedType.LPWStr)]
        public string m_pwszOriginatingMachine;                // Originating machine
        [MarshalAs(UnmanagedType.LPWStr)]
        public string m_pwszServiceMachine;                    // Service machine
        [MarshalAs(UnmanagedType.LPWStr)]
        public string m_pwszExposedName;                       // Exposed name
        [MarshalAs(UnmanagedType.LPWStr)]
        public string m_pwszExposedPath;                       // Exposed path
        public Guid m_ProviderId;                             // Provider ID
        public Int32 m_lSnapshotAttributes;                   // Snapshot attributes
        public Int64 m_tsCreationTimestamp;                    // FILETIME
        public VssSnapshotState m_eStatus;                  // Snap status

        public static int Size
        {
            get
            {
                return IntPtr.Size == 8 ? 128 : 96;
            }
        }
    }

    public static class VssBackupComponents
    {
        [DllImport("vssapi.dll", CallingConvention = CallingConvention.StdCall,
           EntryPoint = "?CreateVssBackupComponents@@YGJPAPAVIVssBackupComponents@@@Z")]
        static extern uint GetInstance32(out IVssBackupComponents value);
        [DllImport("vssapi.dll", EntryPoint = "?CreateVssBackupComponents@@YAJPEAPEAVIVssBackupComponents@@@Z")]
        static extern uint GetInstance64(out IVssBackupComponents value);
        public static IVssBackupComponents GetInstance()
        {
            IVssBackupComponents outValue = null;
            try
            {
                // GetInstance32 is tried first. A non-zero result, a null object or any exception,
                // such as a missing entry point, moves on to GetInstance64.
                if (GetInstance32(out outValue) == 0 && outValue != null)
                    return Test(outValue);
            }
            catch { }
            try
            {
                if (GetInstance64(out outValue) == 0 && outValue != null)
                    return Test(outValue);
            }
            catch { }
            // Reached only when both entry points fail or Test rejects the object.
            throw new Exception("GetInstance() Could not create an instance of IVssBackupComponents.");
        }

        private static IVssBackupComponents Test(IVssBackupComponents obj)
        {
            // The interface ID comes from the Guid declared on IVssBackupComponents.
            Guid unk = typeof (IVssBackupComponents).GUID;
            try
            {
                // GetIUnknownForObject returns an IUnknown pointer with an added reference.
                IntPtr unkObj = Marshal.GetIUnknownForObject(obj);
                if (unkObj.ToInt64() != 0)
                {
                    IntPtr outVal;
                    // A zero HRESULT means the interface is present; the queried pointer is
                    // released and the managed object is returned.
                    if (Marshal.QueryInterface(unkObj, ref unk, out outVal) == 0)
                    {
                        Marshal.Release(outVal);
                        return obj;
                    }
                    Marshal.Release(unkObj);
                }
            }
            catch { }
            throw new Exception("GetInstance() Could not create an instance of IVssBackupComponents.");
        }
    }
}
#endregion
