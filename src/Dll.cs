/*
 * Holds one loaded native library at a time and turns its exports into managed delegates. Load
 * frees any library already held first, so ProcAddress looks up exports in the most recently
 * loaded one.
 */
using System;
using System.Runtime.InteropServices;

namespace ClassLib
{
	public class Dll
	{
		private IntPtr instance = IntPtr.Zero;

		public bool Load(string fileName)
		{
			Unload();
			instance = Win32.LoadLibrary(fileName);
			return instance != IntPtr.Zero;
		}
		public void Unload()
		{
			if (instance != IntPtr.Zero)
			{
				Win32.FreeLibrary(instance);
				instance = IntPtr.Zero;
			}
		}
		public Delegate ProcAddress(Type type, string name)
		{
			IntPtr address = Win32.GetProcAddress(instance, name);
			if (address == IntPtr.Zero)
				return null;
			return Marshal.GetDelegateForFunctionPointer(address, type);
		}
	}
}
