/*
 * Talks to a MailboxServerOld over a pair of shared-memory lines. Requests go into
 * "MailboxServer.Request.<name>", and replies come back on "MailboxServer.Response.<name>".
 * Single-byte messages are control codes that the server answers itself: 0 alive, 1 open channel,
 * 2 close channel, 3 size, 4 name. Every other message goes to the server's callback. Open must
 * succeed before any command, while OpenChannel asks the control line for a private channel and
 * then reopens on it.
 */
using System;
using System.Text;
using System.Threading;

namespace ClassLib
{
	public class MailboxClientOld
	{
		private MailboxLineOld requestPipe = new MailboxLineOld();
		private MailboxLineOld responsePipe = new MailboxLineOld();
		private string name;

		public Encoding encoding = Encoding.Unicode;
		public int timeout = 5000;
		public MailboxServerOld server;
		private uint identRequest = 0;

		public bool Open(string name)
		{
			// ***************************** request channel
			if (!requestPipe.Open("MailboxServer.Request." + name, timeout))
				return false;
			// *************************** response channel
			if (!responsePipe.Open("MailboxServer.Response." + name, timeout))
			{
				requestPipe.Close();
				return false;
			}
			this.name = name;
			return true;
		}

		/// <summary>
		/// Probes for a server with a short 200 ms open and an alive request, then closes and
		/// restores the previous timeout.
		/// </summary>
		public bool Check(string name)
		{
			int timeoutOld = timeout;
			timeout = 200;
			if (!Open(name))
			{
				timeout = timeoutOld;
				return false;
			}
			byte[] response = CommandInternal(0);
			Close();
			timeout = timeoutOld;
			return response != null;
		}

		public bool OpenChannel(string name)
		{
			if (!Open(name))
				return false;
			byte[] response = CommandInternal(1);
			Close();
			if (response == null)
				return false;
			this.name = encoding.GetString(response);
			return Open(this.name);
		}

		public void Close()
		{
			requestPipe.Close();
			responsePipe.Close();
		}

		public void CloseChannel()
		{
			CommandInternal(2);
			requestPipe.Close();
			responsePipe.Close();
		}

		public int GetSize()
		{
			byte[] response = CommandInternal(3);
			if (response == null)
				return 0;
			return BitConverter.ToInt32(response, 0);
		}

		public string GetName()
		{
			byte[] response = CommandInternal(4);
			if (response == null)
				return null;
			return encoding.GetString(response);
		}

		/// <summary>
		/// One-byte messages are refused because the server treats them as control codes. Each
		/// request gets a fresh ident, and replies carrying other idents are read and dropped until
		/// the matching one arrives or a timeout occurs. When server is set, its callback runs here
		/// on the caller's thread and the reply is written straight into the response line.
		/// </summary>
		public byte[] Command(byte[] data)
		{
			if (data != null && data.Length == 1)
				return null;
			uint ident = identRequest;
			requestPipe.Write(data, identRequest);
			++identRequest;
			if (server != null)
			{
				if (server.Callback != null)
				{
					responsePipe.Write(server.Callback(server, data), ident);
				}
				else if (server.CallbackText != null)
				{
					string text = encoding.GetString(data);
					text = server.CallbackText(server, text);
					responsePipe.Write(encoding.GetBytes(text), ident);
				}
			}
			byte[] binary;
			uint identResponse;
			do
			{
				identResponse = 0;
				binary = responsePipe.Read(timeout, ref identResponse);
			}
			while (!responsePipe.Timeout && identResponse != ident);
			return binary;
		}

		public string Command(string text)
		{
			byte[] request = encoding.GetBytes(text);
			byte[] response = Command(request);
			if (response == null)
				return null;
			return encoding.GetString(response);
		}

		private byte[] CommandInternal(byte data)
		{
			uint ident = 0;
			requestPipe.Write(new byte[]{data}, ident);
			return responsePipe.Read(timeout, ref ident);
		}
	}
}
