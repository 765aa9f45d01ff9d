/*
 * Reads and writes settings in a per-user INI file through the Win32 profile functions. A
 * constructor fixes the file name from an assembly name and creates the data folder if needed; the
 * write and typed read methods then all use that file, keeping booleans as integers so the two
 * sides agree.
 */
using System.IO;
using System.Reflection;
using ClassLib;
 
namespace ClassLib
{
	// (interface) Profile file

	public class Profile
	{
		public enum Method {
			IniFile,
			ConfigFile
		}

		// Datafields
		public Method method;
		public string filename;
		public bool useVersionPath;

		// Constructor
		public Profile()
		{
			// The assembly of the runtime type is used, so a subclass in another assembly gets its
			// own file; for an assembly named Foo the file becomes the data folder plus Foo.ini.
			string CurrentProject = Assembly.GetAssembly(this.GetType()).GetName().Name;
			string CurrentDir = useVersionPath ? PathX.AppDataVersionPath() : PathX.AppDataPath();
			if(!Directory.Exists(CurrentDir)) {
				Directory.CreateDirectory(CurrentDir);
			}
			filename = Path.Combine(CurrentDir, CurrentProject) + ".ini";
		}

		// Constructor
		public Profile(object obj)
		{
			string CurrentProject = Assembly.GetAssembly(obj.GetType()).GetName().Name;
			string CurrentDir = useVersionPath ? PathX.AppDataVersionPath() : PathX.AppDataPath();
			if(!Directory.Exists(CurrentDir)) {
				Directory.CreateDirectory(CurrentDir);
			}
			filename = Path.Combine(CurrentDir, CurrentProject) + ".ini";
		}

		// Write value
		public bool WriteValue(string section, string entry, object value)
		{
			// Booleans are stored as "1" or "0" so ReadValue with a bool default, which reads an
			// integer and treats any non-zero value as true, reads them back; other values go
			// through ToString.
			if(value.GetType() == typeof(bool)) {
				return Win32.WritePrivateProfileString(section, entry, ((bool)value) ? "1" : "0", filename);
			}
			return Win32.WritePrivateProfileString(section, entry, value.ToString(), filename);
		}

		// Read boolean value
		public bool ReadValue(string section, string entry, bool defaultValue)
		{
			int Default = defaultValue ? 1 : 0;
			int Value = Win32.GetPrivateProfileInt(section, entry, Default, filename);
			return (Value != 0);
		}

		// read integer value
		public int ReadValue(string section, string entry, int defaultValue)
		{
			return Win32.GetPrivateProfileInt(section, entry, defaultValue, filename);
		}

		// Read value
		public string ReadValue(string section, string entry, string defaultValue)
		{
			return Win32.GetPrivateProfileString(section, entry, defaultValue, filename);
		}
	} // Profile
} // ClassLib
