/*
 * Maps each engine interface's function table onto typed delegates, plus thin wrappers that call
 * them. CSymBase<T> calls Load once per object with the table pointer and the first slot after the
 * three IUnknown slots. For a version-2 table the starting slot is instead 3 plus the version-1
 * table's Slots. Each Load reads consecutive slots in the order it lists them, and Slots must
 * equal that count. The wrappers take the native object pointer as self on every call, cast
 * integers to enums, and pass object pointers back unwrapped. Some turn failure HRESULTs into
 * COMException through Marshal.ThrowExceptionForHR.
 */
using System;
using System.Runtime.InteropServices;
using Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Diag.Framework.Win.SMR
{
	// Function tables of the engine interfaces. Each table lists its functions in slot order
	// (after the three IUnknown slots); the wrappers call them through the methods below.
	// "Obj" functions return an engine object pointer (with its own reference) or zero.

	[UnmanagedFunctionPointer(CallingConvention.StdCall)] internal delegate int IntFn(IntPtr self);
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] internal delegate long LongFn(IntPtr self);
	/// <summary>
	/// A bool return with default marshaling is read as a 4-byte Win32 BOOL, matching the engine's
	/// BOOL; any nonzero value becomes true.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] internal delegate bool BoolFn(IntPtr self);
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] internal delegate IntPtr ObjFn(IntPtr self);
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] internal delegate void VoidFn(IntPtr self);
	/// <summary>
	/// Setters have no return value, so an engine failure in them is not reported to the caller.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] internal delegate void SetIntFn(IntPtr self, int value);
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] internal delegate void SetLongFn(IntPtr self, long value);
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] internal delegate void SetPtrFn(IntPtr self, IntPtr value);
	/// <summary>
	/// The string is copied to a UTF-16 buffer for the duration of the call only; a null string is
	/// passed as a null pointer.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] internal delegate void SetStrFn(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string value);

	/// <summary>
	/// Program reported by the engine: type, verdict, reason, recommended and chosen action, target
	/// and side effects.
	/// </summary>
	public struct VProgram : IVtbl
	{
		IntFn _GetType, _GetDisposition, _GetReason, _GetRecommendedAction, _GetAction;
		SetIntFn _SetAction;
		ObjFn _GetTarget, _GetSideEffects;

		/// <summary>
		/// Must equal the eight Slot reads in Load; VProgram2 is loaded at slot 3 + 8 = 11, so a
		/// wrong count would bind its delegate to the wrong function.
		/// </summary>
		public int Slots { get { return 8; } }

		/// <summary>
		/// s is advanced once per read, so the statement order here is the slot order; reordering
		/// lines rebinds delegates to other functions even when the signatures happen to match.
		/// </summary>
		public void Load(IntPtr vtbl, int s)
		{
			_GetType = CSymBase.Slot<IntFn>(vtbl, s++);
			_GetDisposition = CSymBase.Slot<IntFn>(vtbl, s++);
			_GetReason = CSymBase.Slot<IntFn>(vtbl, s++);
			_GetRecommendedAction = CSymBase.Slot<IntFn>(vtbl, s++);
			_GetAction = CSymBase.Slot<IntFn>(vtbl, s++);
			_SetAction = CSymBase.Slot<SetIntFn>(vtbl, s++);
			_GetTarget = CSymBase.Slot<ObjFn>(vtbl, s++);
			_GetSideEffects = CSymBase.Slot<ObjFn>(vtbl, s++);
		}

		/// <summary>
		/// The casts do no range check: an engine value with no enum name, such as 21 for
		/// ProgramType, comes through as an unnamed enum value.
		/// </summary>
		public ProgramType GetType(IntPtr self) { return (ProgramType)_GetType(self); }
		public ProgramDisposition GetDisposition(IntPtr self) { return (ProgramDisposition)_GetDisposition(self); }
		public SmrReason GetReason(IntPtr self) { return (SmrReason)_GetReason(self); }
		public RecommendedAction GetRecommendedAction(IntPtr self) { return (RecommendedAction)_GetRecommendedAction(self); }
		public SmrAction GetAction(IntPtr self) { return (SmrAction)_GetAction(self); }
		/// <summary>
		/// The enum is passed as its int value, e.g. SmrAction.Quarantine as 2.
		/// </summary>
		public void SetAction(IntPtr self, SmrAction action) { _SetAction(self, (int)action); }
		/// <summary>The target as an engine string object.</summary>
		public IntPtr GetTarget(IntPtr self) { return _GetTarget(self); }
		/// <summary>A collection of side-effect objects.</summary>
		public IntPtr GetSideEffects(IntPtr self) { return _GetSideEffects(self); }
	}

	/// <summary>
	/// Extension table that continues VProgram's table, starting at slot 11.
	/// </summary>
	public struct VProgram2 : IVtbl
	{
		ObjFn _GetVIDs;

		public int Slots { get { return 1; } }

		/// <summary>
		/// Only one function, so s is read without being advanced.
		/// </summary>
		public void Load(IntPtr vtbl, int s) { _GetVIDs = CSymBase.Slot<ObjFn>(vtbl, s); }

		/// <summary>A collection of virus ids (int items).</summary>
		public IntPtr GetVIDs(IntPtr self) { return _GetVIDs(self); }
	}

	public struct VFileTarget : IVtbl
	{
		/// <summary>
		/// The caller allocates the output buffer; size tells the engine how many bytes it may
		/// write.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		delegate int HashFn(IntPtr self, HashAlgorithm algorithm, [Out] byte[] hash, int size);

		HashFn _GetFileHash;
		ObjFn _GetFileHandle, _GetReputationInformation;

		public int Slots { get { return 3; } }

		public void Load(IntPtr vtbl, int s)
		{
			_GetFileHash = CSymBase.Slot<HashFn>(vtbl, s++);
			_GetFileHandle = CSymBase.Slot<ObjFn>(vtbl, s++);
			_GetReputationInformation = CSymBase.Slot<ObjFn>(vtbl, s++);
		}

		/// <summary>Fills hash with the file's hash; throws COMException when the engine fails.</summary>
		public void GetFileHash(IntPtr self, HashAlgorithm algorithm, byte[] hash)
		{
			// The caller sizes hash with HashAlgorithm.HashSize, 16 bytes for MD5 and 32 for
			// SHA-256; ThrowExceptionForHR returns without throwing for any non-negative code.
			Marshal.ThrowExceptionForHR(_GetFileHash(self, algorithm, hash, hash.Length));
		}

		public IntPtr GetFileHandle(IntPtr self) { return _GetFileHandle(self); }
		/// <summary>A collection with the reputation report.</summary>
		public IntPtr GetReputationInformation(IntPtr self) { return _GetReputationInformation(self); }
	}

	/// <summary>
	/// Continues VFileTarget's three functions, so its one slot is 3 + 3 = 6.
	/// </summary>
	public struct VFileTarget2 : IVtbl
	{
		ObjFn _GetFileSystemPath;

		public int Slots { get { return 1; } }

		public void Load(IntPtr vtbl, int s) { _GetFileSystemPath = CSymBase.Slot<ObjFn>(vtbl, s); }

		public IntPtr GetFileSystemPath(IntPtr self) { return _GetFileSystemPath(self); }
	}

	/// <summary>
	/// Directory target: a pair of first/next functions for walking its files, plus its path, each
	/// returning an object pointer.
	/// </summary>
	public struct VDirectoryTarget : IVtbl
	{
		ObjFn _GetFirstFile, _GetNextFile, _GetFileSystemPath;

		public int Slots { get { return 3; } }

		public void Load(IntPtr vtbl, int s)
		{
			_GetFirstFile = CSymBase.Slot<ObjFn>(vtbl, s++);
			_GetNextFile = CSymBase.Slot<ObjFn>(vtbl, s++);
			_GetFileSystemPath = CSymBase.Slot<ObjFn>(vtbl, s++);
		}

		public IntPtr GetFirstFile(IntPtr self) { return _GetFirstFile(self); }
		public IntPtr GetNextFile(IntPtr self) { return _GetNextFile(self); }
		public IntPtr GetFileSystemPath(IntPtr self) { return _GetFileSystemPath(self); }
	}

	public struct VProcessTarget : IVtbl
	{
		IntFn _GetPID;
		ObjFn _GetProcessHandle, _GetLoadedModules;

		public int Slots { get { return 3; } }

		public void Load(IntPtr vtbl, int s)
		{
			// GetPID returns the process id directly as the int result, not through an HRESULT.
			_GetPID = CSymBase.Slot<IntFn>(vtbl, s++);
			_GetProcessHandle = CSymBase.Slot<ObjFn>(vtbl, s++);
			_GetLoadedModules = CSymBase.Slot<ObjFn>(vtbl, s++);
		}

		public int GetPID(IntPtr self) { return _GetPID(self); }
		public IntPtr GetProcessHandle(IntPtr self) { return _GetProcessHandle(self); }
		public IntPtr GetLoadedModules(IntPtr self) { return _GetLoadedModules(self); }
	}

	/// <summary>
	/// A single change a program made: its kind, what it changed, and whether that still exists.
	/// </summary>
	public struct VSideEffect : IVtbl
	{
		IntFn _GetType;
		ObjFn _GetTarget;
		BoolFn _IsPresent;

		public int Slots { get { return 3; } }

		public void Load(IntPtr vtbl, int s)
		{
			_GetType = CSymBase.Slot<IntFn>(vtbl, s++);
			_GetTarget = CSymBase.Slot<ObjFn>(vtbl, s++);
			// IsPresent's BOOL is read through BoolFn's default bool marshaling.
			_IsPresent = CSymBase.Slot<BoolFn>(vtbl, s++);
		}

		public SideEffectType GetType(IntPtr self) { return (SideEffectType)_GetType(self); }
		public IntPtr GetTarget(IntPtr self) { return _GetTarget(self); }
		public bool IsPresent(IntPtr self) { return _IsPresent(self); }
	}

	/// <summary>
	/// Keyed collection of typed items (bool, int, long, object); keys are ints and most calls
	/// report success as a bool.
	/// </summary>
	public struct VCollection : IVtbl
	{
		/// <summary>
		/// Enumeration is by position: an index from 0 to GetCount - 1 yields the key at that
		/// position.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate bool KeyAtFn(IntPtr self, int index, out int key);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate bool KeyFn(IntPtr self, int key);
		/// <summary>
		/// ItemType is marshaled as its underlying int.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate bool TypeFn(IntPtr self, int key, out ItemType type);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate bool SetBoolFn(IntPtr self, int key, bool value);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate bool SetIntKFn(IntPtr self, int key, int value);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate bool SetLongKFn(IntPtr self, int key, long value);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate bool SetPtrKFn(IntPtr self, int key, IntPtr value);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate bool GetBoolFn(IntPtr self, int key, out bool value);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate bool GetIntFn(IntPtr self, int key, out int value);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate bool GetLongFn(IntPtr self, int key, out long value);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate bool GetPtrFn(IntPtr self, int key, out IntPtr value);

		IntFn _GetCount;
		KeyAtFn _GetKeyAtIndex;
		KeyFn _GetExists, _Remove;
		TypeFn _GetType;
		VoidFn _RemoveAll;
		SetBoolFn _SetBool;
		SetIntKFn _SetInt;
		SetLongKFn _SetLong;
		SetPtrKFn _SetInterface;
		GetBoolFn _GetBool;
		GetIntFn _GetInt;
		GetLongFn _GetLong;
		GetPtrFn _GetInterface;

		/// <summary>
		/// Must equal the fourteen Slot reads in Load.
		/// </summary>
		public int Slots { get { return 14; } }

		public void Load(IntPtr vtbl, int s)
		{
			// Slot order differs from field declaration order (_GetType comes before _Remove
			// here); only these statements decide which slot each delegate binds to.
			_GetCount = CSymBase.Slot<IntFn>(vtbl, s++);
			_GetKeyAtIndex = CSymBase.Slot<KeyAtFn>(vtbl, s++);
			_GetExists = CSymBase.Slot<KeyFn>(vtbl, s++);
			_GetType = CSymBase.Slot<TypeFn>(vtbl, s++);
			_Remove = CSymBase.Slot<KeyFn>(vtbl, s++);
			_RemoveAll = CSymBase.Slot<VoidFn>(vtbl, s++);
			_SetBool = CSymBase.Slot<SetBoolFn>(vtbl, s++);
			_SetInt = CSymBase.Slot<SetIntKFn>(vtbl, s++);
			_SetLong = CSymBase.Slot<SetLongKFn>(vtbl, s++);
			_SetInterface = CSymBase.Slot<SetPtrKFn>(vtbl, s++);
			_GetBool = CSymBase.Slot<GetBoolFn>(vtbl, s++);
			_GetInt = CSymBase.Slot<GetIntFn>(vtbl, s++);
			_GetLong = CSymBase.Slot<GetLongFn>(vtbl, s++);
			_GetInterface = CSymBase.Slot<GetPtrFn>(vtbl, s++);
		}

		public int GetCount(IntPtr self) { return _GetCount(self); }
		public bool GetKeyAtIndex(IntPtr self, int index, out int key) { return _GetKeyAtIndex(self, index, out key); }
		public bool GetExists(IntPtr self, int key) { return _GetExists(self, key); }
		public bool GetType(IntPtr self, int key, out ItemType type) { return _GetType(self, key, out type); }
		public bool Remove(IntPtr self, int key) { return _Remove(self, key); }
		public void RemoveAll(IntPtr self) { _RemoveAll(self); }
		/// <summary>
		/// The Set and Get overloads are chosen by the static type of the value: Set(self, k, 5)
		/// calls the int slot, Set(self, k, 5L) the long slot, so a value must be cast to store it
		/// as the wanted ItemType.
		/// </summary>
		public bool Set(IntPtr self, int key, bool value) { return _SetBool(self, key, value); }
		public bool Set(IntPtr self, int key, int value) { return _SetInt(self, key, value); }
		public bool Set(IntPtr self, int key, long value) { return _SetLong(self, key, value); }
		/// <summary>Stores an object pointer; the collection takes its own reference.</summary>
		public bool Set(IntPtr self, int key, IntPtr value) { return _SetInterface(self, key, value); }
		public bool Get(IntPtr self, int key, out bool value) { return _GetBool(self, key, out value); }
		public bool Get(IntPtr self, int key, out int value) { return _GetInt(self, key, out value); }
		public bool Get(IntPtr self, int key, out long value) { return _GetLong(self, key, out value); }
		/// <summary>An object pointer with its own reference.</summary>
		public bool Get(IntPtr self, int key, out IntPtr value) { return _GetInterface(self, key, out value); }
	}

	/// <summary>
	/// Engine string object: set from a managed string, read back as length and raw buffer.
	/// </summary>
	public struct VString : IVtbl
	{
		SetStrFn _SetString;
		IntFn _GetLength;
		ObjFn _GetString;

		public int Slots { get { return 3; } }

		public void Load(IntPtr vtbl, int s)
		{
			_SetString = CSymBase.Slot<SetStrFn>(vtbl, s++);
			_GetLength = CSymBase.Slot<IntFn>(vtbl, s++);
			_GetString = CSymBase.Slot<ObjFn>(vtbl, s++);
		}

		/// <summary>
		/// The engine receives a temporary UTF-16 copy of s.
		/// </summary>
		public void SetString(IntPtr self, string s) { _SetString(self, s); }
		/// <summary>
		/// The secure string is turned into a plain managed string for the call; null passes a null
		/// pointer.
		/// </summary>
		public void SetString(IntPtr self, SdSecureString s) { _SetString(self, s == null ? null : s.GetStringInsecure()); }
		public int GetLength(IntPtr self) { return _GetLength(self); }
		/// <summary>The string's own UTF-16 buffer (borrowed), zero for none.</summary>
		public IntPtr GetString(IntPtr self) { return _GetString(self); }
	}

	/// <summary>
	/// Engine byte stream with 64-bit size and position.
	/// </summary>
	public struct VStream : IVtbl
	{
		/// <summary>
		/// The array is copied in for the call; the caller keeps n_bytes within data.Length, as the
		/// wrapper passes it on unchanged.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate int WriteFn(IntPtr self, [In] byte[] data, int n_bytes);
		/// <summary>
		/// [Out] copies the engine's bytes back into the array after the call.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate int ReadFn(IntPtr self, [Out] byte[] data, int n_bytes);

		LongFn _GetSize, _GetPosition;
		SetLongFn _SetSize, _SetPosition;
		WriteFn _Write;
		ReadFn _Read;

		public int Slots { get { return 6; } }

		public void Load(IntPtr vtbl, int s)
		{
			// Slot order alternates get/set pairs (size, then position) before Write and Read,
			// unlike the grouped field declarations.
			_GetSize = CSymBase.Slot<LongFn>(vtbl, s++);
			_SetSize = CSymBase.Slot<SetLongFn>(vtbl, s++);
			_GetPosition = CSymBase.Slot<LongFn>(vtbl, s++);
			_SetPosition = CSymBase.Slot<SetLongFn>(vtbl, s++);
			_Write = CSymBase.Slot<WriteFn>(vtbl, s++);
			_Read = CSymBase.Slot<ReadFn>(vtbl, s++);
		}

		public long GetSize(IntPtr self) { return _GetSize(self); }
		public void SetSize(IntPtr self, long size) { _SetSize(self, size); }
		public long GetPosition(IntPtr self) { return _GetPosition(self); }
		public void SetPosition(IntPtr self, long position) { _SetPosition(self, position); }
		/// <summary>Throws COMException when the engine fails.</summary>
		public void Write(IntPtr self, byte[] data, int n_bytes) { Marshal.ThrowExceptionForHR(_Write(self, data, n_bytes)); }
		/// <summary>The number of bytes read.</summary>
		public int Read(IntPtr self, byte[] data, int n_bytes) { return _Read(self, data, n_bytes); }
	}

	/// <summary>
	/// Extension of a stream that binds it to a file through a handle pointer passed by value.
	/// </summary>
	public struct VFileStream : IVtbl
	{
		SetPtrFn _SetFile;

		public int Slots { get { return 1; } }

		public void Load(IntPtr vtbl, int s) { _SetFile = CSymBase.Slot<SetPtrFn>(vtbl, s); }

		public void SetFile(IntPtr self, IntPtr handle) { _SetFile(self, handle); }
	}

	/// <summary>
	/// Engine hash function: raw hash bytes, or the hash as an engine string object.
	/// </summary>
	public struct VDigest : IVtbl
	{
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		delegate int HashFn(IntPtr self, DigestAlgorithm alg, [In] byte[] buffer, int n_bytes, [Out] byte[] hash, int hash_size);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		delegate IntPtr HashStringFn(IntPtr self, DigestAlgorithm alg, [In] byte[] buffer, int n_bytes);

		HashFn _GetHash;
		HashStringFn _GetHashString;

		public int Slots { get { return 2; } }

		public void Load(IntPtr vtbl, int s)
		{
			_GetHash = CSymBase.Slot<HashFn>(vtbl, s++);
			_GetHashString = CSymBase.Slot<HashStringFn>(vtbl, s++);
		}

		/// <summary>The hash of the first n_bytes of buffer; throws COMException when the engine fails.</summary>
		public byte[] GetHash(IntPtr self, DigestAlgorithm alg, byte[] buffer, int n_bytes)
		{
			// The buffer size follows DigestAlgorithm.HashSize: MD5 gives 16 bytes, SHA1 20,
			// SHA256 and any unnamed value 32.
			byte[] hash = new byte[alg.HashSize()];
			// hash.Length tells the engine the buffer capacity, so it matches the size the
			// algorithm needs.
			Marshal.ThrowExceptionForHR(_GetHash(self, alg, buffer, n_bytes, hash, hash.Length));
			return hash;
		}

		/// <summary>The hash as an engine string object.</summary>
		public IntPtr GetHashString(IntPtr self, DigestAlgorithm alg, byte[] buffer, int n_bytes)
		{
			// This function returns the object pointer directly rather than an HRESULT, so zero is
			// the only failure sign available.
			IntPtr s = _GetHashString(self, alg, buffer, n_bytes);
			if (s == IntPtr.Zero) {
				// A COMException built from only a message carries the generic failure HRESULT
				// E_FAIL.
				throw new COMException("The hash could not be calculated.");
			}
			return s;
		}
	}

	/// <summary>
	/// Proxy settings object: auto-configuration, an explicit proxy with bypass list, and
	/// credentials.
	/// </summary>
	public struct VProxyConfiguration : IVtbl
	{
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		delegate void AutoConfigFn(IntPtr self, bool auto_detect, [MarshalAs(UnmanagedType.LPWStr)] string url);
		/// <summary>
		/// ProxyType is passed as its underlying int.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		delegate void InfoFn(IntPtr self, ProxyType type, [MarshalAs(UnmanagedType.LPWStr)] string proxy, [MarshalAs(UnmanagedType.LPWStr)] string bypass);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		delegate void CredFn(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string user, [MarshalAs(UnmanagedType.LPWStr)] string password);

		AutoConfigFn _SetProxyAutoConfig;
		InfoFn _SetProxyInformation;
		CredFn _SetProxyCredentials;

		public int Slots { get { return 3; } }

		public void Load(IntPtr vtbl, int s)
		{
			_SetProxyAutoConfig = CSymBase.Slot<AutoConfigFn>(vtbl, s++);
			_SetProxyInformation = CSymBase.Slot<InfoFn>(vtbl, s++);
			_SetProxyCredentials = CSymBase.Slot<CredFn>(vtbl, s++);
		}

		public void SetProxyAutoConfig(IntPtr self, bool auto_detect, string url) { _SetProxyAutoConfig(self, auto_detect, url); }
		public void SetProxyInformation(IntPtr self, ProxyType type, string proxy, string bypass) { _SetProxyInformation(self, type, proxy, bypass); }
		public void SetProxyCredentials(IntPtr self, string user, SdSecureString password)
		{
			// The secure password is turned into a plain managed string for the call; null passes
			// a null pointer.
			_SetProxyCredentials(self, user, password == null ? null : password.GetStringInsecure());
		}
	}

	/// <summary>
	/// Engine HTTP client: user agent and proxy settings, then transfers through engine object
	/// pointers passed by value.
	/// </summary>
	public struct VHTTPDownload : IVtbl
	{
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		delegate int DownloadFn(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string uri, IntPtr output, NetworkResiliencyEffort effort);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		delegate int UploadFn(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string uri, [MarshalAs(UnmanagedType.LPWStr)] string verb,
			[MarshalAs(UnmanagedType.LPWStr)] string headers, IntPtr input, IntPtr output, NetworkResiliencyEffort effort);

		SetStrFn _SetUserAgent;
		SetPtrFn _SetProxyInformation;
		DownloadFn _Download;
		UploadFn _Upload;

		public int Slots { get { return 4; } }

		public void Load(IntPtr vtbl, int s)
		{
			_SetUserAgent = CSymBase.Slot<SetStrFn>(vtbl, s++);
			// Takes a proxy configuration object pointer; per the calling contract a pointer
			// passed in is borrowed, so the caller keeps its reference.
			_SetProxyInformation = CSymBase.Slot<SetPtrFn>(vtbl, s++);
			_Download = CSymBase.Slot<DownloadFn>(vtbl, s++);
			_Upload = CSymBase.Slot<UploadFn>(vtbl, s++);
		}

		public void SetUserAgent(IntPtr self, string agent) { _SetUserAgent(self, agent); }
		public void SetProxyInformation(IntPtr self, IntPtr proxy) { _SetProxyInformation(self, proxy); }
		/// <summary>Throws COMException when the transfer fails.</summary>
		public void Download(IntPtr self, string uri, IntPtr output, NetworkResiliencyEffort effort) { Marshal.ThrowExceptionForHR(_Download(self, uri, output, effort)); }
		public void Upload(IntPtr self, string uri, string verb, string headers, IntPtr input, IntPtr output, NetworkResiliencyEffort effort)
		{
			// Any negative HRESULT from the upload becomes a COMException; non-negative codes
			// return normally.
			Marshal.ThrowExceptionForHR(_Upload(self, uri, verb, headers, input, output, effort));
		}
	}

	/// <summary>
	/// Identifies the user either by token handle or by SID string, and returns both as object
	/// pointers.
	/// </summary>
	public struct VUser : IVtbl
	{
		SetPtrFn _SetUserToken;
		SetStrFn _SetUserSid;
		ObjFn _GetSid, _GetToken;

		public int Slots { get { return 4; } }

		public void Load(IntPtr vtbl, int s)
		{
			_SetUserToken = CSymBase.Slot<SetPtrFn>(vtbl, s++);
			_SetUserSid = CSymBase.Slot<SetStrFn>(vtbl, s++);
			_GetSid = CSymBase.Slot<ObjFn>(vtbl, s++);
			_GetToken = CSymBase.Slot<ObjFn>(vtbl, s++);
		}

		/// <summary>
		/// Overload resolution selects the slot: an IntPtr argument calls the token setter, a
		/// string argument the SID setter.
		/// </summary>
		public void SetUser(IntPtr self, IntPtr token) { _SetUserToken(self, token); }
		public void SetUser(IntPtr self, string sid) { _SetUserSid(self, sid); }
		public IntPtr GetSid(IntPtr self) { return _GetSid(self); }
		public IntPtr GetToken(IntPtr self) { return _GetToken(self); }
	}
}
