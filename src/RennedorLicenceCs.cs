/*
 * Wraps the functions of a Win32 library behind static methods that take and return int and string
 * instead of the native short and StringBuilder types. Every wrapper that calls a native function
 * with an instance parameter passes IntPtr.Zero for it, narrows its code to short, and returns the
 * native short result as int. Text the native side produces is written into 256-character buffers
 * and converted to strings after the call.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ClassLib
{
/// <summary>
/// RennedorDesigner license interface commands (interface to   Win32 DLL).
/// </summary>

public class RennedorLicence
{
	/// <summary>
	/// The values are distinct powers of two, so each sits in its own bit; no wrapper here tests a
	/// result against them.
	/// </summary>
	public const int LICENSE_OK       = 0;
	public const int LICENSE_INTERNAL = 1;
	public const int LICENSE_LIMITED  = 2;
	public const int LICENSE_EXPIRED  = 4;
	public const int LICENSE_INVALID  = 8;
	public const int LICENSE_NOTFOUND = 16;

	[DllImport("ClasslibWin32.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.Cdecl)]
	internal static extern short LnReadNumber (IntPtr instance, short code,
			StringBuilder snumber, StringBuilder sname);

	[DllImport("ClasslibWin32.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.Cdecl)]
	internal static extern short LnCheckNumber (IntPtr instance, short codeCheck,
			StringBuilder numberCheck, out short code, out int serial,
			out short day, out short month, out short year);

	[DllImport("ClasslibWin32.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.Cdecl)]
	internal static extern short LnWriteNumber (IntPtr instance, short code,
			StringBuilder snumber, StringBuilder sname);

	[DllImport("ClasslibWin32.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.Cdecl)]
	internal static extern short LnDeleteNumber (IntPtr instance, short code);

	[DllImport("ClasslibWin32.dll", CharSet=CharSet.Unicode, CallingConvention=CallingConvention.Cdecl)]
	internal static extern short LnGenerateNumber (StringBuilder snumber,
			short code, int serial, short intern, short month, short year);

	public static int ReadNumber (int code, out string number, out string name)
	{	StringBuilder snumber = new StringBuilder (256);
		StringBuilder sname = new StringBuilder (256);
		// The cast to short wraps outside its range: a code of 70000 reaches the native side as
		// 4464.
		short ret = LnReadNumber (IntPtr.Zero, (short)code, snumber, sname);
		number = snumber.ToString ();
		name = sname.ToString ();
		return ret;
	}

	public static int CheckNumber (int codeCheck, string numberCheck, out int code,
			out int serial, out int day, out int month, out int year)
	{	short scode = 0, sday = 0, smonth = 0, syear = 0;
		StringBuilder snumberCheck = new StringBuilder (numberCheck);
		short ret = LnCheckNumber (IntPtr.Zero, (short)codeCheck, snumberCheck,
			out scode, out serial, out sday, out smonth, out syear);
		// The native side reports code, day, month and year as short, so they are widened into the
		// int outputs here, while serial is already int.
		code = scode;
		day = sday;
		month = smonth;
		year = syear;
		return ret;
	}

	/// <summary>
	/// Runs the same native check but discards every decoded field and keeps only the result.
	/// </summary>
	public static int CheckNumber (int codeCheck, string numberCheck)
	{	short code, day, month, year;
		int serial;
		StringBuilder snumberCheck = new StringBuilder (numberCheck);
		return LnCheckNumber (IntPtr.Zero, (short)codeCheck, snumberCheck,
			out code, out serial, out day, out month, out year);
	}

	public static int WriteNumber (int code, string number, string name)
	{	StringBuilder snumber = new StringBuilder (number);
		StringBuilder sname = new StringBuilder (name);
		return LnWriteNumber (IntPtr.Zero, (short)code, snumber, sname);
	}

	public static int DeleteNumber (int code)
	{	return LnDeleteNumber (IntPtr.Zero, (short)code);
	}

	public static int GenerateNumber (int code, out string number, long serial,
			int intern, int month, int year)
	{	StringBuilder snumber = new StringBuilder (256);
		// Casts are unchecked, so a serial of 2147483648 arrives as -2147483648, and intern, month
		// and year wrap the same way past the short range.
		short ret = LnGenerateNumber (snumber, (short)code, (int)serial,
			(short)intern, (short)month, (short)year);
		number = snumber.ToString ();
		return ret;
	}
}

}
