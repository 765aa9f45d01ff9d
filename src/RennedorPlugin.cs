/*
 * Loads a plugin type from an assembly in the folder of this library, not the process's working
 * folder. A missing file yields null without a message; load, type lookup or cast failures are
 * displayed and also yield null.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace ClassLib
{
	// Plug & Measure plugin (Load)

	public class RennedorPlugin
	{
		// Load from specific assembly
		public static IRennedorPlugin Load(string assembly, string type)
		{
			string MeAssembly = Assembly.GetExecutingAssembly().Location; 
			string MePath = Path.GetDirectoryName(MeAssembly);
			string AssemblyFile = Path.Combine(MePath, assembly);
			try {
				if(File.Exists(AssemblyFile)) {
					Assembly Lib = Assembly.LoadFile(AssemblyFile);
					Type MyType = Lib.GetType(type);
					return (IRennedorPlugin)Activator.CreateInstance(MyType);
				}
				return null;
			}
			catch(Exception Ex) {
				ExceptionX.DisplayError(Ex, "");
				return null;
			}
		}

		// Load and Create interface
		public static IRennedorPlugin LoadPlugin(string name)
		{
			IRennedorPlugin plugin = Load(name + ".dll", name + ".ClassMain");
			if(plugin != null) {
				// By convention the plugin lives in name.dll as name.ClassMain, and a Create call
				// that returns null rejects it.
				if(plugin.Call("Create", new object[0]) == null) return null;
			}
			Thread.Sleep(20);
			return plugin;
		}

		
	} // RennedorPlugin
} // ClassLib
