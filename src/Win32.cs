/*
 * Declares the native entry points the library's wrappers call: loading DLLs and looking up
 * exports, reading and writing INI-style profile files, named file mappings, named events, mutexes
 * and semaphores, multimedia timers and SetupAPI device enumeration. Every import hands back raw
 * handles or pointers as IntPtr, and the caller owns them: a Create or Open handle goes back
 * through CloseHandle, a mapped view through UnmapViewOfFile, a module through FreeLibrary and a
 * device set through SetupDiDestroyDeviceInfoList. Only GetPrivateProfileString has a managed
 * body, which wraps the buffer-based import.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ClassLib
{
	/// <summary>
	/// The kernel32, winmm and setupapi calls that Dll, Profile, SharedMemory, SynchEvent,
	/// SynchMutex, SynchSemaphore, TimerX and EnumSerial make.
	/// </summary>
	public class Win32
	{
		#region kernel32: libraries

		/// <summary>
		/// CharSet.Auto resolves to the Unicode W entry points on current Windows, so strings to
		/// these imports go across as UTF-16.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr LoadLibrary(string fileName);

		[DllImport("kernel32.dll")]
		internal static extern bool FreeLibrary(IntPtr module);

		/// <summary>
		/// Export names in a DLL are ANSI and GetProcAddress has no Unicode form, so this one
		/// import is fixed to CharSet.Ansi; it returns IntPtr.Zero when the name is not exported.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
		internal static extern IntPtr GetProcAddress(IntPtr module, string procName);

		#endregion

		#region kernel32: profile files

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern bool WritePrivateProfileString(string section, string entry, string value, string fileName);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern int GetPrivateProfileInt(string section, string entry, int defaultValue, string fileName);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern int GetPrivateProfileString(string section, string entry, string defaultValue,
			StringBuilder value, int size, string fileName);

		/// <summary>
		/// The value of the entry, or defaultValue when the file, section or entry is missing.
		/// </summary>
		internal static string GetPrivateProfileString(string section, string entry, string defaultValue, string fileName)
		{
			// The 4096-character buffer caps the result: a longer entry comes back cut to 4095
			// characters, with no error.
			StringBuilder value = new StringBuilder(4096);
			// value.Capacity is passed as the size, so the API never writes past the buffer; the
			// returned count can be ignored because the written terminator ends the string.
			GetPrivateProfileString(section, entry, defaultValue, value, value.Capacity, fileName);
			return value.ToString();
		}

		#endregion

		#region kernel32: shared memory

		/// <summary>
		/// Fields follow the native MEMORY_BASIC_INFORMATION order, which Sequential layout keeps
		/// for VirtualQuery to fill.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct MemoryBasicInfo
		{
			public IntPtr BaseAddress;
			public IntPtr AllocationBase;
			public uint AllocationProtect;
			public int RegionSize;
			public uint State;
			public uint Protect;
			public uint Type;
		}

		/// <summary>
		/// The maximum size is split into two 32-bit halves: a mapping under 4 GB passes 0 as
		/// maximumSizeHigh and its full size as maximumSizeLow.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr CreateFileMapping(IntPtr file, IntPtr attributes, uint protect,
			uint maximumSizeHigh, uint maximumSizeLow, string name);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr OpenFileMapping(uint desiredAccess, bool inheritHandle, string name);

		[DllImport("kernel32.dll")]
		internal static extern IntPtr MapViewOfFile(IntPtr fileMapping, uint desiredAccess, uint fileOffsetHigh,
			uint fileOffsetLow, int numberOfBytesToMap);

		[DllImport("kernel32.dll")]
		internal static extern bool UnmapViewOfFile(IntPtr baseAddress);

		/// <summary>
		/// length must be the marshalled size of MemoryBasicInfo; the call returns the number of
		/// bytes written, 0 on failure.
		/// </summary>
		[DllImport("kernel32.dll")]
		internal static extern int VirtualQuery(IntPtr address, out MemoryBasicInfo buffer, int length);

		[DllImport("kernel32.dll")]
		internal static extern bool CloseHandle(IntPtr handle);

		#endregion

		#region kernel32: events, mutexes and semaphores

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr CreateEvent(IntPtr attributes, bool manualReset, bool initialState, string name);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr OpenEvent(uint desiredAccess, bool inheritHandle, string name);

		[DllImport("kernel32.dll")]
		internal static extern bool SetEvent(IntPtr handle);

		[DllImport("kernel32.dll")]
		internal static extern bool ResetEvent(IntPtr handle);

		/// <summary>
		/// Returns WAIT_OBJECT_0 when the object is signalled and WAIT_TIMEOUT when the wait
		/// expires; INFINITE as milliseconds waits without limit.
		/// </summary>
		[DllImport("kernel32.dll")]
		internal static extern uint WaitForSingleObject(IntPtr handle, uint milliseconds);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr CreateMutex(IntPtr attributes, bool initialOwner, string name);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr OpenMutex(uint desiredAccess, bool inheritHandle, string name);

		[DllImport("kernel32.dll")]
		internal static extern bool ReleaseMutex(IntPtr handle);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr CreateSemaphore(IntPtr attributes, int initialCount, int maximumCount, string name);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr OpenSemaphore(uint desiredAccess, bool inheritHandle, string name);

		[DllImport("kernel32.dll")]
		internal static extern bool ReleaseSemaphore(IntPtr handle, int releaseCount, ref long previousCount);

		#endregion

		#region winmm: multimedia timers

		/// <summary>
		/// These are the eventType values for timeSetEvent: fire once, or repeat every delay
		/// milliseconds.
		/// </summary>
		public const int TIME_ONESHOT = 0;
		public const int TIME_PERIODIC = 1;

		/// <summary>
		/// Native code keeps only a function pointer, so a delegate given to timeSetEvent must stay
		/// referenced from managed code until timeKillEvent, or the collector may free it while the
		/// timer still fires.
		/// </summary>
		public delegate void TimerEventHandler(int id, int msg, IntPtr user, int dw1, int dw2);

		/// <summary>
		/// Each timeBeginPeriod must be matched by a timeEndPeriod with the same period.
		/// </summary>
		[DllImport("winmm.dll")]
		internal static extern int timeBeginPeriod(int period);

		[DllImport("winmm.dll")]
		internal static extern int timeEndPeriod(int period);

		/// <summary>
		/// Returns the id that timeKillEvent takes, or 0 when the timer could not be created.
		/// </summary>
		[DllImport("winmm.dll")]
		internal static extern int timeSetEvent(int delay, int resolution, TimerEventHandler handler, IntPtr user, int eventType);

		[DllImport("winmm.dll")]
		internal static extern int timeKillEvent(int id);

		#endregion

		#region setupapi: device enumeration

		/// <summary>
		/// Mirrors the 16-byte native GUID: one 32-bit field, two 16-bit fields and 8 bytes that
		/// ByValArray marshals inline.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct Win32Guid
		{
			public uint data1;
			public ushort data2;
			public ushort data3;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] data4;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SetupDeviceInfoData
		{
			public uint cbSize;
			public Win32Guid classGuid;
			public uint devInst;
			public IntPtr reserved;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SetupDeviceInterfaceData
		{
			public uint cbSize;
			public Win32Guid interfaceClassGuid;
			public uint flags;
			public IntPtr reserved;
		}

		/// <summary>
		/// cbSize must hold the size of the native header SetupDiGetDeviceInterfaceDetailW expects,
		/// not the size of this whole struct; the 512-byte DevicePath holds a UTF-16 path of up to
		/// 255 characters plus its terminator.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct SetupDeviceInterfaceDetailData
		{
			public uint cbSize;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
			public byte[] DevicePath;
		}

		/// <summary>
		/// The returned set is INVALID_HANDLE_VALUE on failure and otherwise must be released with
		/// SetupDiDestroyDeviceInfoList.
		/// </summary>
		[DllImport("setupapi.dll", CharSet = CharSet.Unicode)]
		internal static extern IntPtr SetupDiGetClassDevsW(ref Win32Guid classGuid, string enumerator, IntPtr parent, uint flags);

		/// <summary>
		/// Callers enumerate by raising memberIndex from 0 until the call returns false;
		/// deviceInterfaceData.cbSize must be set before the call.
		/// </summary>
		[DllImport("setupapi.dll")]
		internal static extern bool SetupDiEnumDeviceInterfaces(IntPtr deviceInfoSet, IntPtr deviceInfoData,
			ref Win32Guid interfaceClassGuid, uint memberIndex, ref SetupDeviceInterfaceData deviceInterfaceData);

		[DllImport("setupapi.dll")]
		internal static extern bool SetupDiGetDeviceInterfaceDetailW(IntPtr deviceInfoSet,
			ref SetupDeviceInterfaceData deviceInterfaceData, ref SetupDeviceInterfaceDetailData deviceInterfaceDetailData,
			uint deviceInterfaceDetailDataSize, ref uint requiredSize, ref SetupDeviceInfoData deviceInfoData);

		[DllImport("setupapi.dll")]
		internal static extern bool SetupDiGetDeviceRegistryPropertyW(IntPtr deviceInfoSet, ref SetupDeviceInfoData deviceInfoData,
			uint property, IntPtr propertyRegDataType, byte[] propertyBuffer, uint propertyBufferSize, ref uint requiredSize);

		[DllImport("setupapi.dll")]
		internal static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

		#endregion
	}
}
