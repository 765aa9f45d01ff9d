/*
 * Builds file-system paths for the application: the executable folder, a per-user local data
 * folder under company and product name, a versioned variant of it, the user's documents folder
 * and the temp folder. Each pair has a bare form and a form that appends a file name with
 * Path.Combine, so a rooted file name replaces the base path.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ClassLib
{
	public class PathX
	{
		public static string ExePath()
		{
			return Application.StartupPath;
		}

		public static string ExePath(string filename)
		{
			string path = ExePath();
			return Path.Combine(path, filename);
		}

		public static string AppDataPath()
		{
            string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			string companyPath = Path.Combine(specialFolder, Application.CompanyName);
			string productPath = Path.Combine(companyPath, Application.ProductName);
			return productPath;
		}
		public static string AppDataPath(string filename) 
		{
			string path = AppDataPath();
			return Path.Combine(path, filename);
		}

		public static string AppDataVersionPath()
		{
			// LocalUserAppDataPath is tried first; if it throws, the product version is appended
			// to AppDataPath, and if that also throws the unversioned path is returned.
			try {
				return Application.LocalUserAppDataPath;
			}
			catch {
				string path = AppDataPath();
				try {
					path = Path.Combine(path, Application.ProductVersion);
				}
				catch {
				}
				return path;
			}
		}
		public static string AppDataVersionPath(string filename)
		{
			string path = AppDataVersionPath();
			return Path.Combine(path, filename);
		}

		public static string PersonalPath()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		}
		public static string PersonalPath(string filename)
		{
			string path = PersonalPath();
			return Path.Combine(path, filename);
		}

		public static string TempPath()
		{
			return Path.GetTempPath();
		}
		public static string TempPath(string filename)
		{
			string path = TempPath();
			return Path.Combine(path, filename);
		}

	} // PathX
} // ClassLib
