/*
 * Lists serial ports through the SetupAPI device-interface calls for the interface class GUID
 * built below. EnumPorts reads each interface's device path, friendly name, description and
 * location. It keeps only entries that have a friendly name, parses the COM number from that name
 * and sorts by it. EnumPortsFixed builds on EnumPorts(true) to give a fixed COM1 to COM8 list
 * followed by the higher ports.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ClassLib {
	public class EnumSerial {
		/// <summary>
		/// One enumerated port. PortName and PortNumber come from parsing FriendlyName, and a
		/// string field stays null when its property read fails.
		/// </summary>
		public class SerialPortInfo {
			public string		DevicePath;		// \\?\acpi#pnp0501#1001#{86e0d1e0-8089-11d0-9ce4-08003e301f73}
			public string		FriendlyName;	// Communications Port (COM1)
			public string		Description;	// Communications Port
			public string		Location;		// ACPI(_SB_)#ACPI(COM1)
			public string		PortName;		// COM1
			public int			PortNumber;		// 1
		}

		/// <summary>
		/// With bPresentOnly false, DIGCF_PRESENT is not added, so interfaces of absent ports are
		/// listed too. The result may be empty but is never null.
		/// </summary>
		public static SerialPortInfo[] EnumPorts(bool bPresentOnly) {
			System.Collections.Generic.List<SerialPortInfo> ports = new System.Collections.Generic.List<SerialPortInfo>	();

			//step 1: Enumerate device information disposable lke interfaces, ports
			Win32.Win32Guid myClassGuid;
			myClassGuid.data4 = new byte[8];
			myClassGuid.data1 = 0x86E0D1E0;
			myClassGuid.data2 = 0x8089;
			myClassGuid.data3 = 0x11D0;
			myClassGuid.data4[0] = 0x9C;
			myClassGuid.data4[1] = 0xE4;
			myClassGuid.data4[2] = 0x08;
			myClassGuid.data4[3] = 0x00;
			myClassGuid.data4[4] = 0x3E;
			myClassGuid.data4[5] = 0x30;
			myClassGuid.data4[6] = 0x1F;
			myClassGuid.data4[7] = 0x73;

			// flags ends up as 0x10, or as 0x12 when bPresentOnly is true.
			UInt32 flags = 0x00;
			flags |= (1 << 4);		//DIGCF_DEVICEINTERFACE
			if(bPresentOnly) {
				flags |= (1 << 1); //DIGCF_PRESENT
			}

			IntPtr hardwareDeviceInfo = Win32.SetupDiGetClassDevsW(ref myClassGuid, null, IntPtr.Zero, flags);

			Win32.SetupDeviceInfoData devInfoData;
			devInfoData.cbSize		= 28;
			devInfoData.classGuid	= new Win32.Win32Guid();
			devInfoData.devInst		= 0;
			devInfoData.reserved	= IntPtr.Zero;

			Win32.SetupDeviceInterfaceData interfaceData;
			interfaceData.cbSize			= 28;
			interfaceData.flags				= 0;
			interfaceData.interfaceClassGuid = new Win32.Win32Guid();
			interfaceData.reserved			= IntPtr.Zero;

			Win32.SetupDeviceInterfaceDetailData interfaceDetailData;
			interfaceDetailData.cbSize		= 6;
			interfaceDetailData.DevicePath	= new byte[512];

			//step 2:
			for(uint i=0; ;i++) {
				//read device interfaces
				if(!Win32.SetupDiEnumDeviceInterfaces(hardwareDeviceInfo, IntPtr.Zero, ref myClassGuid, i, ref interfaceData)) {
					// Enumeration stops at the first index for which SetupDiEnumDeviceInterfaces
					// returns false.
					break;
				}

				uint reqsize = 0;
				// An interface whose detail call fails gets no entry, and the loop goes on with
				// the next index.
				if(Win32.SetupDiGetDeviceInterfaceDetailW(hardwareDeviceInfo, ref interfaceData, ref interfaceDetailData, 6 + 512, ref reqsize, ref devInfoData)) {
					SerialPortInfo p = new SerialPortInfo();
					// reqsize counts the 6 header bytes plus the UTF-16 path, so a reqsize of 106
					// keeps (106-6)/2 = 50 characters.
					p.DevicePath = Encoding.Unicode.GetString(interfaceDetailData.DevicePath).Substring(0, (int)(reqsize-6)/2);
					byte[] sz = new byte[512];
					if(Win32.SetupDiGetDeviceRegistryPropertyW(hardwareDeviceInfo, ref devInfoData, 12, IntPtr.Zero, sz, 512, ref reqsize)) { //SPDRP_FRIENDLYNAME
						// Each property call overwrites reqsize with that property's byte size,
						// including its terminating null, so 54 bytes keeps 54/2-1 = 26
						// characters.
						p.FriendlyName = Encoding.Unicode.GetString(sz).Substring(0, (int)reqsize/2-1);
					}
					byte[] sz1 = new byte[512];
					if(Win32.SetupDiGetDeviceRegistryPropertyW(hardwareDeviceInfo, ref devInfoData, 0, IntPtr.Zero, sz1, 512, ref reqsize)) {//SPDRP_DEVICEDESC
						p.Description = Encoding.Unicode.GetString(sz1).Substring(0, (int)reqsize/2-1);
					}
					byte[] sz2 = new byte[512];
					if(Win32.SetupDiGetDeviceRegistryPropertyW(hardwareDeviceInfo, ref devInfoData, 13, IntPtr.Zero, sz2, 512, ref reqsize)) {//SPDRP_LOCATION_INFORMATION
						p.Location = Encoding.Unicode.GetString(sz2).Substring(0, (int)reqsize/2-1);
					}
					ports.Add(p);
				}
			}
			Win32.SetupDiDestroyDeviceInfoList(hardwareDeviceInfo);

			System.Collections.Generic.List<SerialPortInfo> ports2 = new System.Collections.Generic.List<SerialPortInfo>();
			for(int i=0; i < ports.Count; i++) {
				SerialPortInfo p = ports[i];
				// Entries without a friendly name are dropped, because the number is parsed only
				// from it.
				if(p.FriendlyName != null) {
					// "Communications Port (COM1)"
					Match match = Regex.Match(p.FriendlyName, "COM(\\d+)");
					// The first "COMn" in the name gives PortName, and its digits give PortNumber,
					// so "Communications Port (COM12)" yields "COM12" and 12.
					p.PortName = match.Value;		// "COM1"
					if(match.Groups.Count > 1) {
						p.PortNumber = ConvertX.Int32(match.Groups[1].Value);
					}
					ports2.Add(p);
				}
			}

			SerialPortInfo[] ports3 = ports2.ToArray();
			bool done = false;
			// This is a bubble sort by PortNumber that swaps only on strictly greater, so equal
			// numbers keep their enumeration order. For example, 3,1,2 becomes 1,2,3 in one pass,
			// and a swap-free second pass ends the loop.
			do {
				done = true;
				for(int i=0; i < ports3.Length-1; i++) {
					if(ports3[i].PortNumber > ports3[i+1].PortNumber) {
						SerialPortInfo p = ports3[i];
						ports3[i] = ports3[i+1];
						ports3[i+1] = p;
						done = false;
					}
				}
			} while(!done);

			return ports3;
		}

		#region Fixed
		/// <summary>
		/// Returns eight entries for COM1 to COM8, then each present port above 8 in sorted order,
		/// and leaves out numbers 0 or below. With COM3 and COM10 present, the result is nine
		/// entries.
		/// </summary>
		public static SerialPortInfo[] EnumPortsFixed() {
			SerialPortInfo[] ports1 = EnumPorts(true);
			System.Collections.Generic.List<SerialPortInfo> ports = new System.Collections.Generic.List<SerialPortInfo>	();

			for(int i=1; i <= 8; i++) {
				bool bFound = false;
				// Only the first present port with a given number from 1 to 8 is used, copied into
				// a new object.
				for(int j=0; j < ports1.Length; j++) {
					if(ports1[j].PortNumber == i) {
						SerialPortInfo p = new SerialPortInfo();
						p.Description	= ports1[j].Description;
						p.DevicePath	= ports1[j].DevicePath;
						p.FriendlyName	= ports1[j].FriendlyName;
						p.Location		= ports1[j].Location;
						p.PortName		= ports1[j].PortName;
						p.PortNumber	= ports1[j].PortNumber;
						ports.Add(p);
						bFound = true;
						break;
					}
				}
				if(!bFound) {
					// A placeholder gets "COMn" as its description, friendly name and port name,
					// and its DevicePath and Location stay null.
					SerialPortInfo p = new SerialPortInfo();
					string stPort = string.Format("COM{0}", i);
					p.Description	= stPort;
					p.FriendlyName	= stPort;
					p.PortName		= stPort;
					p.PortNumber	= i;
					ports.Add(p);
				}
			}
			for(int j=0; j < ports1.Length; j++) {
				if(ports1[j].PortNumber > 8) {
					SerialPortInfo p = new SerialPortInfo();
					p.Description	= ports1[j].Description;
					p.DevicePath	= ports1[j].DevicePath;
					p.FriendlyName	= ports1[j].FriendlyName;
					p.Location		= ports1[j].Location;
					p.PortName		= ports1[j].PortName;
					p.PortNumber	= ports1[j].PortNumber;
					ports.Add(p);
				}
			}
			SerialPortInfo[] ports2 = new SerialPortInfo[ports.Count];
			for(int i=0; i < ports.Count; i++) {
				ports2[i] = ports[i];
			}

			return ports2;
		}
		#endregion
	}
}
