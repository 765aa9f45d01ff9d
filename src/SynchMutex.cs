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
			hMutex = Win32.CreateMutex((IntPtr)0, InitialOwner, Name);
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
			// An abandoned mutex does not return 0, so this gives false even though the calling
			// thread now owns the mutex.
			return Win32.WaitForSingleObject(hMutex, Timeout) == 0;
		}

	} // SynchMutex
} // ClassLib
