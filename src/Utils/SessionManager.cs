/*
 * UserSession holds connection details for one device and derives its FTP URLs and local data path
 * from the address and device name. SessionManager keeps a list of sessions and treats two as the
 * same when device address, username and local device name all match; password and the other
 * fields play no part. AddUserSession skips such duplicates, so each key appears at most once.
 * Lookups return a copy of the stored struct, or a default one with null strings when there is no
 * match.
 */
using System;
using System.Collections.Generic;

namespace ClassLib.Utils{
	
	public struct UserSession{
		
		public string DeviceFTPConnectionAddress;
		public string DeviceFTPLoggerDirectory;
		public string DeviceAddress;
		public string LocalDeviceName;
		public string Username;
		public string Password;
		
		public string LocalDevicePath;
		public bool ShowDevice;
		
		
		public UserSession(string DeviceAddress, string Username, string Password, string ChoosenLocalDeviceName)
		{
			this.DeviceAddress = DeviceAddress;
			this.DeviceFTPConnectionAddress = "ftp://" + DeviceAddress +"/";
			this.DeviceFTPLoggerDirectory = DeviceFTPConnectionAddress + "Logger/";
			
			this.Username = Username;
			this.Password = Password;
			
			this.LocalDeviceName = ChoosenLocalDeviceName;

			// Environment variables in the combined path are expanded, so %NAME% tokens in the
			// resource string resolve; the path ends with a backslash.
			LocalDevicePath = System.Environment.ExpandEnvironmentVariables(Resource1.DeviceDirPath+ "\\data\\" + LocalDeviceName + "\\");
			ShowDevice = true;

		}
		
		
			
	}//struct
	
	
	
	/// <summary> Manages one or more user sesssions. Prevents multiple processes when connected to one device </summary>
	class SessionManager{
		
		/// <summary>
		/// Holds struct copies, so changing a session after adding it does not change the stored
		/// entry.
		/// </summary>
		private List<UserSession> UserSessions = new List<UserSession>();
	
		public void AddUserSession(UserSession tmpUS){
			foreach(UserSession us in UserSessions){
				if(us.DeviceAddress.Equals(tmpUS.DeviceAddress) && us.Username.Equals(tmpUS.Username) && us.LocalDeviceName.Equals(tmpUS.LocalDeviceName))
					return;
			}
			
			UserSessions.Add(tmpUS);
		}
		
		/// <summary> Removes one user session</summary>
		public void RemoveUserSession(UserSession tmpUS){
			// RemoveAll deletes every matching entry, and deletes none if nothing matches.
			UserSessions.RemoveAll(us => us.DeviceAddress.Equals(tmpUS.DeviceAddress) && us.Username.Equals(tmpUS.Username) && us.LocalDeviceName.Equals(tmpUS.LocalDeviceName));
		}
		
		/// <summary> Checks wether the current user session is existent </summary>
		public bool SessionExists(UserSession tmpUS){
			foreach(UserSession us in UserSessions){
				if(us.DeviceAddress.Equals(tmpUS.DeviceAddress) && us.Username.Equals(tmpUS.Username) && us.LocalDeviceName.Equals(tmpUS.LocalDeviceName))
					return true;
			}
			
			return false;
		}
	
	
		/// <summary> Returns specific UserSession </summary>
		public UserSession GetUserSession(UserSession tmpUS){
		
			if(SessionExists(tmpUS)){
				foreach(UserSession us in UserSessions){
					if(us.DeviceAddress.Equals(tmpUS.DeviceAddress) && us.Username.Equals(tmpUS.Username) && us.LocalDeviceName.Equals(tmpUS.LocalDeviceName))
						return us;
				}
			}
			
			// Default struct: all strings null and ShowDevice false.
			return new UserSession();
		}
	
		
		
		
	}//class
	
}//ns
