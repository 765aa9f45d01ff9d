/*
 * Carries one message at a time through a named shared-memory block paired with a named event.
 * Write stores the ident, the length and the bytes, then signals the event; Read waits for that
 * signal and copies them back. One side calls Create to make both objects, and the other calls
 * Open to attach to them by the same name. Each write overwrites the previous message, so a line
 * carries one direction only and each message must be read before the next write.
 */
using System;
using System.Text;
using System.Threading;

namespace ClassLib
{
	public class MailboxLineOld
	{
		public Encoding encoding = Encoding.Unicode;
		private SharedMemory mem;
		private SynchEvent evt;
		private string name;

		private bool error = false;
		private bool timeout = false;
		public bool Error { get{return error;} }
		public bool Timeout { get{return timeout;} }

		public bool Create(string name,int size)
		{
			mem = new SharedMemory();
			// The line holds the ident (4 bytes), the length (4), size bytes of data and an end mark (2).
			mem.Create("MailboxLine.mem." + name, size + 10);
			evt = new SynchEvent();
			evt.Create(false, false, "MailboxLine.evt." + name);
			error = false;
			timeout = false;
			this.name = name;
			return true;
		}
		/// <summary>
		/// Retries opening the event every 50 ms until it exists or timeout ms have passed, since
		/// the creating side may start later. The memory is opened only after the event.
		/// </summary>
		public bool Open(string name, int timeout)
		{
			evt = new SynchEvent();
			error = false;
			this.timeout = false;
			TimerX timer = new TimerX();
			do
			{
				if (evt.Open("MailboxLine.evt." + name))
					break;
				Thread.Sleep(50);
			}
			while (!timer.Elapsed(timeout));
			if (evt.IsOpen() == false)
				return false;
			mem = new SharedMemory();
			bool ret = mem.Open("MailboxLine.mem." + name);
			if (!ret)
			{
				evt.Close();
				evt = null;
			}
			this.name = name;
			return ret;
		}
		public void Close()
		{
			if (mem != null)
			{
				mem.Close();
				mem = null;
			}
			if (evt != null)
			{
				evt.Close();
				evt = null;
			}
		}
		/// <summary>
		/// Timeout is set when no signal arrives within timeout ms. Error is set when the line is
		/// not open or a copy fails. A stored length of zero or less returns null with neither flag
		/// set, so an empty message looks like a failure unless the flags are checked.
		/// </summary>
		public byte[] Read(int timeout,ref uint ident)
		{
			if (evt == null || mem == null)
			{
				error = true;
				return null;
			}
			bool wait = evt.WaitOne(timeout);
			this.timeout = !wait;
			error = false;
			if (!wait)
				return null;
			byte[] data_ident = new byte[4];
			if (!mem.Read(data_ident, 0, 4))
			{
				error = true;
				return null;
			}
			ident = BitConverter.ToUInt32(data_ident, 0);

			byte[] data_size = new byte[4];
			if (!mem.Read(data_size, 4, 4))
			{
				error = true;
				return null;
			}
			int size = BitConverter.ToInt32(data_size, 0);
			if (size <= 0)
				return null;
			byte[] data = new byte[size];
			if (!mem.Read(data, 8, size))
			{
				error = true;
				return null;
			}
			return data;
		}
		public string ReadText(int timeout,ref uint ident)
		{
			byte[] data = Read(timeout, ref ident);
			if (data == null)
				return null;
			return encoding.GetString(data);
		}
		public bool Write(byte[] data,uint ident)
		{
			error = false;
			timeout = false;
			if (evt == null || mem == null)
			{
				error = true;
				return false;
			}
			// ident
			byte[] data_ident = BitConverter.GetBytes(ident);
			if (!mem.Write(data_ident, 0, data_ident.Length))
			{
				error = true;
				return false;
			}
			// length
			int size = data == null ? 0 : data.Length;
			byte[] data_size = BitConverter.GetBytes(size);
			if (!mem.Write(data_size, 4, data_size.Length))
			{
				error = true;
				return false;
			}
			// data
			if (!mem.Write(data, 8, size))
			{
				error = true;
				return false;
			}
			byte[] data_end = new byte[2];
			if (!mem.Write(data_end, 8 + size, data_end.Length))
			{
				error = true;
				return false;
			}
			evt.SetEvent();
			return true;
		}
		public bool WriteText(string data,uint ident)
		{
			return Write(encoding.GetBytes(data), ident);
		}
		/// <summary>
		/// Offset 8 is where the message bytes begin, after the ident and the length.
		/// </summary>
		public IntPtr GetMemPointer(int offset)
		{
			return mem.GetPointer(offset);
		}
	}
}
