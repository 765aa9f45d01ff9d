/*
 * Wraps the native mailbox client functions. Connect opens a handle and records the buffer size,
 * Command sends a request over that handle and copies back the response, and Disconnect releases
 * the handle. The handle is zero whenever there is no connection, which is what IsConnected
 * reports.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ClassLib {
    public class MailboxClient {
        [DllImport("MailboxWin32.dll", CharSet = CharSet.Unicode)]
        internal static extern System.IntPtr MailboxClientConnect(string name,	uint size, uint timeout);

        [DllImport("MailboxWin32.dll", CharSet=CharSet.Unicode)]
        internal static extern bool MailboxClientDisconnect(IntPtr handle);

        [DllImport("MailboxWin32.dll", CharSet=CharSet.Unicode)]
        internal static extern bool MailboxClientCommand(IntPtr handle,	string request,
	        [Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder response, uint timeout);

        [DllImport("MailboxWin32.dll", CharSet=CharSet.Unicode)]
        internal static extern IntPtr MailboxClientFindServer(string name);

        private IntPtr handle = IntPtr.Zero;
        private uint size;

        public bool Connect(string name, uint size, uint timeout)
        {
            this.handle = MailboxClientConnect(name, size, timeout);
            this.size = size;
            return this.handle != IntPtr.Zero;
        }

        public bool Disconnect()
        {
            // With no handle held, this returns false without a native call. Otherwise it returns
            // the native result and clears the handle in either case.
            if (this.handle == IntPtr.Zero) return false;
            bool error = MailboxClientDisconnect(this.handle);
            this.handle = IntPtr.Zero;
            return error;
        }

        public bool IsConnected()
        {
            return this.handle != IntPtr.Zero;
        }

        public bool Command(string request, out string response, uint timeout)
        {
            // The capacity is half the connect size. For example, a size of 4096 gives 2048
            // characters, which at two bytes per UTF-16 character is 4096 bytes.
            StringBuilder text = new StringBuilder((int)this.size / 2);
            bool error = MailboxClientCommand(this.handle, request, text, timeout);
            response = text.ToString();
            return error;
        }

        public static IntPtr FindServer(string name)
        {
            return MailboxClientFindServer(name);
        }
    }
}
