/*
 * Wraps a native database library through P/Invoke, holding one unmanaged handle per instance.
 * Create or either Open overload stores the handle the native side returns, and a zero handle
 * means failure. Each method that passes the handle on checks it first and returns false, null or
 * default values when it is zero, so calls made before a successful open or after Close never
 * reach the DLL. Close releases the handle and resets it, making a second Close a no-op.
 * ExportAscii is static and works on two file names without any handle.
 */
using System;
using System.Text;
using System.Windows.Forms;


using System.Net.Sockets;
using System.IO;


using System.Runtime.InteropServices;






namespace ClassLib{
	public class OnlineDatabaseWin32 {

	
		
		/// <summary>
		/// CharSet.Unicode marshals every string argument of these imports as a UTF-16 wide string.
		/// </summary>
		[DllImport("OnlineDatabaseWin32.dll", CharSet = CharSet.Unicode)]
		internal static extern IntPtr OnlineDatabaseCreate(string name);
		
		[DllImport("OnlineDatabaseWin32.dll", CharSet = CharSet.Unicode)]
		internal static extern IntPtr OnlineDatabaseOpen();
		
		[DllImport("OnlineDatabaseWin32.dll" , CharSet = CharSet.Unicode)]
		internal static extern IntPtr OnlineDatabaseOpenFile(string name);
		
		[DllImport("OnlineDatabaseWin32.dll" , CharSet = CharSet.Unicode)]
		internal static extern void OnlineDatabaseClose(IntPtr handle);
		
		
		/// <summary>
		/// The native side writes both bounds through the out parameters.
		/// </summary>
		[DllImport("OnlineDatabaseWin32.dll" , CharSet = CharSet.Unicode)]
		internal static extern void OnlineDatabaseGetTimeRange(IntPtr handle, out long min,  out long max);
		
		
		[DllImport("OnlineDatabaseWin32.dll", CharSet = CharSet.Unicode)]
 		internal static extern bool OnlineDatabaseExportAscii(string fileInput,string fileOutput);
		
		
		/// <summary>
		/// The native side writes the item name into the caller's StringBuilder, so its capacity
		/// limits the buffer it can fill.
		/// </summary>
		[DllImport("OnlineDatabaseWin32.dll" , CharSet = CharSet.Unicode)]
		internal static extern bool OnlineDatabaseGetItem(IntPtr handle, int index, [Out] [MarshalAs (UnmanagedType.LPTStr)] StringBuilder name );
		               
		[DllImport("OnlineDatabaseWin32.dll" , CharSet = CharSet.Unicode)]
		internal static extern bool OnlineDatabaseAddLine(IntPtr handle, int ident, int port, int baudrate, int parity, int databits, int stopbits, int retries, int timeout,string name);
		
		[DllImport("OnlineDatabaseWin32.dll" , CharSet = CharSet.Unicode)]
		internal static extern bool OnlineDatabaseAddDevice(IntPtr handle,int ident, int line, int device, string name);
		
		[DllImport("OnlineDatabaseWin32.dll" , CharSet = CharSet.Unicode)]
		internal static extern bool OnlineDatabaseAddItem(IntPtr handle, int ident, int line, int device, int modbus, int type, float offset, float factor, string name);
		
		[DllImport("OnlineDatabaseWin32.dll" , CharSet = CharSet.Unicode)]
		internal static extern bool OnlineDatabaseAddValue(IntPtr handle, int item, long timeTicks, float value);
		
		/// <summary>
		/// IntPtr.Zero here means no database is open; each wrapper method below tests for it.
		/// </summary>
		private IntPtr handle;
		
		
		/// <summary>
		/// Create New Database
		/// </summary>
		public bool Create(string name){
			handle = OnlineDatabaseCreate(name);
			// A zero handle from the native call is reported as false and also leaves the field at
			// zero.
			return (handle != IntPtr.Zero);
			
		}
		
		/// <summary>
		/// Open Default Database
		/// </summary>
		public bool Open() {
			handle = OnlineDatabaseOpen();	
			return (handle != IntPtr.Zero);
		}
		
		
		/// <summary>
		/// Open Database Input file
		/// </summary>
		public bool Open(string name) {
			handle = OnlineDatabaseOpenFile(name);
			return (handle!=IntPtr.Zero);
		}
		
		/// <summary>
		/// Close Database
		/// </summary>
		public void Close() {
				if(handle == IntPtr.Zero) return;
				OnlineDatabaseClose(handle);
				// Resetting to zero keeps a repeated Close from releasing the handle twice and
				// makes later calls return early.
				handle = IntPtr.Zero;
		}
		
		
		/// <summary>
		/// Get Time Marks
		/// </summary>
		public void GetTimeRange(out long min, out long max) {
			// The defaults give a span of 1 rather than 0, and they are what the caller gets when
			// no database is open.
			min = 0; max = 1;
			if(handle == IntPtr.Zero) return;
			OnlineDatabaseGetTimeRange(handle, out min, out max);
		}
		
		
		/// <summary>
		/// Get Handle Pointer
		/// </summary>
		public IntPtr GetHandle() {
			// Returns the raw field, which is IntPtr.Zero while nothing is open.
			return handle;
		}
		
		
		/// <summary>
		/// Export File Ascii
		/// </summary>
		public static bool ExportAscii(string nameInput, string nameOutput) {
			// Static: needs no open instance, only the input and output file names.
			return OnlineDatabaseExportAscii(nameInput, nameOutput);
		}
		
		
		/// <summary>
		/// Get Item
		/// </summary>
		public string GetItem(int index) {
			if(handle == IntPtr.Zero) return null;
			// Capacity of 1024 characters is the buffer handed to the native call.
			StringBuilder nameItem = new StringBuilder(1024);
			// Both a missing handle and a false native result come back as null.
			if(!OnlineDatabaseGetItem(handle, index, nameItem)) return null;
			return nameItem.ToString();
		}
		
		/// <summary>
		/// AddLine
		/// </summary>
		public bool AddLine(int ident, int port, int baudrate, int parity, int databits, int stopbits, int retries, int timeout, string name) {
			if(handle == IntPtr.Zero) return false;
			return OnlineDatabaseAddLine(handle, ident, port, baudrate, parity, databits, stopbits, retries, timeout, name);
		}
		
		/// <summary>
		/// Add Device
		/// </summary>
		public bool AddDevice(int ident, int line, int device, string name) {
			if(handle == IntPtr.Zero) return false;
			return OnlineDatabaseAddDevice(handle, ident, line, device, name);
		}
		
		
		/// <summary>
		/// Add Item
		/// </summary>
		public bool AddItem(int ident, int line, int device, int modbus, int type, float offset, float factor, string name) {
			if(handle == IntPtr.Zero) return false;
			return OnlineDatabaseAddItem(handle, ident, line, device, modbus, type, offset, factor, name);
		}
		
		
		/// <summary>
		/// Add Value
		/// </summary>
		public bool AddValue(int item, long timeTicks, float value) {
			if(handle == IntPtr.Zero) return false;
			return OnlineDatabaseAddValue(handle, item, timeTicks, value);
		}
		
	}//class
}//ns
