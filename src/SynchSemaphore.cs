/*
 * Wraps a named Win32 semaphore: Create or Open obtains the handle, WaitOne takes one count and
 * Release returns one.
 */
using System;
using System.Security.Permissions;
using System.Threading;


// SynchSemaphore

namespace ClassLib
{
	public class SynchSemaphore
	{
		public IntPtr hSemaphore;

		// Create semaphore
		public bool Create(int InitialCount, int MaximumCount, string Name)
		{
			hSemaphore = Win32.CreateSemaphore(IntPtr.Zero, InitialCount, MaximumCount, Name);
			return (hSemaphore != IntPtr.Zero);
		}
		// Open semaphore
		public bool Open(string Name)
		{
			hSemaphore = Win32.OpenSemaphore(0x001F0003, false, Name);	
			return (hSemaphore != IntPtr.Zero);
		}

		// Close
		public void Close()
		{
			Win32.CloseHandle(hSemaphore);
		}

		// IsOpen
		public bool IsOpen()
		{
			return hSemaphore != IntPtr.Zero;
		}

		// Release
		public bool Release()
		{
			long Count = 0;
			return Win32.ReleaseSemaphore(hSemaphore, 1, ref Count);
		}

		// Wait
		public bool WaitOne(int Timeout)
		{
			// True only when a count was taken; a Timeout of -1 casts to 0xFFFFFFFF and waits
			// without limit.
			return Win32.WaitForSingleObject(hSemaphore, (uint)Timeout) == 0;
		}

	} // SynchSemaphore
} // ClassLib
