using System;
using System.Security.Permissions;
 
namespace ClassLib
{
	// SynchMutex

	public class SynchMutex
	{
		private IntPtr hMutex;

		// Create mutex
		public bool Create(bool InitialOwner, string Name)
		{
			hMutex = Win32.CreateMutex(IntPtr.Zero, InitialOwner, Name);
			return (hMutex != IntPtr.Zero);
		}
		// Open mutex
		public bool Open(string Name)
		{
			hMutex = Win32.OpenMutex(0x001F0001, false, Name);	
			return (hMutex != IntPtr.Zero);
		}

		// Close
		public void Close()
		{
			Win32.CloseHandle(hMutex);
			hMutex = IntPtr.Zero;
		}

		// IsOpen
		public bool IsOpen()
		{
			return hMutex != IntPtr.Zero;
		}

		// Release
		public bool Release()
		{
			// This succeeds only on the thread that owns the mutex.
			return Win32.ReleaseMutex(hMutex);
		}
		// Wait
		public bool WaitOne(uint Timeout)
		{
			// A mutex abandoned by an owner that ended (WAIT_ABANDONED) is owned now too.
			uint result = Win32.WaitForSingleObject(hMutex, Timeout);
			return result == 0 || result == 0x80;
		}

	} // SynchMutex
} // ClassLib
