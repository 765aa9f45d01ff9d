/*
 * Loads an assembly from a file and serves named objects from one of its resource sets. Load
 * remembers the last file and resource name, and Get reads from the ResourceManager that Load
 * built.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using ClassLib;

namespace ClassLib
{
	public class Resource
	{
		Assembly assembly;
		ResourceManager rm;
		string fileNameLast;
		string resourceNameLast;
		public bool Load(string fileName, string resourceName)
		{
			// A repeat request for the same file and resource reuses the current manager; a failed
			// load leaves the previous pair cached.
			if(fileName == fileNameLast && resourceName == resourceNameLast) return true;

			try {
				if(File.Exists(fileName)) {
					assembly = Assembly.LoadFrom(fileName);
				}
				else {
					return false;
				}
			}
			catch(Exception Ex) {
				ExceptionX.DisplayError(Ex, "");
				return false;
			}

			if(assembly == null) return false;

			assembly.GetTypes();

			rm = new ResourceManager(resourceName, assembly);
			fileNameLast = fileName;
			resourceNameLast = resourceName;
			return true;
		}
		public object Get(string name)
		{
			try {
				return rm.GetObject(name);
			}
			catch(Exception Ex) {
				ExceptionX.DisplayError(Ex, "");
				return null;
			}
		}


	} // Resource
} // ClassLib
