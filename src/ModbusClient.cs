/*
 * Wraps a native Modbus library (ModbusWin32.dll) behind instance methods that turn its integer
 * status codes into booleans, arrays or null. A caller first calls Connect to get a native handle,
 * then Open (serial) or OpenEthernet, then the Read and Write families with a channel and device,
 * and finally Close and Disconnect. Every native call after Connect receives the stored handle, so
 * calling out of order hands IntPtr.Zero to the library. Most read, write and close calls also
 * copy the native status into the public error field, and exceptions from the native layer are
 * caught and reported as null, false or 0.
 */
using System;

using System.Runtime.InteropServices;

using System.Diagnostics;





namespace ClassLib
{
    public class ModbusClient
    {
        #region IMPORTS

        /// <summary>
        /// Each import binds by name to an export of ModbusWin32.dll, which is loaded on first use;
        /// a missing DLL or export raises an exception at that call, which most wrappers below
        /// catch.
        /// </summary>
        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern IntPtr ModbusClientConnect();


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientDisconnect(IntPtr handle);


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientOpen(IntPtr handle, int port, int baudrate, int parity, int databits, int stopbits, int retries, int timeout);


        /// <summary>
        /// The IP address goes over as a raw byte array, so the caller decides its encoding and any
        /// terminator; nothing here converts it.
        /// </summary>
        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientOpenEthernet(IntPtr handle, [In] [MarshalAs(UnmanagedType.LPArray)] byte[] szIpAddress, int iTcpPort, int retries, int timeout, int mode);


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientClose(IntPtr handle, int channel);


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientRead(IntPtr handle, int channel, int device, int address, int count, [Out] [MarshalAs(UnmanagedType.LPArray)] byte[] buffer);


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientReadInt(IntPtr handle, int channel, int device, int address, int count, [Out] [MarshalAs(UnmanagedType.LPArray)] Int16[] buffer);


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientReadReal(IntPtr handle, int channel, int device, int address, int count, [Out] [MarshalAs(UnmanagedType.LPArray)] float[] buffer, bool autoaddress, bool inverse);
      

        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientReadFu(IntPtr handle, int channel, int device, int address, int count, [Out] [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, int code);


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientReadIntFu(IntPtr handle, int channel, int device, int address, int count, [Out] [MarshalAs(UnmanagedType.LPArray)] Int16[] buffer, bool inverse, int code);


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientReadRealFu(IntPtr handle, int channel, int device, int address, int count, [Out] [MarshalAs(UnmanagedType.LPArray)] float[] buffer, bool autoaddress, bool inverse,  int code);


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientWrite(IntPtr handle, int channel, int device, int address, int count, [Out] [MarshalAs(UnmanagedType.LPArray)] byte[] buffer);


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientWriteInt(IntPtr handle, int channel, int device, int address, int count, [Out] [MarshalAs(UnmanagedType.LPArray)] Int16[] buffer);


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientWriteReal(IntPtr handle, int channel, int device, int address, int count, [Out] [MarshalAs(UnmanagedType.LPArray)] float[] buffer, bool autoaddress, bool inverse);


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientWriteFu(IntPtr handle, int channel, int device, int address, int count, [Out] [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, int code);


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientWriteIntFu(IntPtr handle, int channel, int device, int address, int count, [Out] [MarshalAs(UnmanagedType.LPArray)] Int16[] buffer, bool inverse, int code);


        [DllImport("ModbusWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int ModbusClientWriteRealFu(IntPtr handle, int channel, int device, int address, int count, [Out] [MarshalAs(UnmanagedType.LPArray)] float[] buffer, bool autoaddress, bool inverse, int code);


        #endregion

        #region FIELDS

        /// <summary>
        /// IntPtr.Zero doubles as the "not connected" marker read by IsConnected; only Connect sets
        /// a non-zero value and Disconnect resets it.
        /// </summary>
        private IntPtr handle = IntPtr.Zero;

        /// <summary>
        /// These four values are recorded by OpenEthernet; no method shown here reads them back.
        /// </summary>
        private byte[] myIpAddress; //ip
        private int myTcpPort; //connection port
        private int myRetries; //#retries 
        private int myTimeout;         

        #endregion

        #region METHODS

        /// <summary>
        /// Written by Close and every Read/Write wrapper from the native return value; Connect,
        /// Disconnect, Open and OpenEthernet leave it untouched, and a caught exception also leaves
        /// the previous value in place.
        /// </summary>
        public int error;//operation #error - 0 = succesfull!

        //returns true if path to exe file found and its process could be started
        public static bool StartServer()
        {
            // Any failure to start, such as the executable not being found, lands in the empty
            // catch and yields false.
            try
            {
                // Disposing the Process object only releases the managed wrapper; the started
                // process keeps running. Process.Start can return null when no new process was
                // started, which also ends in false.
                using (Process server = Process.Start(PathX.ExePath("OnlineAppWin32.exe")))
                {
                    if (server != null)
                        return true;
                }
            }
            catch { }

            return false;//false if process couldn t be started
        }

        //estabilshes connection with modbus
        public bool Connect()//returns true if connecting succeeds : call in try-catch block!!
        {
            // Not wrapped in try, so a missing DLL or export propagates to the caller instead of
            // producing false.
            handle = ModbusClientConnect();
          
            // Success is judged only by the handle being non-null; no status code is returned by
            // the native connect.
            return handle != IntPtr.Zero;

        }

        //disconnects from server
        public bool Disconnect()//returns true if disconn. succeeded
        {

            try
            {
                // The status is captured before the handle is cleared so the result can still be
                // reported after the reset.
                int code = ModbusClientDisconnect(handle);
                // Cleared whatever code came back, so IsConnected reports false even after a
                // non-zero disconnect status; if the native call throws, this line is skipped and
                // the old handle stays.
                handle = IntPtr.Zero;//izbrisati handle

                // A native status of 0 is success; any other value gives false.
                return code == 0;
            }
            catch { }

            return false;//couldn't disconnect

        }

        public bool IsConnected()
        {
            // Reflects only the local handle, not whether the link to a device is actually up.
            return handle != IntPtr.Zero;
        }


        //on the physical client side the mode of connection has to be set for eg. Open at baudrate 57600	Parity setting ODD	8 Bit data length	1 Stop Bit
        public int Open(int port, int baudrate, int parity, int databits, int stopbits, int retries, int timeout)
        {
            try
            { 

                // The native status is returned unchanged rather than stored in error, so callers
                // must inspect the return value themselves.
                return ModbusClientOpen(handle,
                                        port,
                                        baudrate,
                                        parity,
                                        databits,
                                        stopbits,
                                        retries,
                                        timeout);
            }
            catch { }

            // Reached only when the native call throws.
            return 0;
        }

        public int OpenEthernet(byte[] szIpAddress, int iTcpPort, int retries, int timeout, int mode)
        {
            try
            {
                // Connection settings are stored after the call regardless of res, so they hold
                // the last attempted values even when opening failed.
                int res = ModbusClientOpenEthernet(handle,
                                                   szIpAddress,
                                                   iTcpPort,
                                                   retries,
                                                   timeout,
                                                    mode);
                //secure new info
                myIpAddress = szIpAddress;
                myTcpPort = iTcpPort;
                myRetries = retries;
                myTimeout = timeout;

                return res;
            }
            catch { }

            return 0;
        }

        //closes already firstly established connction - but need to call Connect() function again
        public bool Close(int channel)
        {
            try
            {   
                // Stored in error as well as compared, so a caller can see the exact failure code
                // after a false result.
                error = ModbusClientClose(handle, channel);

                return error == 0;
            }
            catch { }

            return false;
        }

        //reads modbus in seq.
        public byte[] Read(int channel, int device, int address, int count)
        {
            try
            {
                // The buffer length equals count, for example count 10 gives a 10-byte array; a
                // negative count makes the allocation throw, which is caught and turns into null
                // with error unchanged.
                byte[] data = new byte[count];

                error = ModbusClientRead(handle, channel, device, address, count, data);

                // On a non-zero status the partly filled buffer is discarded, so callers only ever
                // get a full result or null.
                if (error != 0)
                    data = null;

                return data;
            }
            catch { }

            return null;
        }

        public short[] ReadInt(int channel, int device, int address, int count)
        {
            try
            {
                // Same pattern as Read but with 16-bit elements; count is the number of shorts,
                // not bytes.
                short[] data = new short[count];

                error = ModbusClientReadInt(handle, channel, device, address, count, data);

                if (error != 0)
                    data = null;

                return data;
            }
            catch { }

            return null;
        }

        public float[] ReadReal(int channel, int device, int address, int count, bool autoaddress, bool inverse)
        {
            try
            {
                // Count is the number of floats; how they map onto device addresses depends on
                // autoaddress and inverse, which are passed straight to the library.
                float[] data = new float[count];

                error = ModbusClientReadReal(handle, channel, device, address, count, data, autoaddress, inverse);

                if (error != 0)
                    data = null;

                return data;
            }
            catch { }

            return null;
        }

        //This command requests Modbus functions like «read coil status» (1), «read input status» (2), «read holding registers» (3) or «read input registers» (4).

        public byte[] ReadFu(int channel, int device, int address, int count, int code)
        {
            try
            {
                // Identical to Read except that code selects the Modbus function in the native
                // call.
                byte[] data = new byte[count];

                error = ModbusClientReadFu(handle, channel, device, address, count, data, code);

                if (error != 0)
                    data = null;

                return data;
            }
            catch { }

            return null;
        }

        public short[] ReadIntFu(int channel, int device, int address, int count, bool inverse, int code)
        {
            try
            {
                // Unlike ReadInt, this variant passes an inverse flag through to the library along
                // with the function code.
                short[] data = new short[count];

                error = ModbusClientReadIntFu(handle, channel, device, address, count, data, inverse, code);

                if (error != 0)
                    data = null;

                return data;
            }
            catch { }

            return null;
        }

        public float[] ReadRealFu(int channel, int device, int address, int count, bool autoaddress, bool inverse, int code)
        {
            try
            {
                // Same allocation and null-on-error rule as ReadReal, with the function code
                // appended.
                float[] data = new float[count];

                error = ModbusClientReadRealFu(handle, channel, device, address, count, data, autoaddress, inverse, code);

                if (error != 0)
                    data = null;

                return data;
            }
            catch { }

            return null;
        }

         //writes from buffer to device @ unit at/from address(index)
        public bool Write(int channel, int device, int address, byte[] data)
        {
            try
            {
                // The count sent is data.Length, so the whole array is written; a null data throws
                // here, is caught, and the method returns false without touching error.
                this.error = ModbusClientWrite(handle, channel, device, address, data.Length,data );
                return error == 0;
            }
            catch
            { }

            return false;
        }
        
        public bool WriteInt(int channel, int device, int address, Int16 data)
        {
            try
            {
                // Wraps the value in a one-element array so the array overload writes exactly one
                // register with count 1.
                return WriteInt(channel, device, address, new Int16[] { data });
            }
            catch { }

            return false;
        }

        public bool WriteInt(int channel, int device, int address, Int16[] data)
        {
            try
            {
                // Count comes from data.Length, so an empty array sends count 0 to the library.
                this.error = ModbusClientWriteInt(handle, channel, device, address, data.Length, data);

                return error == 0;
            }
            catch { }

            return false;
        }

        public bool WriteReal(int channel, int device, int address, float data, bool autoaddress, bool inverse)
        {
            try
            {
                // Delegates with a one-element array; autoaddress and inverse pass through
                // unchanged.
                return WriteReal(channel, device, address, new float[] { data }, autoaddress, inverse);
            }
            catch { }

            return false;
        }

        public bool WriteReal(int channel, int device, int address, float[] data, bool autoaddress, bool inverse)
        {
            try
            {
                // Count is the number of floats in data, not the number of registers they may
                // occupy on the device.
                this.error = ModbusClientWriteReal(handle, channel, device, address, data.Length, data, autoaddress, inverse);

                return error == 0;
            }
            catch 
            { }

            return false;
        }
       

        //write use Modbus function codes like «force single coil» (5), «preset single register» (6), «force multiple coils» (15) or «preset multiple registers» (16).
        public bool WriteFu(int channel, int device, int address, byte[] data, int code)
        {
            try
            {
                // The function code is forwarded as given; nothing here checks that it matches the
                // byte layout of data.
                this.error = ModbusClientWriteFu(handle, channel, device, address, data.Length, data, code);

                return error == 0;
            }
            catch
            { }

            return false;
        }

        public bool WriteIntFu(int channel, int device, int address, Int16 data, bool inverse, int code)
        {
            try
            {
                // Single-value form of WriteIntFu, forwarding inverse and code unchanged with
                // count 1.
                return WriteIntFu(channel, device, address, new Int16[] { data }, inverse, code);
            }
            catch { }

            return false;
        }

        public bool WriteIntFu(int channel, int device, int address, Int16[] data, bool inverse, int code)
        {
            try
            {
                // Same success rule as WriteInt: error is updated and only 0 counts as success.
                this.error = ModbusClientWriteIntFu(handle, channel, device, address, data.Length, data, inverse, code);

                return error == 0;
            }
            catch { }

            return false;
        }

        public bool WriteRealFu(int channel, int device, int address, float data, bool autoaddress, bool inverse, int code)
        {
            try
            {
                // Single-value form of WriteRealFu, delegating with a one-element array.
                return WriteRealFu(channel, device, address, new float[] { data }, autoaddress, inverse, code);
            }
            catch { }

            return false;
        }

        public bool WriteRealFu(int channel, int device, int address, float[] data, bool autoaddress, bool inverse, int code)
        {
            try
            {
                // Count is data.Length, and error holds the native status for inspection after a
                // false result.
                this.error = ModbusClientWriteRealFu(handle, channel, device, address, data.Length,data, autoaddress, inverse, code);

                return error == 0;
            }
            catch 
            { }

            return false;
        }

        #endregion
    }
}
