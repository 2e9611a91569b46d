/*
 * Wraps the advapi32 event tracing calls that start a session, enable or disable a provider on it,
 * and query, update, flush or stop it. Properties is a variable-length block: a fixed
 * EVENT_TRACE_PROPERTIES header followed by the logger name and log file name strings, whose
 * offsets the header records. Each public wrapper hands it to native code through an IntPtr cast.
 * StartTrace fills in a session handle as a plain ulong, and the caller passes it to the other
 * calls.
 */
using System;
using System.Runtime.InteropServices;

using Alvovio.Diag.Framework.Win;

namespace Alvovio.Diag.Framework.WinApi {
	public static class EventTracing {
		#region Start/Enable Trace
		[DllImport("advapi32.dll", CharSet=CharSet.Unicode)]
		private static extern WinError StartTrace (ref  ulong SessionHandle,  [In]  string SessionName,  IntPtr Properties);

		public static WinError StartTrace (ref  ulong SessionHandle,  string SessionName,  Properties Properties)
		{
			return StartTrace(ref SessionHandle, SessionName, (IntPtr) Properties);
		}

		[DllImport("advapi32.dll", CharSet=CharSet.Unicode)]
		private static extern WinError EnableTrace (bool Enable,  uint EnableFlag,  TraceLevel EnableLevel,  ref  Guid ControlGuid,  ulong SessionHandle);

		public static WinError EnableTrace (Guid guid,  ulong session_handle,  TraceLevel traceLvl)
		{
			// Enable is true and the flag value is fixed, so only the level varies between
			// callers.
			return EnableTrace(true, 0xffffu, traceLvl, ref guid, session_handle);
		}

		public static WinError DisableTrace (Guid guid,  ulong session_handle)
		{
			// Disabling sends flag 0 and level None for the same provider GUID.
			return EnableTrace(false, 0, TraceLevel.None, ref guid, session_handle);
		}
		#endregion

		#region ControlTrace
		[DllImport("advapi32.dll", CharSet=CharSet.Unicode)]
		private static extern WinError ControlTrace (ulong SessionHandle,  string SessionName,  IntPtr Properties,  TraceControl ControlCode);

		public static WinError ControlTrace (ulong SessionHandle,  Properties Properties,  TraceControl ControlCode)
		{
			// Identifies the session by handle only and passes no name.
			return ControlTrace(SessionHandle, null, (IntPtr) Properties, ControlCode);
		}

		public static WinError ControlTrace (string SessionName,  Properties Properties,  TraceControl ControlCode)
		{
			// Identifies the session by name only, with handle 0.
			return ControlTrace(0, SessionName, (IntPtr) Properties, ControlCode);
		}
		#endregion

		#region Helper defenitions
		// EVENT_TRACE_PROPERTIES
		public class Properties : VariableLengthStructure<Properties.EVENT_TRACE_PROPERTIES>
		{
			/// <summary>
			/// Laid out in declaration order after the 48-byte WNODE_HEADER. LoggerThreadId is
			/// pointer-sized, so the struct's size differs between 32-bit and 64-bit processes.
			/// </summary>
			public struct EVENT_TRACE_PROPERTIES
			{
				public WNODE_HEADER Wnode;
				public uint BufferSize;
				public uint MinimumBuffers;
				public uint MaximumBuffers;
				public uint MaximumFileSize;
				public LoggingMode LogFileMode;
				public uint FlushTimer;
				public TraceEnableFlags EnableFlags;
				public int AgeLimit;
				public uint NumberOfBuffers;
				public uint FreeBuffers;
				public uint EventsLost;
				public uint BuffersWritten;
				public uint LogBuffersLost;
				public uint RealTimeBuffersLost;
				internal IntPtr LoggerThreadId;
				public uint LogFileNameOffset;
				public uint LoggerNameOffset;
			}

			/// <summary>
			/// Explicit offsets let paired fields share storage: HistoricalContext covers Version
			/// and Linkage (bytes 8 to 15), and KernelHandle starts at the same byte 16 as
			/// TimeStamp. Flags at offset 44 ends the 48-byte header.
			/// </summary>
			[StructLayout(LayoutKind.Explicit)]
			public struct WNODE_HEADER
			{
				[FieldOffset(0)]
				public uint BufferSize;
				[FieldOffset(4)]
				public uint ProviderId;
				[FieldOffset(8)]
				public ulong HistoricalContext;
				[FieldOffset(8)]
				public uint Version;
				[FieldOffset(12)]
				public uint Linkage;
				
				[FieldOffset(16)]
				internal IntPtr KernelHandle;
				[FieldOffset(16)]
				public ulong TimeStamp;

				[FieldOffset(24)]
				public Guid Guid;
				[FieldOffset(40)]
				public ClockSource ClientContext;
				[FieldOffset(44)]
				public WNodeFlags Flags;
			}

			private string _LogFileName;
			private string _LoggerName;

			/// <summary>
			/// Without a GUID, each instance gets a fresh random one.
			/// </summary>
			public Properties () : this(Guid.NewGuid())
			{
			}

			public Properties (Guid guid) : base(-1, VLSMemoryBlockType.HGlobal)
			{
				// The recorded size starts at FirstAvailableOffset, the same offset where the
				// logger name is later written. CopyVariableDataToUnmanaged replaces this value.
				Header.t.Wnode.BufferSize = (uint) this.FirstAvailableOffset;
				// Every session built here uses the QueryPerformanceCounter clock and the
				// TracedGuid flag.
				Header.t.Wnode.ClientContext = ClockSource.QueryPerformanceCounter;
				Header.t.Wnode.Flags = WNodeFlags.TracedGuid;
				Header.t.Wnode.Guid = guid;
			}

			public string LogFileName
			{
				get
				{
					CheckDirty();
					return this._LogFileName;
				}

				set
				{
					this._LogFileName = value;
					SetDirty();
				}
			}

			public string LoggerName
			{
				get
				{
					CheckDirty();
					return this._LoggerName;
				}

				set
				{
					this._LoggerName = value;
					SetDirty();
				}
			}

			protected override void CopyVariableDataFromUnmanaged()
			{
				// Reads both names back from the offsets stored in the header. Going through the
				// setters calls SetDirty for each name.
				LoggerName = ReadUnicodeStringAt((int) Header.t.LoggerNameOffset, -1);
				LogFileName = ReadUnicodeStringAt((int) Header.t.LogFileNameOffset, -1);
			}

			protected override void CopyVariableDataToUnmanaged()
			{
				// The logger name goes first, at FirstAvailableOffset. The value returned from
				// writing it becomes the log file name's offset, and the value returned from
				// writing the file name becomes the Wnode buffer size, so the order of these three
				// lines carries the layout.
				Header.t.LoggerNameOffset = (uint) FirstAvailableOffset;
				Header.t.LogFileNameOffset = (uint) WriteUnicodeStringAt(this.FirstAvailableOffset, LoggerName, true);
				Header.t.Wnode.BufferSize = (uint) WriteUnicodeString(LogFileName, true);
			}
		}

		/// <summary>
		/// Combined bitwise into EnableFlags of the properties header.
		/// </summary>
		[Flags]
		public enum TraceEnableFlags : int
		{
			Process = 0x00000001,
			Thread = 0x00000002,
			ImageLoad = 0x00000004,
			ProcessCounters = 0x00000008,
			CSwitch = 0x00000010,
			DPC = 0x00000020,
			Interrupt = 0x00000040,
			SystemCall = 0x00000080,
			DiskIO = 0x00000100,
			DiskFileIO = 0x00000200,
			DiskIoInit = 0x00000400,
			Dispatcher = 0x00000800,
			MemoryPageFaults = 0x00001000,
			MemoryHardFaults = 0x00002000,
			VirtualAlloc = 0x00004000,
			TcpIp = 0x00010000,
			Registry = 0x00020000,
			ALPC = 0x00100000,
			SplitIO = 0x00200000,
			Driver = 0x00800000,
			Profile = 0x01000000,
			FileIO = 0x02000000,
			FileIOInit = 0x04000000,
		}

		public enum TraceLevel : int
		{
			None = 0,
			Critical = 1,
			Error = 2,
			Warning = 3,
			Information = 4,
			Verbose = 5,
		}

		/// <summary>
		/// Values passed as the control code to ControlTrace.
		/// </summary>
		public enum TraceControl : int
		{
			Query = 0,
			Stop = 1,
			Update = 2,
			Flush = 3
		}

		[Flags]
		public enum WNodeFlags : uint
		{
			TracedGuid = 0x00020000
		}

		public enum ClockSource : uint
		{
			QueryPerformanceCounter = 1,
			SystemTime = 2,
			CpuCycleCounter = 3
		}

		/// <summary>
		/// Combined bitwise into LogFileMode of the properties header.
		/// </summary>
		[Flags]
		public enum LoggingMode : uint
		{
			None = 0x00000000,
			Sequential = 0x00000001,
			Circular = 0x00000002,
			Append = 0x00000004,
			NewFile = 0x00000008,
			Preallocate = 0x00000020,
			SecureMode = 0x00000080,
			RealTimeMode = 0x00000100,
			BufferingMode = 0x00000400,
			PrivateLoggerMode = 0x00000800,
			UseKBytesForSize = 0x00002000,
			UseGlobalSequence = 0x00004000,
			UseLocalSequence = 0x00008000,
			RelogMode = 0x00010000,
			PrivateInProc = 0x00020000,
			UsePagedMemory = 0x01000000,
			NoPerProcessorBuffering = 0x10000000
		}

		#endregion
	}
}
