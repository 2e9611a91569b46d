using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Diag.Framework.Win.SMR
{
	using SMRPROGRESS_CALLBACK = Invoke.ProgressFn;

	#region API Objects
	#region Other
	/// <summary>
	/// Wraps a detected program. The interface version passed in decides which members are
	/// available.
	/// </summary>
	public class SmrProgram : SymBase
	{
		private CSymBase<VProgram>  _obj1;
		private CSymBase<VProgram, VProgram2>  _obj2;

		/// <summary>
		/// Create a SmrProgram using the specified interface instance
		/// </summary>
		/// <param name="inst" />
		/// <param name="version">Interface version</param>
		internal SmrProgram (IntPtr inst, int version)
			: base(version == 2 ? (CSymBase) new CSymBase<VProgram, VProgram2>(inst) : new CSymBase<VProgram>(inst))
		{
			// Exactly one of _obj1 and _obj2 is set, matching the wrapper handed to the base. The
			// version-2 wrapper also exposes the base table, so members common to both versions
			// use "_obj2 ?? _obj1". Members that exist only in version 2 must test _obj2.
			if (version == 2)
				_obj2 = (CSymBase<VProgram, VProgram2>) _inst;
			else
				_obj1 = (CSymBase<VProgram>) _inst;
		}

		// get the program type
		public ProgramType Type
		{
			get  { return (_obj2 ?? _obj1)._vtbl.GetType(Instance); }
		}

		// get the program disposition
		public ProgramDisposition Disposition
		{
			get  { return (_obj2 ?? _obj1)._vtbl.GetDisposition(Instance); }
		}

		// get the SMR reason code
		public SmrReason Reason
		{
			get  { return (_obj2 ?? _obj1)._vtbl.GetReason(Instance); }
		}

		// get the recommended remediation action
		public RecommendedAction RecommendedAction
		{
			get  { return (_obj2 ?? _obj1)._vtbl.GetRecommendedAction(Instance); }
		}

		// get the selected remediation action
		public SmrAction Action
		{
			get  { return (_obj2 ?? _obj1)._vtbl.GetAction(Instance); }
			// The chosen action is written straight to the native program object.
			set  { (_obj2 ?? _obj1)._vtbl.SetAction(Instance, value); }
		}

		// get the primary target of the PROGRAM
		public string Target
		{
			// The target is copied into a managed string, and null when the native string is empty
			// of data.
			get  { return (string) new SmrString((_obj2 ?? _obj1)._vtbl.GetTarget(Instance)); }
		}

		/// <summary>
		/// Get a list of all side-effects of the PROGRAM
		/// </summary>
		/// <returns>A collection of SideEffect objects</returns>
		/// Note: Caller is responsible for calling Destroy on each SideEffect once finished.
		public List<SmrSideEffect> GetSideEffects ()
		{
			using (var collection = new SmrCollection((_obj2 ?? _obj1)._vtbl.GetSideEffects(Instance)))
			{
				// Each item returned by ToList is disposed right after AsSideEffect, so every
				// SmrSideEffect in the list holds its own reference. The caller owns these
				// objects.
				var temp = collection.ToList (ref IID.SideEffect);
				var list = new List<SmrSideEffect> ();
				foreach (var item in temp)
				{
					list.Add (item.AsSideEffect ());
					item.Dispose ();
				}
				return list;
			}
		}

		/// <summary>
		/// Get a list of all Virus IDS associated with this program
		/// </summary>
		/// <returns>A collection of Virus IDS</returns>
		public List<uint> GetVIDs()
		{
			// Version-1 programs have no virus ID interface, so they always yield an empty list,
			// never null.
			if (_obj2 != null)
			{
				using (SmrCollection v = new SmrCollection(_obj2._vtbl2.GetVIDs(Instance)))
				{
					List<uint> list = new List<uint>();
					for (int n = 0; n < v.Count; ++n)
					{
						int key = v.GetKeyAt(n);
						
						// Items that are not integers are skipped. The int is reinterpreted as
						// uint, so -1 becomes 4294967295.
						if (v.GetTypeOf(key) == ItemType.Int)
						{
							int vid;
							if(v.TryGet(key, out vid))
								list.Add((uint)vid);
						}
					}
					return list;
				}
			}
			else 
				return new List<uint>();
		}
	}

	/// <summary>
	/// Wraps a file target. The path is available only on version 2.
	/// </summary>
	public class SmrFileTarget : SymBase
	{
		private CSymBase<VFileTarget> _obj1;
		private CSymBase<VFileTarget, VFileTarget2>  _obj2;

		/// <summary>
		/// Create a FileTarget using the specified interface instance
		/// </summary>
		/// <param name="inst" />
		/// <param name="version">Interface version</param>
		internal SmrFileTarget (IntPtr inst, int version)
			: base(version == 2 ? (CSymBase) new CSymBase<VFileTarget, VFileTarget2>(inst) : new CSymBase<VFileTarget>(inst))
		{
			if (version == 2)
				_obj2 = (CSymBase<VFileTarget, VFileTarget2>) _inst;
			else
				_obj1 = (CSymBase<VFileTarget>) _inst;
		}

		/// <summary>
		/// Create a SmrFileTarget from a pointer, adding a reference if needed
		/// </summary>
		internal static SmrFileTarget Create (IntPtr p)
		{
			// The temporary wrapper is always disposed. The returned object depends on
			// AsFileTarget holding its own reference. The pointer is always treated as a version-1
			// target.
			using (var temp = new SmrFileTarget (p, 1))
				return temp.AsFileTarget ();
		}

		/// <summary>
		/// Get the hash of the file target
		/// </summary>
		/// <param name="algorithm">The algorithm to use</param>
		/// <returns>The file's hash</returns>
		public byte[] GetFileHash (HashAlgorithm algorithm)
		{
			// The buffer is sized by the algorithm, and the native call fills it in place.
			byte[] hash = new byte[algorithm.HashSize ()];
			(_obj2 ?? _obj1)._vtbl.GetFileHash (Instance, algorithm, hash);
			return hash;
		}

		/// <summary>
		/// Returns the native handle as it is. Nothing here duplicates or closes it.
		/// </summary>
		public IntPtr GetFileHandle ()
		{
			return (_obj2 ?? _obj1)._vtbl.GetFileHandle (Instance);
		}

		/// <summary>
		/// Gets reputation information for this file
		/// </summary>
		/// <returns>Reputation data</returns>
		public SmrReputation GetReputationInformation ()
		{
			// The reputation values are copied out before the collection is disposed, so
			// SmrReputation keeps no native reference.
			using (var collection = new SmrCollection ((_obj2 ?? _obj1)._vtbl.GetReputationInformation (Instance)))
				return new SmrReputation (collection);
		}

		/// <summary>
		/// Get the system path of the file
		/// </summary>
		public string FileSystemPath
		{
			get
			{
				// Only version-2 targets can report a path. Version 1 always returns null.
				if (_obj2 != null)
					return (string) new SmrString (_obj2._vtbl2.GetFileSystemPath (Instance));
				return null;
			}
		}
	}

	public class SmrDirectoryTarget : SymBase
	{
		private CSymBase<VDirectoryTarget> _obj;

		internal SmrDirectoryTarget (IntPtr inst)
			: base(new CSymBase<VDirectoryTarget> (inst))
		{
			_obj = (CSymBase<VDirectoryTarget>)_inst;
		}

		/// <summary>
		/// Gets the first file in the directory
		/// </summary>
		public SmrFileTarget GetFirstFile ()
		{
			// The iteration position lives in the native directory object. GetFirstFile restarts
			// the iteration and GetNextFile continues it.
			return SmrFileTarget.Create (_obj._vtbl.GetFirstFile (Instance));
		}

		/// <summary>
		/// Gets the next file in the directory
		/// </summary>
		public SmrFileTarget GetNextFile ()
		{
			return SmrFileTarget.Create (_obj._vtbl.GetNextFile (Instance));
		}

		/// <summary>
		/// Get the system path to this directory
		/// </summary>
		public string FileSystemPath
		{
			get  { return (string) new SmrString (_obj._vtbl.GetFileSystemPath (Instance)); }
		}
	}

	public class SmrProcessTarget : SymBase
	{
		private CSymBase<VProcessTarget> _obj;
		
		internal SmrProcessTarget (IntPtr inst)
			: base(new CSymBase<VProcessTarget> (inst))
		{
			_obj = (CSymBase<VProcessTarget>) _inst;
		}

		/// <summary>
		/// Get the PID of the process
		/// </summary>
		public int PID
		{
			get  { return _obj._vtbl.GetPID (Instance); }
		}

		/// <summary>
		/// Get the opened process handle for the process
		/// </summary>
		/// <returns>Process handle</returns>
		public IntPtr GetProcessHandle ()
		{
			// Returns the native process handle as it is. Nothing here closes it.
			return _obj._vtbl.GetProcessHandle (Instance);
		}

		/// <summary>
		/// Get the list of loaded DLLs within this process
		/// </summary>
		/// <returns>Collection of paths</returns>
		public ICollection<string> GetLoadedModules ()
		{
			// Non-string items are dropped. The collection is disposed once the paths have been
			// copied into managed strings.
			using (var collection = new SmrCollection (_obj._vtbl.GetLoadedModules (Instance)))
				return collection.ToStringList ();
		}

	}

	public class SmrSideEffect : SymBase
	{
		private CSymBase<VSideEffect> _obj;
		
		internal SmrSideEffect (IntPtr inst)
			: base(new CSymBase<VSideEffect> (inst))
		{
			_obj = (CSymBase<VSideEffect>) _inst;
		}

		/// <summary>
		/// Get the type of this side-effect
		/// </summary>
		public SideEffectType Type
		{
			get  { return _obj._vtbl.GetType (Instance); }
		}

		/// <summary>
		/// Get the target of this side effect
		/// </summary>
		public string Target
		{
			get  { return (string) new SmrString (_obj._vtbl.GetTarget (Instance)); }
		}

		/// <summary>
		/// Whether or not this side-effect is still present (has not been remediated)
		/// </summary>
		public bool IsPresent ()
		{
			return _obj._vtbl.IsPresent (Instance);
		}
	}

	/// <summary>
	/// A native key/value store with int keys. Values are Booleans, 32- or 64-bit integers, or
	/// interface pointers. Strings and lists are stored as interface items.
	/// </summary>
	public class SmrCollection : SymBase, IEnumerable<KeyValuePair<int, object>>
	{
		private CSymBase<VCollection> _obj;

		/// <summary>
		/// Create a new collection object
		/// </summary>
		internal SmrCollection ()
			: base(new CSymBase<VCollection> (ref OBJID.Collection, ref IID.Collection))
		{
			_obj = (CSymBase<VCollection>) _inst;
		}

		/// <summary>
		/// Create a collection object using the specified interface instance
		/// </summary>
		/// <param name="inst" />
		internal SmrCollection (IntPtr inst)
			: base(new CSymBase<VCollection> (inst))
		{
			_obj = (CSymBase<VCollection>) _inst;
		}

		/// <summary>
		/// Create a collection from a list of strings
		/// </summary>
		internal SmrCollection (ICollection<string> elements)
			: this ()
		{
			// Keys are assigned 0..n-1 in the enumeration order of elements. Each temporary string
			// is disposed after Set, so the collection must keep its own reference.
			int x = 0;
			foreach (var item in elements)
			{
				using (var s = new SmrString (item))
				{
					this.Set (x, s);
					x++;
				}
			}
		}

		/// <summary>
		/// Create a collection from a list of SmrBase objects
		/// </summary>
		internal SmrCollection (ICollection<SymBase> elements)
			: this ()
		{
			// Keys are 0..n-1 in enumeration order. The caller keeps ownership of the elements
			// passed in.
			int x = 0;
			foreach (var item in elements)
			{
				this.Set (x, item);
				x++;
			}
		}

		/// <summary>
		/// Count of the number of elements in the collection
		/// </summary>
		public int Count
		{
			get  { return _obj._vtbl.GetCount (Instance); }
		}

		/// <summary>
		/// Get the key at a specific index
		/// </summary>
		/// <param name="index">Index</param>
		/// <returns>The key</returns>
		public int GetKeyAt (int index)
		{
			int key = 0;
			// If the native lookup fails, for example when the index is not below Count, the call
			// throws rather than returning a key.
			if (_obj._vtbl.GetKeyAtIndex (Instance, index, out key))
				return key;
			else
				throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Whether the key exists within the collection
		/// </summary>
		/// <param name="key">Key to check for</param>
		/// <returns>True:  key exists.  False: key does not exist</returns>
		public bool Contains (int key)
		{
			return _obj._vtbl.GetExists (Instance, key);
		}

		/// <summary>
		/// Get the type of an item within the collection
		/// </summary>
		/// <param name="key">Key whose type is of interest</param>
		/// <returns>Item type</returns>
		public ItemType GetTypeOf (int key)
		{
			ItemType type = ItemType.None;
			// A failed lookup returns None, so a missing key cannot be told apart from an item
			// whose type is unknown.
			if (_obj._vtbl.GetType (Instance, key, out type))
				return type;
			else
				return ItemType.None;
		}

		/// <summary>
		/// Remove any item matching the specified key from the collection
		/// </summary>
		/// <param name="key">Key to remove</param>
		/// <returns>True:  key found and removed.  False: key not found</returns>
		public bool Remove (int key)
		{
			return _obj._vtbl.Remove (Instance, key);
		}

		/// <summary>
		/// Remove all items from the collection
		/// </summary>
		public void RemoveAll ()
		{
			_obj._vtbl.RemoveAll (Instance);
		}

		/// <summary>
		/// Set the specified key with the specified Boolean value
		/// </summary>
		public bool Set (int key, bool value)
		{
			return _obj._vtbl.Set (Instance, key, value);
		}

		/// <summary>
		/// Set the specified key with the specified integer value
		/// </summary>
		public bool Set (int key, int value)
		{
			return _obj._vtbl.Set (Instance, key, value);
		}

		/// <summary>
		/// Set the specified key with the specified 64bit integer value
		/// </summary>
		public bool Set(int key, long value)
		{
			return _obj._vtbl.Set(Instance, key, value);
		}

		/// <summary>
		/// Set the specified key with the specified SMR object value
		/// </summary>
		public bool Set (int key, SymBase value)
		{
			// Only the raw instance pointer is passed. A null value throws before reaching native
			// code.
			return _obj._vtbl.Set (Instance, key, value.Instance);
		}

		/// <summary>
		/// Set the specified key with the specified SMR string object value
		/// </summary>
		public bool Set (int key, SmrString value)
		{
			return _obj._vtbl.Set (Instance, key, value.Instance);
		}

		/// <summary>
		/// Set the specified key with the specified string value
		/// </summary>
		public bool Set (int key, string value)
		{
			using (var x = new SmrString (value))
				return Set (key, x);
		}

		/// <summary>
		/// Set the specified key with the specified secure string value
		/// </summary>
		public bool Set(int key, SdSecureString value)
		{
			using (var x = new SmrString(value))
				return Set(key, x);
		}

		/// <summary>
		/// Set the specified key with the specified pointer.
		/// This method is primarily used for private and unmanaged interoperability
		/// and should not be used by clients.
		/// </summary>
		public bool Set (int key, IntPtr value)
		{
			return _obj._vtbl.Set (Instance, key, value);
		}

		/// <summary>
		/// Get the value at the specified key if it matches the type
		/// </summary>
		public bool TryGet (int key, out bool value)
		{
			return _obj._vtbl.Get (Instance, key, out value);
		}

		/// <summary>
		/// Get the value at the specified key if it matches the type
		/// </summary>
		public bool TryGet (int key, out int value)
		{
			return _obj._vtbl.Get (Instance, key, out value);
		}

		/// <summary>
		/// Get the value at the specified key if it matches the type
		/// </summary>
		public bool TryGet (int key, out long value)
		{
			return _obj._vtbl.Get (Instance, key, out value);
		}
		
		/// <summary>
		/// Get the value at the specified key if it matches the type
		/// </summary>
		public bool TryGet (int key, out SymBase value)
		{
			var p = IntPtr.Zero;
			if (_obj._vtbl.Get (Instance, key, out p))
			{
				// Each successful call wraps the pointer in a new SymBase that the caller must
				// dispose.
				value = new SymBase (new CSymBase (p));
				return true;
			}
			else
			{
				value = null;
				return false;
			}
		}

		#region Enumerator support
		/// <summary>
		/// Enumeration support.  KVP represents key and item
		/// </summary>
		public System.Collections.Generic.IEnumerator<KeyValuePair<int, object>> GetEnumerator ()
		{
			// Count is re-read on every step, so adding or removing items during enumeration
			// shifts the indexes being visited.
			for (int n = 0; n < Count; ++n)
			{
				var key = GetKeyAt (n);
				// Only Bool, Int, Long and Interface items can be enumerated. Any other type, or a
				// value that cannot be read as its reported type, ends the enumeration with
				// InvalidOperationException.
				switch (GetTypeOf (key))
				{
					case ItemType.Bool:
						{
							bool b;
							if (TryGet (key, out b))
								yield return new KeyValuePair<int, object> (key, b);
							else
								throw new InvalidOperationException ();
							break;
						}
					case ItemType.Int:
						{
							int i;
							if (TryGet (key, out i))
								yield return new KeyValuePair<int, object> (key, i);
							else
								throw new InvalidOperationException ();
							break;
						}
					case ItemType.Long:
						{
							long l;
							if (TryGet (key, out l))
								yield return new KeyValuePair<int, object> (key, l);
							else
								throw new InvalidOperationException ();
							break;
						}
					case ItemType.Interface:
						{
							SymBase x;
							// Interface values are yielded as new wrappers that this method does
							// not dispose. The consumer owns them.
							if (TryGet (key, out x))
								yield return new KeyValuePair<int, object> (key, x);
							else
								throw new InvalidOperationException ();
							break;
						}
					default:
						throw new InvalidOperationException ();
				}

			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}
		#endregion

		/// <summary>
		/// Convert the entire contents of the collection to a List of strings.
		/// If a value is not a string type, it is ignored.
		/// </summary>
		/// <returns>A List of strings</returns>
		public List<string> ToStringList ()
		{
			List<string> list = new List<string> ();
			for (int n = 0; n < Count; ++n)
			{
				var key = GetKeyAt (n);
				if (GetTypeOf (key) == ItemType.Interface)
				{
					SymBase x = null;
					if (TryGet (key, out x))
					{
						// Every wrapper is disposed, whether or not it turns out to be a string.
						using (x)
						{
							try
							{
								// AsString throwing is how non-string interface items are
								// detected. Those items are silently skipped.
								using (var s = x.AsString ())
									list.Add ((string) s);
							}
							catch
							{
								// not a string
							}
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Convert the entire contents of the collection to a List of SymBase objects.
		/// </summary>
		/// <param name="iid">IID of objects</param>
		/// <returns>List of SymBase objects</returns>
		/// Any item which does not match the IID will be discarded.
		public List<SymBase> ToList (ref Guid iid)
		{
			List<SymBase> list = new List<SymBase> ();
			for (int n = 0; n < Count; ++n)
			{
				var key = GetKeyAt (n);
				if (GetTypeOf (key) == ItemType.Interface)
				{
					SymBase x = null;
					if (TryGet (key, out x))
					{
						try
						{
							// This probe only tests whether the item supports iid. The probe's
							// result is disposed at once, and the untyped wrapper x is what goes
							// into the list.
							new CSymBase (x._inst.QueryInterface (ref iid)).Dispose ();
							list.Add (x);
						}
						catch
						{
							// Items that fail the probe are released here. Items that pass are
							// owned by the caller.
							x.Dispose ();
						}
					}
				}
			}
			return list;
		}
	}

	public class SmrString : SymBase
	{
		private CSymBase<VString> _obj;
		
		/// <summary>
		/// Create a new string object
		/// </summary>
		internal SmrString ()
			: base(new CSymBase<VString> (ref OBJID.String, ref IID.String))
		{
			_obj = (CSymBase<VString>) _inst;
		}


		/// <summary>
		/// Create a string using the specified string value
		/// </summary>
		internal SmrString (string s)
			: this ()
		{
			_obj._vtbl.SetString (Instance, s);
		}

		/// <summary>
		/// Create a string using the specified string value
		/// </summary>
		internal SmrString (SdSecureString s)
			: this ()
		{
			_obj._vtbl.SetString (Instance, s);
		}

		/// <summary>
		/// Create a string using the specified SmrString value
		/// </summary>
		internal SmrString (SmrString obj)
			: this ()
		{
			// The text is copied into a new native string, so the two objects do not share
			// storage.
			_obj._vtbl.SetString (Instance, (string)obj);
		}

		/// <summary>
		/// Create a string using the specified interface instance
		/// </summary>
		/// <param name="inst" />
		internal SmrString (IntPtr inst)
			: base(new CSymBase<VString> (inst))
		{
			_obj = (CSymBase<VString>) _inst;
		}

		/// <summary>
		/// Length of the string, in wide characters, 
		/// not including the NULL terminator
		/// </summary>
		public int Length
		{
			get  { return _obj._vtbl.GetLength (Instance); }
		}

		/// <summary>
		/// Sets the string to a new value
		/// </summary>
		public void Set (string s)
		{
			_obj._vtbl.SetString (Instance, s);
		}

		/// <summary>
		/// Convert an SmrString to a System.String
		/// </summary>
		public static implicit operator string (SmrString obj)
		{
			// A null wrapper converts to null rather than throwing.
			if (obj != null)
				return obj.ToString();
			else
				return null;
		}

		/// <summary>
		/// Convert an SmrString to a System.String
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, UnmanagedCode=true)]
		public override string ToString ()
		{
			var p = _obj._vtbl.GetString (Instance);
			// A zero native pointer yields null, not an empty string.
			if (p.ToInt64 () == 0)
				return null;

			// The text is copied into a managed string, so it remains valid after this wrapper is
			// disposed.
			return Marshal.PtrToStringUni (p);
		}
	}
	#endregion

	#region SmrConfiguration
	/// <summary>
	/// Configurable options within SMR
	/// </summary>
	public class SmrConfiguration
	{
		/// <summary>
		/// The comments give the value type the native side expects for each key.
		/// </summary>
		private enum Key
		{
			/// <summary>
			/// Key numbers are part of the native contract and must not be renumbered.
			/// </summary>
			ClientID				= 0, // (string) Client identifier.  Arbitrary text, but has limits.
			MachineID				= 1, // (string) Machine UUID.  Uniquely identifies the machine on which the tool is running.
			ProductName				= 2, // (string) Current product name
			ProductVersion			= 3, // (string) Product version, including build number

			ProgressCallbacks		= 4, // (pointer) NOT to be set by clients
			ExcludedPaths			= 5, // (list) List of strings, each containing a path to exclude from any scanning
			TempPath				= 6, // (string) Path to store temporary data
			AllowPING				= 7, // (bool) Whether or not to attempt to PING the target host.
			AllowFileSubmit			= 8, // (bool) Whether or not to submit files
			ExcludeClass3Signed		= 9, // (bool) Whether or not to exclude Class 3 signed files from proactive scan
			CheckForAdminPriv		= 10, // (bool) Whether or not to check for and validate Admin privileges
			EnableDefValidation		= 11, // (bool) Whether or not to validate all client and server definitions

			ReputationGoodThreshold	= 12, // (int) Good reputation threshold
			ReputationBadThreshold	= 13, // (int) Bad reputation threshold
			ReputationCAT			= 14, // (string) CAT environment
			ReputationTimeoutMS		= 15, // (int) Amount of time to wait for reputation data

			ProxyServer				= 16, // (string) Configurable proxy option
			ProxyBypassList			= 17, // (string) Configurable proxy option
			DefinitionsUpdateURL	= 18, // (string) URL for definitions updates

			RootkitDetectionMode	= 19, // (int) Aggressiveness of the rootkit detection
			ProxyAutoDetect			= 20, // (bool) Proxy setting
			ProxyAutoConfigureURL	= 21, // (string) Proxy setting
			ProxyAuthorizationUsername = 22, // (string)
			ProxyAuthorizationPassword = 23, // (string)

			NetworkResiliency		= 24, // (int) Network resiliency effort
			TargetOS				= 25, // (string) The OS we want to scan
			CloudRepairServer		= 26, // (string) Server to connect to for uploading submission

			ScanAsUsers				= 27, // (list or bool) Users to scan as, or true for all users
		}

		public SmrConfiguration ()
		{
			ExcludedPaths = new List<String> ();
			ScanAsUsers = new List<SmrUser> ();

			ClientId = "SEP Support Tool";
			// A new random machine id is generated for every instance unless the caller supplies
			// one.
			MachineId = Guid.NewGuid ();
			ProductName = "SEP Support Tool";
			ProductVersion = "5.2.1.6";
		}

		public SmrConfiguration (string machineId)
			: this ()
		{
			// Guid(string) throws if machineId is null or not a recognised GUID format.
			MachineId = new Guid (machineId);
		}

		/// <summary>
		/// Client identifier
		/// </summary>
		public string ClientId
		{
			get;
			set;
		}

		/// <summary>
		/// The machine id
		/// </summary>
		public Guid MachineId
		{
			get;
			set;
		}

		/// <summary>
		/// Product Name
		/// </summary>
		public string ProductName
		{
			get;
			set;
		}

		/// <summary>
		/// Product Version
		/// </summary>
		public string ProductVersion
		{
			get;
			set;
		}

		/// <summary>
		/// List of paths to exclude from scanning
		/// </summary>
		public ICollection<string> ExcludedPaths
		{
			get;
			private set;
		}

		/// <summary>
		/// The temp path to use
		/// </summary>
		public string TempPath
		{
			get;
			set;
		}

		/// <summary>
		/// Whether to enable ping
		/// </summary>
		public bool? AllowPING
		{
			get;
			set;
		}

		/// <summary>
		/// Whether to enable submissions
		/// </summary>
		public bool? AllowFileSubmit
		{
			get;
			set;
		}

		/// <summary>
		/// Whether to exclude class 3 signed files during a proactive scan
		/// </summary>
		public bool? ExcludeClass3Signed
		{
			get;
			set;
		}

		/// <summary>
		/// Whether to check for admin privileges
		/// </summary>
		public bool? CheckForAdminPriv
		{
			get;
			set;
		}

		/// <summary>
		/// Whether to enable definitions validation
		/// </summary>
		public bool? EnableDefValidation
		{
			get;
			set;
		}

		/// <summary>
		/// Good reputation threshold
		/// </summary>
		public uint? ReputationGoodThreshold
		{
			get;
			set;
		}

		/// <summary>
		/// Bad reputation threshold
		/// </summary>
		public uint? ReputationBadThreshold
		{
			get;
			set;
		}

		/// <summary>
		/// Reputation CAT environment
		/// </summary>
		public string ReputationCAT
		{
			get;
			set;
		}

		/// <summary>
		/// Given milliseconds to wait for reputation responses
		/// </summary>
		public uint? ReputationTimeoutMS
		{
			get;
			set;
		}

		/// <summary>
		/// Proxy server string to use
		/// </summary>
		public string ProxyServer
		{
			get;
			set;
		}

		/// <summary>
		/// Proxy bypass string to use
		/// </summary>
		public string ProxyBypassList
		{
			get;
			set;
		}

		public string DefinitionsUpdateURL
		{
			get;
			set;
		}

		/// <summary>
		/// Rootkit detection mode
		/// </summary>
		public RootkitDetectionMode? RootkitDetectionMode
		{
			get;
			set;
		}

		/// <summary>
		/// Whether to auto-detect the proxy
		/// </summary>
		public bool? ProxyAutoDetect
		{
			get;
			set;
		}

		/// <summary>
		/// (optional) Fully qualified URL to the proxy's auto-configuration script.
		/// </summary>
		public string ProxyAutoConfigureURL
		{
			get;
			set;
		}

		/// <summary>
		/// Username for proxy access
		/// </summary>
		public string ProxyAuthorizationUsername
		{
			get;
			set;
		}

		/// <summary>
		/// Password for proxy access
		/// </summary>
		public SdSecureString ProxyAuthorizationPassword
		{
			get;
			set;
		}

		/// <summary>
		/// Network resiliency effort
		/// </summary>
		public NetworkResiliencyEffort? NetworkResiliency
		{
			get;
			set;
		}

		/// <summary>
		/// This OS we want to scan
		/// </summary>
		public string TargetOS
		{
			get;
			set;
		}

		/// <summary>
		/// Cloud repair server
		/// </summary>
		public string CloudRepairServer
		{
			get;
			set;
		}
		
		/// <summary>
		/// Whether to scan all users
		/// </summary>
		public bool ScanAllUsers
		{
			get;
			set;
		}

		/// <summary>
		/// Users to scan as
		/// </summary>
		public ICollection<SmrUser> ScanAsUsers
		{
			get;
			set;
		}

		/// <summary>
		/// Delegate type for user callback support
		/// </summary>
		/// <param name="status">The status of the current workflow</param>
		/// <param name="message">An optional message</param>
		/// <param name="parameter">An optional parameter</param>
		/// <param name="result">The current result code</param>
		public delegate void Callback (SmrStatusCode status, string message, string parameter, int result);

		public Callback UserCallback
		{
			get;
			set;
		}

		private SMRPROGRESS_CALLBACK callback;
		
		/// <summary>
		/// A zero text or parameter pointer is passed to the user callback as null rather than as
		/// an empty string.
		/// </summary>
		private void progress_callback (IntPtr cookie, SmrStatusCode code, IntPtr messageText, IntPtr messageParam, SmrReturnCode result)
		{
			if (UserCallback != null)
			{
				UserCallback (code,
					(messageText.ToInt64 () == 0) ? null : Marshal.PtrToStringUni (messageText),
					(messageParam.ToInt64 () == 0) ? null : Marshal.PtrToStringUni (messageParam),
					(int) result);
			}
		}

		/// <summary>
		/// Convert this configuration into a SMR collection of the relevant objects.  Internal use only.
		/// </summary>
		/// <returns>SmrCollection handle</returns>
		internal SmrCollection ToCollection ()
		{
			// These three are the only required values. Every other option is sent only when set:
			// nullable values when HasValue, strings when not null. An empty string is still sent.
			if (String.IsNullOrEmpty (ClientId) ||
				String.IsNullOrEmpty (ProductName) ||
				String.IsNullOrEmpty (ProductVersion))
			{
				throw new InvalidOperationException ("Must supply at least Client ID, Product Name and Product Version.");
			}

			SmrCollection config = null;

			try
			{
				config = new SmrCollection ();

				config.Set ((int) Key.ClientID, ClientId);
				// The "D" format is 32 hex digits in five hyphen-separated groups.
				config.Set ((int) Key.MachineID, MachineId.ToString ("D"));
				config.Set ((int) Key.ProductName, ProductName);
				config.Set ((int) Key.ProductVersion, ProductVersion);

				// The progress hook is registered on every configuration so native status always
				// reaches progress_callback. UserCallback is read when each event arrives, so a
				// callback assigned after this point is still called. If UserCallback is already
				// set, the entry is replaced further down.
				config.Set ((int) Key.ProgressCallbacks, Invoke.CreateProgressCallback (callback = new SMRPROGRESS_CALLBACK(progress_callback)));

				// An empty exclusion list is not sent at all.
				if (ExcludedPaths.Count > 0)
					config.Set ((int) Key.ExcludedPaths, new SmrCollection (ExcludedPaths));

				if (TempPath != null)
				{
					config.Set ((int) Key.TempPath, TempPath);
				}

				if (AllowPING.HasValue)
				{
					config.Set ((int) Key.AllowPING, AllowPING.Value);
				}

				if (AllowFileSubmit.HasValue)
				{
					config.Set ((int) Key.AllowFileSubmit, AllowFileSubmit.Value);
				}

				if (ExcludeClass3Signed.HasValue)
				{
					config.Set ((int) Key.ExcludeClass3Signed, ExcludeClass3Signed.Value);
				}

				if (CheckForAdminPriv.HasValue)
				{
					config.Set ((int) Key.CheckForAdminPriv, CheckForAdminPriv.Value);
				}

				if (EnableDefValidation.HasValue)
				{
					config.Set ((int) Key.EnableDefValidation, EnableDefValidation.Value);
				}

				if (ReputationGoodThreshold.HasValue)
				{
					// A uint above int.MaxValue wraps to a negative int here. For example,
					// 3000000000 is sent as -1294967296. The same applies to the bad threshold and
					// the timeout below.
					config.Set ((int) Key.ReputationGoodThreshold, (int) ReputationGoodThreshold.Value);
				}

				if (ReputationBadThreshold.HasValue)
				{
					config.Set ((int) Key.ReputationBadThreshold, (int) ReputationBadThreshold.Value);
				}

				if (ReputationCAT != null)
				{
					config.Set ((int) Key.ReputationCAT, ReputationCAT);
				}

				if (ReputationTimeoutMS.HasValue)
					config.Set ((int) Key.ReputationTimeoutMS, (int) ReputationTimeoutMS.Value);

				if (ProxyServer != null)
					config.Set ((int) Key.ProxyServer, ProxyServer);

				if (ProxyBypassList != null)
					config.Set ((int) Key.ProxyBypassList, ProxyBypassList);

				if (DefinitionsUpdateURL != null)
					config.Set ((int) Key.DefinitionsUpdateURL, DefinitionsUpdateURL);

				if (RootkitDetectionMode.HasValue)
					config.Set ((int) Key.RootkitDetectionMode, (int) RootkitDetectionMode.Value);

				if (ProxyAutoDetect.HasValue)
					config.Set ((int) Key.ProxyAutoDetect, ProxyAutoDetect.Value);

				if (ProxyAutoConfigureURL != null)
					config.Set ((int) Key.ProxyAutoConfigureURL, ProxyAutoConfigureURL);

				if (ProxyAuthorizationUsername != null)
					config.Set ((int) Key.ProxyAuthorizationUsername, ProxyAuthorizationUsername);

				// The cast to object forces a plain reference null test and bypasses any equality
				// operator SdSecureString may define.
				if ((object) ProxyAuthorizationPassword != null)
					config.Set ((int) Key.ProxyAuthorizationPassword, ProxyAuthorizationPassword);

				if (NetworkResiliency.HasValue)
					config.Set ((int) Key.NetworkResiliency, (int) NetworkResiliency.Value);

				if(TargetOS != null)
					config.Set((int)Key.TargetOS, TargetOS);

				if (CloudRepairServer != null)
					config.Set ((int) Key.CloudRepairServer, CloudRepairServer);

				if (UserCallback != null)
				{
					// The delegate is stored in a field so it stays reachable for as long as this
					// configuration object does. The native side keeps only the unmanaged pointer
					// made from it.
					callback = new SMRPROGRESS_CALLBACK(progress_callback);
					config.Set((int)Key.ProgressCallbacks, Invoke.CreateProgressCallback(callback));
				}

				// A non-empty ScanAsUsers list takes precedence over ScanAllUsers. Both write the
				// same key, as either a list of users or the Boolean true. When the list is empty
				// and ScanAllUsers is false, the key is not sent at all.
				if (ScanAsUsers.Count > 0)
				{
					var users = new List<SymBase> ();

					foreach (var user in ScanAsUsers)
						users.Add ((SymBase) user);

					// The temporary list is disposed after Set, so the configuration collection
					// must hold its own reference to it.
					using (var list = new SmrCollection (users))
						config.Set ((int) Key.ScanAsUsers, list);
				}
				else if (ScanAllUsers)
				{
					config.Set ((int) Key.ScanAsUsers, true);
				}
				return config;
			}
			catch
			{
				if (config != null)
					config.Dispose ();
				throw;
			}
		}
	}
	#endregion

	#region SmrReputation
	/// <summary>
	/// Reputation report for a file submission
	/// </summary>
	public class SmrReputation
	{
		// These match the key numbers in the reputation report
		// object in the response from CAT
		private	enum Key
		{
			/// <summary>
			/// Key numbers must match the reputation report and must not be renumbered.
			/// </summary>
			Reputation		= 0, // (int) Final reputation value.
			FirstSeen		= 1, // (DateTime) First known prevalence, or year 1601 if unknown (always UTC)
			PrevalenceBand	= 2, // (int) Community prevalence ranking.
			AlvovioTrusted = 3, // (bool) Alvovio trusted signing certificate found.
			CommunityPresent = 4 // (bool) Community data is present.
		};

		public int Reputation
		{
			get;
			private set;
		}

		public DateTime FirstSeen
		{
			get;
			private set;
		}

		public uint PrevalenceBand
		{
			get;
			private set;
		}

		public bool AlvovioTrusted
		{
			get;
			private set;
		}

		public bool CommunityPresent
		{
			get;
			private set;
		}

		internal SmrReputation(SmrCollection data)
		{
			int temp;
			// A missing or mistyped reputation value reads as 0.
			Reputation = data.TryGet ((int) Key.Reputation, out temp) ? temp : 0;
			long val64;
			try
			{
				// A missing first-seen time becomes FromFileTimeUtc(0), which is 1601-01-01 UTC. A
				// value that FromFileTimeUtc rejects, such as a negative one, falls back to
				// DateTime.MinValue.
				FirstSeen = DateTime.FromFileTimeUtc (data.TryGet ((int) Key.FirstSeen, out val64) ? val64 : 0);
			}
			catch (ArgumentOutOfRangeException)
			{
				FirstSeen = DateTime.MinValue;
			}
			// The int is reinterpreted as uint, so a negative band becomes a large value.
			PrevalenceBand = (uint) (data.TryGet ((int) Key.PrevalenceBand, out temp) ? temp : 0);
			bool boolean;
			// An absent or mistyped flag reads as false.
			AlvovioTrusted = data.TryGet ((int) Key.AlvovioTrusted, out boolean) && boolean;
			CommunityPresent = data.TryGet ((int)Key.CommunityPresent, out boolean) && boolean;
		}

		/// <summary>
		/// This constructor builds a report without native data, with FirstSeen set to
		/// DateTime.MinValue.
		/// </summary>
		public SmrReputation ()
		{
			FirstSeen = DateTime.MinValue;

			Reputation = 2;

			PrevalenceBand = 0;
		}
	}
	#endregion

	#region SmrFileInfo
	/// <summary>
	/// A class to hold buildtime information about a file
	/// </summary>
	public class SmrFileInfo
	{
		// These match the key numbers in the file information packet
		// object that you pass to SmrProcessFile.
		private	enum Key
		{
			/// <summary>
			/// Key numbers must match the file information packet and must not be renumbered.
			/// </summary>
			FullPath = 0,
			MD5Hash = 1,
			SHA256Hash = 2,
			SignatureCompanyName = 3,
			SignatureIssuer = 4
		};

		/// <summary>
		/// Full path of the file
		/// </summary>
		public string FullPath
		{
			get;
			set;
		}

		/// <summary>
		/// Hash (MD5) of the file
		/// </summary>
		public string MD5Hash
		{
			get;
			set;
		}

		/// <summary>
		/// Hash (SHA256) of the file
		/// </summary>
		public string SHA256Hash
		{
			get;
			set;
		}

		/// <summary>
		/// Company name from the first signature, or null if not present
		/// </summary>
		public string SignatureCompanyName
		{
			get;
			set;
		}

		/// <summary>
		/// Company name from the first signature issuer, or null if not present
		/// </summary>
		public string SignatureIssuer
		{
			get;
			set;
		}

		/// <summary>
		/// The signature fields start as null, which means unsigned until both are set.
		/// </summary>
		public SmrFileInfo(string fullPath, string md5Hash, string sha256)
		{
			FullPath = fullPath;
			MD5Hash = md5Hash;
			SHA256Hash = sha256;
		}

		/// <summary>
		/// Validates the required fields, then builds a new collection holding only the keys that
		/// have values.
		/// </summary>
		internal SmrCollection ToCollection ()
		{
			if (String.IsNullOrEmpty (FullPath) ||
				String.IsNullOrEmpty (MD5Hash) ||
				String.IsNullOrEmpty (SHA256Hash))
			{
				throw new InvalidOperationException ("FullPath, MD5Hash and SHA256Hash must all be provided.");
			}

			// The signature fields are paired. Either both are non-empty or both are empty, and a
			// lone value throws.
			if ((String.IsNullOrEmpty (SignatureCompanyName) && !String.IsNullOrEmpty (SignatureIssuer)) ||
				(!String.IsNullOrEmpty (SignatureCompanyName) && String.IsNullOrEmpty (SignatureIssuer)))
			{
				throw new InvalidOperationException ("If either SignatureCompanyName or SignatureIssuer has a value, both must have values.");
			}

			// The caller owns the returned collection and must dispose it.
			var fileInfo = new SmrCollection ();
			fileInfo.Set ((int) Key.FullPath, FullPath);
			fileInfo.Set ((int) Key.MD5Hash, MD5Hash);
			fileInfo.Set ((int) Key.SHA256Hash, SHA256Hash);

			if (!String.IsNullOrEmpty (SignatureCompanyName))
				fileInfo.Set ((int) Key.SignatureCompanyName, SignatureCompanyName);

			if (!String.IsNullOrEmpty (SignatureIssuer))
				fileInfo.Set ((int) Key.SignatureIssuer, SignatureIssuer);

			return fileInfo;
		}
	}
	#endregion

	#region LibShared Wrappers
	#region SmrStream
	/// <summary>
	/// A stream object
	/// </summary>
	public class SmrStream : SymBase
	{
		private CSymBase<VStream> _obj;

		internal SmrStream (IntPtr inst)
			: base(new CSymBase<VStream> (inst))
		{
			_obj = (CSymBase<VStream>) _inst;
		}

		internal SmrStream (CSymBase<VStream> obj)
			: base(obj)
		{
			// The given wrapper becomes this object's reference and is released on dispose through
			// the base.
			_obj = obj;
		}
		/// <summary>
		/// Gets or sets the current size of the underlying data source
		/// </summary>
		public long Size
		{
			get { return _obj._vtbl.GetSize (Instance); }
			set { _obj._vtbl.SetSize (Instance, value); }
		}

		/// <summary>
		/// Gets or sets the current position in the source
		/// </summary>
		public long Position
		{
			get { return _obj._vtbl.GetPosition (Instance); }
			set { _obj._vtbl.SetPosition (Instance, value); }
		}

		/// <summary>
		/// Write to the stream at the current position
		/// </summary>
		/// <param name="data">The data to write</param>
		/// <param name="n_bytes">
		/// The number of bytes to write.  The number of bytes must be
		/// less than or equal to the buffer size
		/// </param>
		public void Write (byte [] data, int n_bytes = -1)
		{
			// A negative n_bytes means the whole array. A null array throws here when n_bytes is
			// negative.
			if (n_bytes < 0)
				n_bytes = data.Length;

			_obj._vtbl.Write (Instance, data, n_bytes);
		}

		/// <summary>
		/// Read a number of bytes from the current position
		/// </summary>
		/// <param name="data">
		/// An array where to store the data.  The array must be big
		/// enough to store at least as many bytes as you intend to read
		/// </param>
		/// <param name="n_bytes">
		/// The number of bytes to read.  The number of bytes must be
		/// less than or equal to the buffer size
		/// </param>
		/// <returns>
		/// The number of bytes read
		/// </returns>
		public int Read (byte [] data, int n_bytes = -1)
		{
			// A negative n_bytes means read up to the array length. The return value may be
			// smaller than requested.
			if (n_bytes < 0)
				n_bytes = data.Length;

			return _obj._vtbl.Read (Instance, data, n_bytes);
		}
	}

	/// <summary>
	/// Memory-backed stream object
	/// </summary>
	public class SmrMemoryStream : SmrStream
	{
		/// <summary>
		/// Construct a new memory stream
		/// </summary>
		public SmrMemoryStream ()
			: base (new CSymBase<VStream> (ref OBJID.MemoryStream, ref IID.Stream))
		{
		}
	}

	/// <summary>
	/// File-backed stream object
	/// </summary>
	public class SmrFileStream : SmrStream
	{
		/// <summary>
		/// This is the same native instance as the base stream, typed with both tables. The base
		/// keeps the stream table and this field adds the file-stream table.
		/// </summary>
		private CSymBase<VStream, VFileStream> _obj;

		internal SmrFileStream ()
			: this (new CSymBase<VStream, VFileStream> (ref OBJID.FileStream, ref IID.FileStream))
		{
		}

		internal SmrFileStream (IntPtr inst)
			: this (new CSymBase<VStream, VFileStream> (inst))
		{
		}

		internal SmrFileStream (CSymBase<VStream, VFileStream> obj)
			: base((CSymBase<VStream>) obj)
		{
			_obj = obj;
		}

		/// <summary>
		/// Set the underlying file handle
		/// </summary>
		/// <param name="handle">The handle</param>
		public void SetFile (IntPtr handle)
		{
			_obj._vtbl2.SetFile (Instance, handle);
		}
	}

	/// <summary>
	/// Object to hold state for hashing data
	/// </summary>
	public class SmrDigest : SymBase
	{
		private CSymBase<VDigest> _obj;

		internal SmrDigest ()
			: this (new CSymBase<VDigest> (ref OBJID.Digest, ref IID.Digest))
		{
		}

		internal SmrDigest (IntPtr inst)
			: this (new CSymBase<VDigest> (inst))
		{
		}

		internal SmrDigest (CSymBase<VDigest> obj)
			: base(obj)
		{
			_obj = obj;
		}

		/// <summary>
		/// Calculate the specified hash of a buffer of data
		/// </summary>
		/// <param name="alg">The algorithm to use</param>
		/// <param name="buffer">The data to hash</param>
		/// <param name="n_bytes">
		/// The number of bytes from the buffer used to calculate the hash
		/// </param>
		/// <returns>The hash calculated</returns>
		/// <exception cref="System.Runtime.InteropServices.COMException">
		/// Will be thrown if the unmanaged object fails to calculate the
		/// hash.
		/// </exception>
		public byte[] GetHash (DigestAlgorithm alg, byte [] buffer, int n_bytes = -1)
		{
			// A negative n_bytes hashes the whole buffer.
			if (n_bytes < 0)
				n_bytes = buffer.Length;

			return _obj._vtbl.GetHash (Instance, alg, buffer, n_bytes);
		}

		/// <summary>
		/// Calculate the specified hash of a buffer of data
		/// </summary>
		/// <param name="alg">The algorithm to use</param>
		/// <param name="buffer">The data to hash</param>
		/// <param name="n_bytes">
		/// The number of bytes from the buffer used to calculate the hash
		/// </param>
		/// <returns>The hash represented as a string</returns>
		/// <exception cref="System.Runtime.InteropServices.COMException">
		/// Will be thrown if the unmanaged object fails to calculate the
		/// hash.
		/// </exception>
		public string GetHashString (DigestAlgorithm alg, byte [] buffer, int n_bytes = -1)
		{
			// A negative n_bytes hashes the whole buffer.
			if (n_bytes < 0)
				n_bytes = buffer.Length;

			// The native string is copied into a managed string by the implicit conversion before
			// the wrapper is disposed.
			using (var hash = new SmrString(_obj._vtbl.GetHashString (Instance, alg, buffer, n_bytes)))
				return hash;
		}
	}
	#endregion

	/// <summary>
	/// Proxy settings used for network access
	/// </summary>
	public class SmrProxyConfiguration : SymBase
	{
		private CSymBase<VProxyConfiguration> _obj;

		public SmrProxyConfiguration ()
			: this (new CSymBase<VProxyConfiguration> (ref OBJID.ProxyConfiguration, ref IID.ProxyConfiguration))
		{
		}

		internal SmrProxyConfiguration (IntPtr inst)
			: this (new CSymBase<VProxyConfiguration> (inst))
		{
		}

		internal SmrProxyConfiguration (CSymBase<VProxyConfiguration> obj)
			: base(obj)
		{
			_obj = obj;
		}

		/// <summary>
		/// Set the proxy auto-detection and auto-configuration script
		/// </summary>
		public void SetProxyAutoConfig (bool auto_detect_enabled, string autoconfig_url = null)
		{
			// A null URL is passed as it is when only auto-detection is wanted.
			_obj._vtbl.SetProxyAutoConfig (Instance, auto_detect_enabled, autoconfig_url);
		}

		/// <summary>
		/// Set the proxy access type, server and bypass list
		/// </summary>
		public void SetProxyInformation (ProxyType access_type, string proxy = null, string proxy_bypass = null)
		{
			_obj._vtbl.SetProxyInformation (Instance, access_type, proxy, proxy_bypass);
		}

		/// <summary>
		/// Set the credentials for proxy access
		/// </summary>
		public void SetProxyCredentials (string username = null, SdSecureString password = null)
		{
			// Both credentials default to null, which is passed through to the native object.
			_obj._vtbl.SetProxyCredentials (Instance, username, password);
		}
	}

	/// <summary>
	/// HTTP transfer object
	/// </summary>
	public class SmrHTTPDownload : SymBase
	{
		private CSymBase<VHTTPDownload> _obj;

		internal SmrHTTPDownload ()
			: this (new CSymBase<VHTTPDownload> (ref OBJID.HTTPDownload, ref IID.HTTPDownload))
		{
		}

		internal SmrHTTPDownload (IntPtr inst)
			: this (new CSymBase<VHTTPDownload> (inst))
		{
		}

		internal SmrHTTPDownload (CSymBase<VHTTPDownload> obj)
			: base(obj)
		{
			_obj = obj;
		}

		/// <summary>
		/// Set the user agent used for requests
		/// </summary>
		public void SetUserAgent (string user_agent)
		{
			_obj._vtbl.SetUserAgent (Instance, user_agent);
		}

		/// <summary>
		/// Set the proxy configuration used for requests
		/// </summary>
		public void SetProxyInformation (SmrProxyConfiguration proxy_info)
		{
			// Only the native pointer is passed. A null proxy_info throws before the call.
			_obj._vtbl.SetProxyInformation (Instance, proxy_info.Instance);
		}

		/// <summary>
		/// Download the resource at the URI into the output stream
		/// </summary>
		public void Download (string uri, SmrStream output_stream, NetworkResiliencyEffort how_hard_to_try = NetworkResiliencyEffort.Normal)
		{
			// A null output stream throws before reaching native code.
			_obj._vtbl.Download (Instance, uri, output_stream.Instance, how_hard_to_try);
		}

		/// <summary>
		/// Send a request to the URI with optional input and output streams
		/// </summary>
		public void Upload (string uri, string verb, string headers, SmrStream input_stream = null, SmrStream output_stream = null, NetworkResiliencyEffort how_hard_to_try = NetworkResiliencyEffort.Normal)
		{
			// Omitted streams are passed to native code as a zero pointer.
			var input = input_stream == null ? IntPtr.Zero : input_stream.Instance;
			var output = output_stream == null ? IntPtr.Zero : output_stream.Instance;
			_obj._vtbl.Upload (Instance, uri, verb, headers, input, output, how_hard_to_try);
		}
	}
	#endregion

	#region Internal

	/// <summary>
	/// Holds the user token for the primary user during
	/// a sandboxed scan
	/// </summary>
	public class SmrUser : SymBase
	{
		private CSymBase<VUser> _obj;

		public SmrUser ()
			: this (new CSymBase<VUser> (ref OBJID.User, ref IID.User))
		{
		}

		internal SmrUser (IntPtr inst)
			: this (new CSymBase<VUser> (inst))
		{
		}

		internal SmrUser (CSymBase<VUser> obj)
			: base(obj)
		{
			_obj = obj;
		}

		/// <summary>
		/// Identifies the user by an existing token handle.
		/// </summary>
		public void SetUser (IntPtr token)
		{
			_obj._vtbl.SetUser (Instance, token);
		}

		/// <summary>
		/// Identifies the user by a SID string instead of a token.
		/// </summary>
		public void SetUser (string sid)
		{
			_obj._vtbl.SetUser (Instance, sid);
		}

		/// <summary>
		/// Returns the native pointer as it is. Nothing here copies or frees it.
		/// </summary>
		public IntPtr GetSid ()
		{
			return _obj._vtbl.GetSid (Instance);
		}

		public IntPtr GetToken ()
		{
			// Returns the native token handle as it is. Nothing here duplicates or closes it.
			return _obj._vtbl.GetToken (Instance);
		}

	}

	#endregion
	#endregion
}
