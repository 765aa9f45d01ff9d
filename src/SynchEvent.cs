/*
 * Wraps a named Win32 event so that processes or threads can signal one another. Create or Open
 * stores the handle, which SetEvent, ResetEvent and WaitOne then use until Close releases it.
 */
using System;
using System.Security.Permissions;


// SynchEvent

namespace ClassLib
{
	public class SynchEvent
	{
		private IntPtr hEvent;
		private string name;

		// Create event
		public bool Create(bool ManualReset, bool InitialState, string Name)
		{
			this.name = Name;
			hEvent = Win32.CreateEvent(IntPtr.Zero, ManualReset, InitialState, Name);
			return (hEvent != IntPtr.Zero);
		}
		// Open Event
		public bool Open(string Name)
		{
			this.name = Name;
			hEvent = Win32.OpenEvent(0x001F0003, false, Name);	
			return (hEvent != IntPtr.Zero);
		}

		// Close
		public void Close()
		{
			Win32.CloseHandle(hEvent);
			hEvent = IntPtr.Zero;
		}

		// IsOpen
		public bool IsOpen()
		{
			return hEvent != IntPtr.Zero;
		}

		// SetEvent
		public bool SetEvent()
		{
			return Win32.SetEvent(hEvent);
		}
		// ResetEvent
		public bool ResetEvent()
		{
			return Win32.ResetEvent(hEvent);
		}

		// Wait
		public bool WaitOne(int Timeout)
		{
			// Only a signalled wait returns true; timeout and failure both return false, and a
			// Timeout of -1 becomes 0xFFFFFFFF, an infinite wait.
			return Win32.WaitForSingleObject(hEvent, (uint)Timeout) == 0;
		}

	} // SynchEvent
} // ClassLib
