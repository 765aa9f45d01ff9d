/*
 * Wraps a native plant simulator loaded at run time from a library beside the executable. Create
 * binds each native export to a delegate and obtains a simulator handle; the per-channel calls
 * then push parameters and inputs, step the simulation and read outputs back through that handle.
 * Every instance wrapper except Destroy checks both the handle and its own delegate and returns
 * quietly when either is missing, so Create must succeed before anything else has an effect. The
 * structs are marshalled by reference to the native side, so their layout is part of the contract
 * with the library.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ClassLib;

namespace ClassLib
{
	// Simulator Plant

	public class Plant
	{
		#region === DLL Interface ===

		// Input values to Plant
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct Input
		{
			// Digital inputs from Actor to Plant
			public int	iY1;			// Digital input 1
			public int	iY2;			// Digital input 2
			/// <summary>
			/// With Pack = 1 the doubles follow the two ints with no padding, so Input spans 24
			/// bytes and must match the native layout field for field.
			/// </summary>
			public double	dYAnalog1;	// Analog input 1 (percent)
			public double	dYAnalog2;	// Analog input 2 (percent)
		};

		// Output values from Plant
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct Output
		{
			// Analog output values
			public double	dProcessOut;	// Process output leaving the plant
			public double	dMotorPosition;	// Motor position indicator
		};

		// Plant parameters
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct Para
		{
			// Characteristics
			public int	iInvers;		// Invers => increasing motor position will decrease 
									// the processValue

			// Motor data
			public int	iMotor;			// Motor type

			/// <summary>
			/// With Pack = 1, Para is two ints followed by four doubles, 40 bytes in all;
			/// reordering or retyping a field changes what the native side reads.
			/// </summary>
			public double	dTmotor;		// Motor running time
			public double	dTcycle;		// PID cycle time

			public double	dX0Input;		// Minimum value process input
			public double	dX100Input;		// Maximim value process input
		};

		// Call delegates
		private delegate IntPtr dgSplCreate(int channels, int expert);
		/// <summary>
		/// Each delegate mirrors one native export and is bound by export name in Create, so its
		/// parameters must agree with the native function's.
		/// </summary>
		private delegate void	dgSplDestroy(IntPtr handle);
		private delegate void	dgSplSetPara(IntPtr handle, int channel, ref Para para);
		private delegate void	dgSplSetInput(IntPtr handle, int channel, ref Input input);
		private delegate void	dgSplGetOutput(IntPtr handle, int channel, ref Output output);
		private delegate void	dgSplCycle(IntPtr handle, int channel);
		private delegate void	dgSplSetLanguage(IntPtr handle, int language);
		private delegate int	dgSplSettingsDialog(IntPtr handle, IntPtr parent, int disturb);
		private delegate void	dgSplSetRegistry(string company, string application);

		// Call delegate instances
		dgSplCreate			fnSplCreate;
		dgSplDestroy		fnSplDestroy;
		dgSplSettingsDialog	fnSplSettingsDialog;
		dgSplSetPara		fnSplSetPara;
		dgSplSetInput		fnSplSetInput;
		dgSplGetOutput		fnSplGetOutput;
		dgSplCycle			fnSplCycle;
		dgSplSetLanguage	fnSplSetLanguage;
		dgSplSetRegistry	fnSplSetRegistry;

		// Simulator handle
		private IntPtr handle;

		#endregion

		#region === Methods ===

		// Create simulator
		// channels		Number of simulated channels
		// bExpert		To let the simulator know it's an expert version

		// INFO: It loads "SimPlntE.dll" from the application folder.
		public bool Create(int iChannelCount, bool bExpert)
		{
			// Exports are bound by name; only SplCreate is required, and any other export that is
			// missing leaves its field null so the matching wrapper below does nothing.
			Dll Sim = new Dll();
			Sim.Load(PathX.ExePath("SimPlntE.dll"));
			fnSplCreate			= Sim.ProcAddress(typeof(dgSplCreate), "SplCreate") as dgSplCreate;
			fnSplDestroy		= Sim.ProcAddress(typeof(dgSplDestroy), "SplDestroy") as dgSplDestroy;
			fnSplSettingsDialog	= Sim.ProcAddress(typeof(dgSplSettingsDialog), "SplSettingsDialog") as dgSplSettingsDialog;
			fnSplSetPara		= Sim.ProcAddress(typeof(dgSplSetPara), "SplSetPara") as dgSplSetPara;
			fnSplSetInput		= Sim.ProcAddress(typeof(dgSplSetInput), "SplSetInput") as dgSplSetInput;
			fnSplGetOutput		= Sim.ProcAddress(typeof(dgSplGetOutput), "SplGetOutput") as dgSplGetOutput;
			fnSplCycle			= Sim.ProcAddress(typeof(dgSplCycle), "SplCycle") as dgSplCycle;
			fnSplSetLanguage	= Sim.ProcAddress(typeof(dgSplSetLanguage), "SplSetLanguage") as dgSplSetLanguage;
			fnSplSetRegistry	= Sim.ProcAddress(typeof(dgSplSetRegistry), "SplSetRegistry") as dgSplSetRegistry;

			// Check
			if(fnSplCreate == null) return false;

			// Create
			handle = fnSplCreate(iChannelCount, bExpert ? 1 : 0);
			// A zero handle means the native side did not create a simulator; all instance
			// wrappers other than Destroy then return early.
			return handle != IntPtr.Zero;
		}

        // Destroy
		public void Destroy()
		{
            if(fnSplDestroy != null) fnSplDestroy(handle);
			// Clearing the handle turns every later wrapper call into a no-op until Create runs
			// again.
			handle = IntPtr.Zero;
		}

		// Parameters
		public void SetPara(int channel, Para para)
		{
			if(handle == IntPtr.Zero || fnSplSetPara == null) return;
			// para arrives by value, so the native call gets a reference to this method's copy and
			// any change it makes is not seen by the caller; SetInput and GetOutput pass the
			// caller's struct itself.
			fnSplSetPara(handle, channel, ref para);
		}

		// Input
		public void SetInput(int channel, ref Input input)
		{
			if(handle == IntPtr.Zero || fnSplSetInput == null) return;
			fnSplSetInput(handle, channel, ref input);
		}

		// Output
		public void GetOutput(int channel, ref Output output)
		{
			if(handle == IntPtr.Zero || fnSplGetOutput == null) return;
			// The native side fills the caller's Output in place; with a zero handle or missing
			// export it is left unchanged.
			fnSplGetOutput(handle, channel, ref output);
		}

		// Cycle
		public void Cycle(int channel)
		{
			if(handle == IntPtr.Zero || fnSplCycle == null) return;
			fnSplCycle(handle, channel);
		}

		// SetLanguage
		public void SetLanguage(int language)
		{
			if(handle == IntPtr.Zero || fnSplSetLanguage == null) return;
			fnSplSetLanguage(handle, language);
		}

		// SettingsDialog
		public bool SettingsDialog(Form parent, bool disturb)
		{
			if(handle == IntPtr.Zero || fnSplSettingsDialog == null) return false;

			// Result starts at 1, so when the native dialog throws, the error is shown and the
			// method still returns true; a normal return of 0 gives false.
			int Result = 1;
			try {
				Result = fnSplSettingsDialog(handle, parent.Handle, disturb ? 1 : 0);
			}
			catch {
				int errorCode = Marshal.GetLastWin32Error();
				MessageBox.Show(string.Format("ErrorCode = {0},\n{1}", errorCode, GetErrorMessage(errorCode)));
			}
			return Result != 0;
		}

		[DllImport("kernel32.dll")]
		private static extern int FormatMessage(int dwFlags,
												int lpSource, 
												int dwMessageId,
												int dwLanguageId, 
												ref string lpBuffer, 
												int nSize,
												int Arguments);
		
        public static string GetErrorMessage(int errorCode)
		{
			int MsgSize;
			const	int FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
			const	int FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
			const	int FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
			string	Buffer = "";
			MsgSize = FormatMessage(FORMAT_MESSAGE_ALLOCATE_BUFFER | 
									FORMAT_MESSAGE_FROM_SYSTEM | 
									FORMAT_MESSAGE_IGNORE_INSERTS, 
									0, 
									errorCode, 
									0, 
									ref Buffer, 
									255, 0);
			
			// FormatMessage returns the count of characters written, so zero means no system text
			// was produced and null is returned.
			if(MsgSize == 0)
			{
				return null;
			}
			return Buffer;
		}

		public void SetRegistry(string company, string application)
		{
			if(handle == IntPtr.Zero || fnSplSetRegistry == null) return;
			// SplSetRegistry takes no simulator handle, yet this wrapper only forwards the call
			// once a simulator exists.
			fnSplSetRegistry(company, application);
		}


		#endregion

	} // Plant
} // ClassLib
