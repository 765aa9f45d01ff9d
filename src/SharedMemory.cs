/*
 * Shares a named block of memory between processes through a page-file-backed mapping. One side
 * calls Create with a name and size, others call Open with that name, and both then copy bytes in
 * and out with bounds-checked Write and Read relative to the mapped view; Close unmaps the view
 * and releases the handle.
 */
using System;
using System.Runtime.InteropServices;

// SharedMemory

namespace ClassLib
{
	public class SharedMemory
	{
		public enum MapProtection: int
		{
			PageNone=0x00000000,       //  same as page execute
			PageReadOnly=0x00000002,
			PageReadWrite=0x00000004,
			PageWriteCopy=0x00000008,
			SecImage=0x01000000,
			SecReserve=0x04000000,
			SecCommit=0x08000000,
			SecNoCache=0x10000000
		}

		public enum MapAccess: int
		{
			FileMapCopy=0x0001,
			FileMapWrite=0x0002,
			FileMapRead=0x0004,
			FileMapAllAccess=0x001f
		}

		private readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
		private readonly IntPtr NULL_HANDLE= IntPtr.Zero;

		private const uint GENERIC_READ		= 0x80000000;
		private const uint GENERIC_WRITE	= 0x40000000;

		private const uint OPEN_ALWAYS  = 4;

		private IntPtr handle = IntPtr.Zero;
		private int size;
		private IntPtr data;

		// Create
		public bool Create(string name, int size)
		{
			handle = Win32.CreateFileMapping(INVALID_HANDLE_VALUE,
					 IntPtr.Zero,
					 (uint)MapProtection.PageReadWrite,
					 0,
					 (uint)size,
					 name);

			if(handle != IntPtr.Zero)	{

				// Create reports success from the mapping handle alone; if mapping the view fails,
				// data stays zero and Write and Read return false.
				data = Win32.MapViewOfFile(handle, (uint)MapAccess.FileMapAllAccess, 0, 0, size);
				this.size = size;
			}

			return (handle != IntPtr.Zero);
		}

		// Open
		public bool Open(string name)
		{
			handle = Win32.OpenFileMapping((uint)MapAccess.FileMapAllAccess, false, name);

			// Get memory size
			if(handle != IntPtr.Zero) {
                data = Win32.MapViewOfFile(handle, (uint)MapAccess.FileMapAllAccess, 0, 0, 0);
				Win32.MemoryBasicInfo Info = new Win32.MemoryBasicInfo();
				// VirtualQuery reports the region in whole pages, so an opener may see a larger
				// size than the creator asked for, for example 4096 for a 100-byte block.
				Win32.VirtualQuery(data, out Info, 28);	
				size = Info.RegionSize;
			}
	
			return (handle != IntPtr.Zero);
		}

		// Close
		public void Close()
		{	
			Win32.UnmapViewOfFile(data);
			Win32.CloseHandle(handle);
			handle = IntPtr.Zero;
			size = 0;
		}

		public IntPtr GetPointer(int offset)
		{
			// The address is taken as 64 bits, so it is not cut on a 64-bit process.
			return (IntPtr)(data.ToInt64() + offset);
		}
		public bool Write(byte[] data, int offset, int count)
		{
			if(this.data == IntPtr.Zero) return false;
			// Bounds example: with size 64, offset 60 and count 8 give 68, which is rejected;
			// after Close, size is 0, so any positive count fails here.
			if(offset + count > size) return false;
			if(data == null || count == 0) return true;
			IntPtr Pointer = GetPointer(offset);
			Marshal.Copy(data, 0, Pointer, count);
			return true;
		}
		public bool Read(byte[] data, int offset, int count)
		{
			if(this.data == IntPtr.Zero) return false;
			if(offset + count > size) return false;
			if(data.Length < count) return false;
			IntPtr Source = GetPointer(offset);
			Marshal.Copy(Source, data, 0, count);
			return true;
		}


	} // SharedMemory
} // ClassLib
