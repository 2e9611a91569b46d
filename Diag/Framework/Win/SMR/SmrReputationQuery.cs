using System;
using System.Runtime.InteropServices;

namespace Alvovio.Diag.Framework.Win.SMR
{
	/// <summary>
	/// A failure code (HRESULT) the engine returned.
	/// </summary>
	public class SmrException : Exception
	{
		public int Code { get; private set; }

		public SmrException(int code, string message)
			: base(message + " (0x" + code.ToString("X8") + ")")
		{
			Code = code;
			HResult = code;
		}

		/// <summary>Throws for a failure code; does nothing for success.</summary>
		internal static void Check(int hr, string what)
		{
			if (hr < 0) {
				throw new SmrException(hr, what);
			}
		}
	}

	/// <summary>
	/// A batch reputation look-up through the engine: files are added by their hashes, the batch
	/// is sent to the reputation service, and each file's report is then read by its SHA-256.
	/// </summary>
	public class SmrReputationQuery : SymBase
	{
		private CSymBase<VReputationQuery> _obj;

		public SmrReputationQuery()
			: this(new CSymBase<VReputationQuery>(ref OBJID.ReputationQuery, ref IID.ReputationQuery))
		{
		}

		internal SmrReputationQuery(CSymBase<VReputationQuery> obj)
			: base(obj)
		{
			_obj = obj;
		}

		/// <summary>Starts a batch for the service at host_name, reached through proxy_config (may be null).</summary>
		public void BeginQuery(string public_key, string host_name, string application_name, SmrProxyConfiguration proxy_config)
		{
			_obj._vtbl.BeginQuery(Instance, public_key, host_name, application_name, proxy_config == null ? IntPtr.Zero : proxy_config.Instance);
		}

		/// <summary>Adds a file (path and hashes) to the batch.</summary>
		public void AddToQuery(SmrFileInfo file)
		{
			using (SmrCollection info = file.ToCollection()) {
				_obj._vtbl.AddToQuery(Instance, info.Instance);
			}
		}

		/// <summary>Sends the batch; the answers arrive in the background.</summary>
		public void SubmitQuery()
		{
			_obj._vtbl.SubmitQuery(Instance);
		}

		/// <summary>Waits for the answers; throws SmrException with code 0x800705B4 when they have not all come within ms.</summary>
		public void WaitForResults(uint ms)
		{
			_obj._vtbl.WaitForResults(Instance, ms);
		}

		/// <summary>The report of the file with this SHA-256, waiting up to ms for it.</summary>
		public SmrReputation GetResult(byte[] sha256, int ms)
		{
			using (SmrCollection report = new SmrCollection(_obj._vtbl.GetResult(Instance, sha256, (uint)ms))) {
				return new SmrReputation(report);
			}
		}
	}

	/// <summary>Function table of the reputation query object (IID.ReputationQuery); failures throw SmrException.</summary>
	public struct VReputationQuery : IVtbl
	{
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		delegate int BeginFn(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string public_key, [MarshalAs(UnmanagedType.LPWStr)] string host,
			[MarshalAs(UnmanagedType.LPWStr)] string application, IntPtr proxy);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate int PtrInFn(IntPtr self, IntPtr arg);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate int HrFn(IntPtr self);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate int WaitFn(IntPtr self, uint ms);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] delegate int ResultFn(IntPtr self, [In] byte[] sha256, int length, uint ms, out IntPtr report);

		BeginFn _BeginQuery;
		PtrInFn _AddToQuery;
		HrFn _SubmitQuery;
		WaitFn _WaitForResults;
		ResultFn _GetResult;

		public int Slots { get { return 5; } }

		public void Load(IntPtr vtbl, int s)
		{
			_BeginQuery = CSymBase.Slot<BeginFn>(vtbl, s++);
			_AddToQuery = CSymBase.Slot<PtrInFn>(vtbl, s++);
			_SubmitQuery = CSymBase.Slot<HrFn>(vtbl, s++);
			_WaitForResults = CSymBase.Slot<WaitFn>(vtbl, s++);
			_GetResult = CSymBase.Slot<ResultFn>(vtbl, s++);
		}

		public void BeginQuery(IntPtr self, string public_key, string host, string application, IntPtr proxy)
		{
			SmrException.Check(_BeginQuery(self, public_key, host, application, proxy), "BeginQuery");
		}

		/// <summary>Adds a file information collection (SmrFileInfo.ToCollection).</summary>
		public void AddToQuery(IntPtr self, IntPtr file_info) { SmrException.Check(_AddToQuery(self, file_info), "AddToQuery"); }
		public void SubmitQuery(IntPtr self) { SmrException.Check(_SubmitQuery(self), "SubmitQuery"); }
		public void WaitForResults(IntPtr self, uint ms) { SmrException.Check(_WaitForResults(self, ms), "WaitForResults"); }

		/// <summary>A reputation report collection (see SmrReputation).</summary>
		public IntPtr GetResult(IntPtr self, byte[] sha256, uint ms)
		{
			IntPtr report;
			SmrException.Check(_GetResult(self, sha256, sha256.Length, ms, out report), "GetResult");
			return report;
		}
	}
}
