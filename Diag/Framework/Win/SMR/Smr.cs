using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Alvovio.Diag.Framework.Win.SMR
{
	/// <summary>
	/// Programs the engine reported (load points, suspicious programs, an undo file's contents).
	/// </summary>
	public class SmrProgramList : List<SmrProgram>
	{
	}

	/// <summary>
	/// Version of the engine's definitions: build date and sequence number.
	/// </summary>
	public class SmrDefinitions : IDisposable
	{
		private enum Key
		{
			BuildDate = 0,		// (long) FILETIME, UTC
			SequenceNumber = 1,	// (int)
		}

		private SmrCollection _Data;

		public DateTime BuildDate { get; private set; }

		public uint SequenceNumber { get; private set; }

		internal SmrDefinitions(SmrCollection data)
		{
			_Data = data;
			long filetime;
			BuildDate = data.TryGet((int)Key.BuildDate, out filetime) ? DateTime.FromFileTimeUtc(filetime) : DateTime.MinValue;
			int seq;
			SequenceNumber = data.TryGet((int)Key.SequenceNumber, out seq) ? (uint)seq : 0;
		}

		/// <summary>"yyyyMMdd.sequence", the form the definitions' version is written in.</summary>
		public override string ToString()
		{
			return BuildDate.ToString("yyyyMMdd") + "." + SequenceNumber.ToString("000");
		}

		public void Dispose()
		{
			if (_Data != null) {
				_Data.Dispose();
				_Data = null;
			}
		}
	}

	/// <summary>
	/// The scan engine: one engine object of SMRDll.dll, set up with a configuration, that finds
	/// load points and suspicious programs, removes and restores them and keeps its definitions.
	/// Failures of the engine throw COMException.
	/// </summary>
	public class Smr : IDisposable
	{
		public enum DefStatusType
		{
			Unknown = 0,
			Error = 1,
			NotInstalled = 2,
			Unavailable = 3,
			/// <summary>The base definitions shipped with the engine.</summary>
			BaseDefs = 4, Default = BaseDefs,
			/// <summary>Definitions updated to the latest.</summary>
			CurrentDefs = 5, Latest = CurrentDefs, UpToDate = CurrentDefs,
			/// <summary>Definitions present but not updated.</summary>
			OtherDefs = 6, NonUpdatedDefs = OtherDefs,
			/// <summary>Definitions taken from an installed product's cache.</summary>
			VendorCached = 7,
			// Named in one switch case beside Latest/UpToDate (current definitions), so they need
			// a value of their own: cached definitions count as current too.
			Current = VendorCached, UpdatedDefs = VendorCached,
		}

		private CSymBase<VEngine> _Engine;
		private SmrConfiguration _Configuration;
		private SmrCollection _ConfigCollection;

		public Smr(SmrConfiguration configuration)
		{
			_Configuration = configuration;
			_ConfigCollection = configuration.ToCollection();
			_Engine = new CSymBase<VEngine>(ref OBJID.Engine, ref IID.Engine);
			_Engine._vtbl.Initialize(_Engine.Instance, _ConfigCollection.Instance);
		}

		private IntPtr Instance { get { return _Engine.Instance; } }

		public DefStatusType DefStatus
		{
			get { return _Engine._vtbl.GetDefStatus(Instance); }
		}

		public bool RebootRequired
		{
			get { return _Engine._vtbl.IsRebootRequired(Instance); }
		}

		/// <summary>Gathers and evaluates the load points.</summary>
		public SmrProgramList FindLoadpoints()
		{
			return ToProgramList(_Engine._vtbl.FindLoadpoints(Instance));
		}

		/// <summary>Scans for suspicious programs.</summary>
		public SmrProgramList FindSuspiciousPrograms()
		{
			return ToProgramList(_Engine._vtbl.FindSuspiciousPrograms(Instance));
		}

		/// <summary>Applies each program's chosen Action (remediate, quarantine ...).</summary>
		public void RemovePrograms(SmrProgramList programs)
		{
			using (SmrCollection list = ToCollection(programs)) {
				_Engine._vtbl.RemovePrograms(Instance, list.Instance);
			}
		}

		/// <summary>Restores the programs (from an undo file) whose Action asks for it.</summary>
		public void RestorePrograms(SmrProgramList programs)
		{
			using (SmrCollection list = ToCollection(programs)) {
				_Engine._vtbl.RestorePrograms(Instance, list.Instance);
			}
		}

		/// <summary>Writes what is needed to restore the programs later to undo_file.</summary>
		public void SaveUndoInfo(SmrProgramList programs, string undo_file)
		{
			using (SmrCollection list = ToCollection(programs)) {
				_Engine._vtbl.SaveUndoInfo(Instance, list.Instance, undo_file);
			}
		}

		/// <summary>The programs an undo file holds.</summary>
		public SmrProgramList DeserializePrograms(string undo_file)
		{
			return ToProgramList(_Engine._vtbl.DeserializePrograms(Instance, undo_file));
		}

		/// <summary>Updates the definitions (through the configured proxy and server).</summary>
		public void CheckForUpdates()
		{
			_Engine._vtbl.CheckForUpdates(Instance);
		}

		/// <summary>The definitions of a kind ("" for the reputation definitions); the caller disposes them.</summary>
		public SmrDefinitions GetDefinitions(string name)
		{
			return new SmrDefinitions(new SmrCollection(_Engine._vtbl.GetDefinitions(Instance, name)));
		}

		/// <summary>Asks a running scan to stop; the scan call then returns early.</summary>
		public void Abort()
		{
			_Engine._vtbl.Abort(Instance);
		}

		static SmrProgramList ToProgramList(IntPtr collection)
		{
			SmrProgramList programs = new SmrProgramList();
			using (SmrCollection list = new SmrCollection(collection)) {
				foreach (SymBase item in list.ToList(ref IID.Program)) {
					using (item) {
						try {
							programs.Add(new SmrProgram(item._inst.QueryInterface(ref IID.Program2), 2));
						}
						catch (COMException) {
							programs.Add(new SmrProgram(item._inst.QueryInterface(ref IID.Program), 1));
						}
					}
				}
			}
			return programs;
		}

		static SmrCollection ToCollection(SmrProgramList programs)
		{
			List<SymBase> items = new List<SymBase>();
			foreach (SmrProgram program in programs) {
				items.Add(program);
			}
			return new SmrCollection(items);
		}

		public void Dispose()
		{
			if (_Engine != null) {
				_Engine.Dispose();
				_Engine = null;
			}
			if (_ConfigCollection != null) {
				_ConfigCollection.Dispose();
				_ConfigCollection = null;
			}
		}
	}

	/// <summary>Function table of the engine object (IID.Engine); the HRESULT functions throw COMException on failure.</summary>
	public struct VEngine : IVtbl
	{
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate int PtrInFn(IntPtr self, IntPtr arg);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate int PtrOutFn(IntPtr self, out IntPtr result);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate int SaveFn(IntPtr self, IntPtr programs, [MarshalAs(UnmanagedType.LPWStr)] string file);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate int StrOutFn(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string arg, out IntPtr result);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate int HrFn(IntPtr self);

		PtrInFn _Initialize, _RemovePrograms, _RestorePrograms;
		PtrOutFn _FindLoadpoints, _FindSuspiciousPrograms;
		SaveFn _SaveUndoInfo;
		StrOutFn _DeserializePrograms, _GetDefinitions;
		HrFn _CheckForUpdates;
		IntFn _GetDefStatus;
		BoolFn _IsRebootRequired;
		VoidFn _Abort;

		public int Slots { get { return 12; } }

		public void Load(IntPtr vtbl, int s)
		{
			_Initialize = CSymBase.Slot<PtrInFn>(vtbl, s++);
			_FindLoadpoints = CSymBase.Slot<PtrOutFn>(vtbl, s++);
			_FindSuspiciousPrograms = CSymBase.Slot<PtrOutFn>(vtbl, s++);
			_RemovePrograms = CSymBase.Slot<PtrInFn>(vtbl, s++);
			_RestorePrograms = CSymBase.Slot<PtrInFn>(vtbl, s++);
			_SaveUndoInfo = CSymBase.Slot<SaveFn>(vtbl, s++);
			_DeserializePrograms = CSymBase.Slot<StrOutFn>(vtbl, s++);
			_CheckForUpdates = CSymBase.Slot<HrFn>(vtbl, s++);
			_GetDefinitions = CSymBase.Slot<StrOutFn>(vtbl, s++);
			_GetDefStatus = CSymBase.Slot<IntFn>(vtbl, s++);
			_IsRebootRequired = CSymBase.Slot<BoolFn>(vtbl, s++);
			_Abort = CSymBase.Slot<VoidFn>(vtbl, s++);
		}

		/// <summary>Sets the engine up with a configuration collection (SmrConfiguration.ToCollection).</summary>
		public void Initialize(IntPtr self, IntPtr config) { Marshal.ThrowExceptionForHR(_Initialize(self, config)); }
		/// <summary>A collection of program objects.</summary>
		public IntPtr FindLoadpoints(IntPtr self) { IntPtr r; Marshal.ThrowExceptionForHR(_FindLoadpoints(self, out r)); return r; }
		public IntPtr FindSuspiciousPrograms(IntPtr self) { IntPtr r; Marshal.ThrowExceptionForHR(_FindSuspiciousPrograms(self, out r)); return r; }
		public void RemovePrograms(IntPtr self, IntPtr programs) { Marshal.ThrowExceptionForHR(_RemovePrograms(self, programs)); }
		public void RestorePrograms(IntPtr self, IntPtr programs) { Marshal.ThrowExceptionForHR(_RestorePrograms(self, programs)); }
		public void SaveUndoInfo(IntPtr self, IntPtr programs, string file) { Marshal.ThrowExceptionForHR(_SaveUndoInfo(self, programs, file)); }
		public IntPtr DeserializePrograms(IntPtr self, string file) { IntPtr r; Marshal.ThrowExceptionForHR(_DeserializePrograms(self, file, out r)); return r; }
		public void CheckForUpdates(IntPtr self) { Marshal.ThrowExceptionForHR(_CheckForUpdates(self)); }
		/// <summary>A collection: 0 build date (long FILETIME UTC), 1 sequence number (int).</summary>
		public IntPtr GetDefinitions(IntPtr self, string name) { IntPtr r; Marshal.ThrowExceptionForHR(_GetDefinitions(self, name, out r)); return r; }
		public Smr.DefStatusType GetDefStatus(IntPtr self) { return (Smr.DefStatusType)_GetDefStatus(self); }
		public bool IsRebootRequired(IntPtr self) { return _IsRebootRequired(self); }
		public void Abort(IntPtr self) { _Abort(self); }
	}
}
