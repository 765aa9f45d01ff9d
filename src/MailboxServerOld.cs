/*
 * Serves requests that arrive on a pair of shared-memory lines. A background reader waits on the
 * request line, answers single-byte control codes itself, and passes other messages to Callback or
 * CallbackText. It writes each reply with the request's ident so the client can match it. With
 * CreateMulti, the lines become a control point: each open-channel request spawns a new server
 * with its own lines and reader, which is kept in channels and stopped and closed with the parent.
 * Create or CreateMulti must run before Start.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace ClassLib
{
	public class MailboxServerOld
	{
		//-----------------------------------------------------------------
		// VARS
		private MailboxLineOld requestPipe = new MailboxLineOld();
		private MailboxLineOld responsePipe = new MailboxLineOld();
		private bool exitpending = false;
		private bool exitdone = false;
		private string name;
		private int index;
		private int size;
		private int sizeChannel;
		private List<MailboxServerOld> channels = new List<MailboxServerOld>();
		private Thread thread;

		private Mutex mut = new Mutex();
		public Encoding encoding = Encoding.Unicode;

		public dgCallback Callback;
		public dgCallbackText CallbackText;
		public bool useMutex = false;
		public string Name
		{
			get
			{
				return name;
			}
		}
		public int Channel
		{
			get
			{
				return index;
			}
		}
		//-----------------------------------------------------------------
		public delegate byte[] dgCallback(MailboxServerOld sender, byte[] data);
		public delegate string dgCallbackText(MailboxServerOld sender, string text);

		public bool Create(string name, int size)
		{
			if (!requestPipe.Create("MailboxServer.Request." + name, size))
				return false;

			if (!responsePipe.Create("MailboxServer.Response." + name, size))
			{
				requestPipe.Close();
				return false;
			}
			this.name = name;
			this.size = size;
			return true;
		}

		public bool Start()
		{
			thread = new Thread(Reader);
			thread.Start();
			return true;
		}

		public bool CreateMulti(string name, int size)
		{
			channels.Clear();
			this.name = name;
			this.size = size;
			sizeChannel = size;
			// The control line is 4096 bytes; a client asking for the size gets the channel size.
			bool ok = Create(name, 4096);
			this.size = size;
			return ok;
		}

		public void Close()
		{
			Stop();
			// The reader ends within its 100 ms wait; its pipes are closed after it.
			if (thread != null)
				thread.Join();
			requestPipe.Close();
			responsePipe.Close();
			lock (channels)
			{
				for (int i = 0; i < channels.Count; i++)
					channels[i].Close();
				channels.Clear();
			}
		}

		public bool Stop()
		{
			exitpending = true;
			bool error = false;
			lock (channels)
			{
				for (int i = 0; i < channels.Count; i++)
				{
					if (!channels[i].Stop())
						error = true;
				}
			}
			// True once this reader and every channel's reader have ended.
			return exitdone & !error;
		}

		private void Reader()
		{
			exitdone = false;
			while (!exitpending)
			{
				uint ident = 0;
				// The 100 ms wait keeps the loop checking exitpending. A message read after a stop
				// has been requested gets no reply.
				byte[] request = requestPipe.Read(100, ref ident);
				if (exitpending)
					break;
				if (!requestPipe.Timeout)
				{
					byte[] ret = null;
					// Any single-byte value outside 0 to 4 gets an empty reply.
					if (request != null && request.Length == 1)
					{
						switch (request[0])
						{
							case 0:
								// alive
								ret = new byte[1];
								break;
							case 1:
								// open channel
								MailboxServerOld channel = new MailboxServerOld();
								channel.Callback = Callback;
								channel.CallbackText = CallbackText;
								string channelName = string.Format("{0}.Channel#{1}", this.name, channels.Count + 1);
								channel.index = channels.Count + 1;
								if (channel.Create(channelName, sizeChannel))
								{
									channel.Start();
									lock (channels)
										channels.Add(channel);
									ret = encoding.GetBytes(channelName);
								}
								break;
							case 2:
								// close channel
								exitpending = true;
								break;
							case 3:
								// get size
								ret = BitConverter.GetBytes(size);
								break;
							case 4:
								// get name
								ret = encoding.GetBytes(name);
								break;
						}
					}
					else
					{
						// Callback takes precedence over CallbackText. When useMutex is set, the
						// call holds this instance's mutex, which is released in finally even if
						// the callback throws.
						if (Callback != null)
						{
							if (useMutex)
								mut.WaitOne();
							try
							{
								ret = Callback(this, request);
							}
							finally
							{
								if (useMutex)
									mut.ReleaseMutex();
							}
						}
						else if (CallbackText != null)
						{
							if (useMutex)
								mut.WaitOne();
							try
							{
								// An empty message reads as null and is passed on as empty text.
								string text = request == null ? string.Empty : encoding.GetString(request);
								text = CallbackText(this, text);
								ret = text == null ? null : encoding.GetBytes(text);
							}
							finally
							{
								if (useMutex)
									mut.ReleaseMutex();
							}
						}
					}
					responsePipe.Write(ret, ident);
				}
			}
			exitdone = true;
		}

		public IntPtr GetPointerRequest(int offset)
		{
			return requestPipe.GetMemPointer(offset);
		}

		public IntPtr GetPointerResponse(int offset)
		{
			return responsePipe.GetMemPointer(offset);
		}
	}
}
