using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;


namespace ClassLib.Utils{
	
	///<summary> Checks different properties like IpAddresses, Device Address length ,..</summary>
	static class Validation{
		
		public static bool IsIPv4Address(ref string deviceIpAddress){
			// Accepts commas typed in place of dots, e.g. "192,168,0,1".
			deviceIpAddress = deviceIpAddress.Replace(",", ".");
			IPAddress address;
			// A hostname, a malformed or an IPv6 address is no IPv4 address and keeps its digits.
			if (!IPAddress.TryParse(deviceIpAddress, out address) || address.AddressFamily != AddressFamily.InterNetwork)
				return false;
			
			deviceIpAddress = Regex.Replace(deviceIpAddress, "0*([0-9]+)", "${1}");
			return true;
		}
		
		public static bool IsLocalhostAddress(ref string deviceAddress){
			return deviceAddress.Length <= MAX_LOCALHOST_ADDR;
		}
		
		/// <summary>Maximum number to distinguish between localhost and weblink address</summary>
		static private int MAX_LOCALHOST_ADDR = 15;
		
		
	}//class
}//ns
