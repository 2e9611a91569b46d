using System;
using System.Runtime.InteropServices;

namespace Alvovio.Diag.Framework.WinApi
{
	/// <summary>
	/// A block of unmanaged memory that can grow; freed on Dispose (or by the finalizer).
	/// </summary>
	public abstract class UnmanagedMemoryBlock : IDisposable
	{
		protected IntPtr _Ptr;

		public int Length { get; private set; }

		protected UnmanagedMemoryBlock(int length)
		{
			_Ptr = Allocate(length);
			Length = length;
		}

		~UnmanagedMemoryBlock()
		{
			Dispose();
		}

		/// <summary>The start of the block.</summary>
		public static implicit operator IntPtr(UnmanagedMemoryBlock block)
		{
			return block._Ptr;
		}

		/// <summary>The address offset bytes into the block.</summary>
		public IntPtr PtrAt(long offset)
		{
			if (offset < 0 || offset > Length) {
				throw new ArgumentOutOfRangeException("offset");
			}
			return new IntPtr(_Ptr.ToInt64() + offset);
		}

		/// <summary>Resizes the block, keeping its contents up to the smaller length.</summary>
		public void Reallocate(int length)
		{
			_Ptr = Resize(_Ptr, length);
			Length = length;
		}

		public void Dispose()
		{
			if (_Ptr != IntPtr.Zero) {
				Free(_Ptr);
				_Ptr = IntPtr.Zero;
				Length = 0;
			}
			GC.SuppressFinalize(this);
		}

		protected abstract IntPtr Allocate(int length);

		protected abstract IntPtr Resize(IntPtr ptr, int length);

		protected abstract void Free(IntPtr ptr);
	}

	/// <summary>Memory from the process heap (Marshal.AllocHGlobal).</summary>
	public class HGlobalMemoryBlock : UnmanagedMemoryBlock
	{
		public HGlobalMemoryBlock(int length) : base(length) { }

		protected override IntPtr Allocate(int length) { return Marshal.AllocHGlobal(length); }

		protected override IntPtr Resize(IntPtr ptr, int length) { return Marshal.ReAllocHGlobal(ptr, new IntPtr(length)); }

		protected override void Free(IntPtr ptr) { Marshal.FreeHGlobal(ptr); }
	}

	/// <summary>Memory from the COM task allocator (Marshal.AllocCoTaskMem).</summary>
	public class CoTaskMemBlock : UnmanagedMemoryBlock
	{
		public CoTaskMemBlock(int length) : base(length) { }

		protected override IntPtr Allocate(int length) { return Marshal.AllocCoTaskMem(length); }

		protected override IntPtr Resize(IntPtr ptr, int length) { return Marshal.ReAllocCoTaskMem(ptr, length); }

		protected override void Free(IntPtr ptr) { Marshal.FreeCoTaskMem(ptr); }
	}
}
