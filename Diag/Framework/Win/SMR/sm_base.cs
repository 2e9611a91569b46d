using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Alvovio.Diag.Framework.Win.SMR
{
	// Calling contract with the native scan engine (SMRDll.dll):
	// - Objects are reference counted. The first pointer-sized word of an object points to its
	//   function table. Slots 0..2 are QueryInterface(self, ref iid, out obj) -> HRESULT,
	//   AddRef(self) -> uint and Release(self) -> uint; the interface's own functions follow in
	//   the order their V* table declares them. A version-2 interface continues the table of
	//   its version-1 interface.
	// - Every pointer handed out by the engine (returned or stored in an out parameter) carries
	//   one reference that the receiver releases. Pointers passed in are borrowed.
	// - Strings go in as UTF-16 (LPCWSTR), BOOL is 4 bytes, functions are stdcall.
	// - New objects come from the export SmrCreateObject(ref objid, ref iid, out obj) -> HRESULT.

	/// <summary>
	/// An untyped reference to one native engine object; Dispose releases the reference.
	/// </summary>
	public class CSymBase : IDisposable
	{
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		delegate int QueryInterfaceFn(IntPtr self, ref Guid iid, out IntPtr obj);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		delegate uint RefFn(IntPtr self);

		/// <summary>Number of slots the IUnknown part takes at the start of every table.</summary>
		internal const int BaseSlots = 3;

		private IntPtr _Instance;

		/// <summary>Wraps a pointer that carries a reference of its own (may be zero).</summary>
		internal CSymBase(IntPtr inst)
		{
			_Instance = inst;
		}

		/// <summary>Creates a new engine object of class objid, asking for interface iid.</summary>
		internal CSymBase(ref Guid objid, ref Guid iid)
		{
			IntPtr p;
			int hr = Invoke.SmrCreateObject(ref objid, ref iid, out p);
			if (hr < 0 || p == IntPtr.Zero) {
				throw new COMException("The scan engine could not create object " + objid, hr < 0 ? hr : unchecked((int)0x80004005));
			}
			_Instance = p;
		}

		~CSymBase()
		{
			Release();
		}

		public IntPtr Instance
		{
			get { return _Instance; }
		}

		/// <summary>The function table of the object.</summary>
		protected IntPtr Vtbl
		{
			get {
				if (_Instance == IntPtr.Zero) {
					throw new ObjectDisposedException(GetType().Name);
				}
				return Marshal.ReadIntPtr(_Instance);
			}
		}

		/// <summary>The function in one slot of the object's table.</summary>
		internal static D Slot<D>(IntPtr vtbl, int slot) where D : class
		{
			return (D)(object)Marshal.GetDelegateForFunctionPointer(Marshal.ReadIntPtr(vtbl, slot * IntPtr.Size), typeof(D));
		}

		/// <summary>A new reference to the same object through interface iid; throws COMException when it has none.</summary>
		public IntPtr QueryInterface(ref Guid iid)
		{
			IntPtr p;
			int hr = Slot<QueryInterfaceFn>(Vtbl, 0)(_Instance, ref iid, out p);
			if (hr < 0 || p == IntPtr.Zero) {
				throw new COMException("Interface " + iid + " is not supported.", hr < 0 ? hr : unchecked((int)0x80004002));
			}
			return p;
		}

		/// <summary>Adds a reference and returns the pointer, for handing the object on to a new owner.</summary>
		internal IntPtr AddRef()
		{
			Slot<RefFn>(Vtbl, 1)(_Instance);
			return _Instance;
		}

		private void Release()
		{
			if (_Instance != IntPtr.Zero) {
				IntPtr p = _Instance;
				_Instance = IntPtr.Zero;
				Slot<RefFn>(Marshal.ReadIntPtr(p), 2)(p);
			}
		}

		public void Dispose()
		{
			Release();
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>A function table of one engine interface.</summary>
	public interface IVtbl
	{
		/// <summary>Reads the functions from the table, starting at slot first.</summary>
		void Load(IntPtr vtbl, int first);

		/// <summary>How many slots the interface's own functions take.</summary>
		int Slots { get; }
	}

	/// <summary>An engine object seen through interface T.</summary>
	public class CSymBase<T> : CSymBase where T : struct, IVtbl
	{
		public T _vtbl;

		internal CSymBase(IntPtr inst) : base(inst)
		{
			if (inst != IntPtr.Zero) {
				_vtbl.Load(Vtbl, BaseSlots);
			}
		}

		internal CSymBase(ref Guid objid, ref Guid iid) : base(ref objid, ref iid)
		{
			_vtbl.Load(Vtbl, BaseSlots);
		}
	}

	/// <summary>An engine object seen through interface T and its extension T2 (a version-2 interface).</summary>
	public class CSymBase<T, T2> : CSymBase<T> where T : struct, IVtbl where T2 : struct, IVtbl
	{
		public T2 _vtbl2;

		internal CSymBase(IntPtr inst) : base(inst)
		{
			if (inst != IntPtr.Zero) {
				_vtbl2.Load(Vtbl, BaseSlots + _vtbl.Slots);
			}
		}

		internal CSymBase(ref Guid objid, ref Guid iid) : base(ref objid, ref iid)
		{
			_vtbl2.Load(Vtbl, BaseSlots + _vtbl.Slots);
		}
	}

	/// <summary>
	/// Base of the managed wrappers of engine objects.
	/// </summary>
	public class SymBase : IDisposable
	{
		internal CSymBase _inst;

		internal SymBase(CSymBase inst)
		{
			_inst = inst;
		}

		/// <summary>The native object pointer (borrowed).</summary>
		public IntPtr Instance
		{
			get { return _inst.Instance; }
		}

		/// <summary>The same object as a string; throws COMException when it is not one.</summary>
		public SmrString AsString()
		{
			return new SmrString(_inst.QueryInterface(ref IID.String));
		}

		public SmrSideEffect AsSideEffect()
		{
			return new SmrSideEffect(_inst.QueryInterface(ref IID.SideEffect));
		}

		/// <summary>The same object as a file target (version 2 where it has it); null for no object.</summary>
		public SmrFileTarget AsFileTarget()
		{
			if (Instance == IntPtr.Zero) {
				return null;
			}
			try {
				return new SmrFileTarget(_inst.QueryInterface(ref IID.FileTarget2), 2);
			}
			catch (COMException) {
				return new SmrFileTarget(_inst.QueryInterface(ref IID.FileTarget), 1);
			}
		}

		public void Dispose()
		{
			_inst.Dispose();
		}
	}

	/// <summary>Interface ids of the engine objects.</summary>
	internal static class IID
	{
		public static Guid Collection = new Guid("631154ec-41a9-4218-811c-0e89a10c474c");
		public static Guid String = new Guid("bd7d982c-0383-4b8c-9fc3-f5a8ba6f2ad6");
		public static Guid SideEffect = new Guid("80b407bd-0ffb-4ea3-a6ad-3369c1caec2e");
		public static Guid FileTarget = new Guid("78caf0de-e730-4e62-9a46-e12906a62ac0");
		public static Guid FileTarget2 = new Guid("c25db16d-9fee-46e2-b3f3-25d6e333a525");
		public static Guid Program = new Guid("66412131-f8f9-462f-818f-1e0cc457fc0f");
		public static Guid Program2 = new Guid("ce385fa4-aba0-4ce8-abbc-e9279d00691a");
		public static Guid Stream = new Guid("68e4cf9e-592b-4e4d-8ddd-e0b5eaa1eee7");
		public static Guid FileStream = new Guid("3af67627-d123-4e23-bba9-2d09d3c9c357");
		public static Guid Digest = new Guid("dd8592d2-44d4-45e5-bbc2-910f015057ed");
		public static Guid ProxyConfiguration = new Guid("4a181781-2f3b-4f72-ae0a-112eb2726907");
		public static Guid HTTPDownload = new Guid("2f9bb774-49af-441e-b34e-f53018b5fa01");
		public static Guid User = new Guid("76bee8ab-44be-4752-b398-781e629ad25d");
		public static Guid Engine = new Guid("779a268c-f336-4c6b-8f3d-1c98ec932ade");
		public static Guid ReputationQuery = new Guid("c88f74c1-3923-4d8d-911a-0482e0bc73a1");
	}

	/// <summary>Class ids of the engine objects that can be created.</summary>
	internal static class OBJID
	{
		public static Guid Collection = new Guid("6f39a4e7-00d0-4a41-8941-53e33384e32b");
		public static Guid String = new Guid("6614b6a8-fb7d-42ed-98fe-bc2144dd1ce1");
		public static Guid MemoryStream = new Guid("cc5bdf75-45a6-4830-a234-d83ba82c3e79");
		public static Guid FileStream = new Guid("dad6955e-0851-4904-8f86-80b95b4d0463");
		public static Guid Digest = new Guid("8a5ff07e-13e4-4e60-8f20-ad00d3afeb4f");
		public static Guid ProxyConfiguration = new Guid("12d813db-790f-4f98-9c9a-169013bc3e6e");
		public static Guid HTTPDownload = new Guid("d436531d-d519-4b13-92b5-82b73ef3cf53");
		public static Guid User = new Guid("6ae5ad4b-ecca-4e6c-b8d1-86974da8e8c0");
		public static Guid Engine = new Guid("33339290-ca87-4617-ad07-b69500f51dc6");
		public static Guid ReputationQuery = new Guid("af860d0b-a5b2-4f5f-ae85-b9f613873b16");
	}

	/// <summary>
	/// Entry points of the native engine and the callbacks it calls.
	/// </summary>
	public static class Invoke
	{
		public const string EngineDll = "SMRDll.dll";

		/// <summary>Progress report from the engine: status, message text and parameter (UTF-16, may be zero), result code.</summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void ProgressFn(IntPtr cookie, SmrStatusCode code, IntPtr messageText, IntPtr messageParam, SmrReturnCode result);

		[DllImport(EngineDll, EntryPoint = "SmrCreateObject", CallingConvention = CallingConvention.StdCall)]
		internal static extern int SmrCreateObject(ref Guid objid, ref Guid iid, out IntPtr obj);

		/// <summary>Callbacks handed to the engine stay reachable for the life of the process.</summary>
		private static readonly List<Delegate> _Callbacks = new List<Delegate>();

		/// <summary>The native function pointer for a progress callback.</summary>
		public static IntPtr CreateProgressCallback(ProgressFn fn)
		{
			lock (_Callbacks) {
				_Callbacks.Add(fn);
			}
			return Marshal.GetFunctionPointerForDelegate(fn);
		}
	}
}
