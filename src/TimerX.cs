using System;
using System.Windows.Forms;

// Timer
// Starts a timer that executes on a thread controlled by
// the system.  This is more accurate than windows.form.timer.  The
// Multimedia timer runs in seperate thread and can call event
// TimeProc Callback
namespace ClassLib
{
	/// <summary>
	/// Is a Control so that BeginInvoke can move multimedia-timer callbacks onto the thread that
	/// created it.
	/// </summary>
	public class TimerX : Control
	{
		public delegate void Callback(int ident);
		public Callback callback;

		private Win32.TimerEventHandler timerCallback;

		private int resolution;
		private int ident;
		private bool running;
		private DateTime timeStart;

		private const long OneSecond = TimeSpan.TicksPerSecond;

		public TimerX()
		{
			timeStart = DateTime.Now;
		}

        public TimerX(int resolution)
		{
            this.Create(resolution);
			timeStart = DateTime.Now;
		}

		/// <summary> Determines whether the timer is running
		/// </summary>
		/// <returns> true if running, false otherwise</returns>
		public bool IsRunning()
		{
			return running;
		}

		// Create
		public bool Create(int resolution)
		{
			// CreateControl makes the window handle that BeginInvoke needs.
			Enabled = true;
			CreateControl();
			// The delegate is kept in a field so the garbage collector cannot collect it while
			// native code still calls it.
			timerCallback = new Win32.TimerEventHandler(TimerCallback);
			// Raises the system timer resolution until Exit calls timeEndPeriod with the same
			// value; the two calls must pair.
			Win32.timeBeginPeriod(resolution);
			this.resolution = resolution;
			return true;
		}

		public void Exit()
		{
			Enabled = false;
			Stop();
			Win32.timeEndPeriod(resolution);
		}
		

		/// <summary> Snap the time to measure the elapsed
		/// time
		/// </summary>
		public void Start()
		{
			timeStart = DateTime.Now;
		}
		
		/// <summary> Starts a timer that executes ad infinitum.
		/// </summary>
		/// <param name="delay"> millisec
		/// </param>
		/// <returns> identifier of the timer
		/// </returns>
		public int Start(int delay)
		{
			// delay serves as both the first delay and the period; the returned id is 0 if no
			// timer could be set. A timer still running is killed first, so its id is not lost.
			if (running)
				Win32.timeKillEvent(ident);
			ident = Win32.timeSetEvent(delay, delay, timerCallback, IntPtr.Zero, Win32.TIME_PERIODIC);
			running = true;
			return ident;
		}


		/// <summary> Starts a timer that executes one time.
		/// </summary>
		/// <param name="delay"> millisec
		/// </param>
		/// <returns> identifier of the timer
		/// </returns>
		public int StartSingle(int delay)
		{
			// running is not set, so IsRunning stays false for a one-shot timer.
			ident = Win32.timeSetEvent(delay, delay, timerCallback, IntPtr.Zero, Win32.TIME_ONESHOT);
			return ident;
		}


		/// <summary> Stops the timer
		/// </summary>
		public void Stop()
		{
			running = false;
			Win32.timeKillEvent(ident);
		}

		/// <summary> Return the elapsed time
		/// since the previous call.
		/// </summary>
		/// <returns> millisec</returns>
		public double Elapsed()
		{
			// Measures from construction or the last Start() and does not reset the start point.
			TimeSpan Interval = new TimeSpan(DateTime.Now.Ticks - timeStart.Ticks);
			return Interval.TotalMilliseconds;
		}

		/// <summary> Checks if time is elapsed
		/// </summary>
		/// <param name="milliseconds"> Elapsed Time
		/// </param>
		/// <returns> true if elapsed time has been met</returns>
		public bool Elapsed(int milliseconds)
		{
			TimeSpan Interval = new TimeSpan(DateTime.Now.Ticks - timeStart.Ticks);
			if(Interval.TotalMilliseconds >= milliseconds) {
				// Restarts from now, so lateness is not carried over: if 10 ms was asked and 13 ms
				// had elapsed, the next period counts from 13.
				timeStart = DateTime.Now;
				return true;
			}
			return false;
		}

		/// <summary> Callback to catch system timer
		/// callback procedure
		/// </summary>
		private void TimerCallback(int id, int msg, IntPtr user, int dw1, int dw2)
		{
			// Runs on a system timer thread; once Exit clears Enabled, late ticks are dropped.
			if(Enabled == false) return;

			if(callback != null) {
				try {
					// Queues the callback on the control's thread and returns at once, so a slow
					// callback does not block the timer thread.
					this.BeginInvoke(callback, new object[]{id});
				}
				catch(Exception Ex) {
					ExceptionX.DisplayError(Ex, "");
				}
			}
		}

		// System
		public static long SystemSeconds(int value)	{return value * OneSecond;}
		/// <summary>
		/// Results are in 100 ns ticks: SystemMinutes(2) = 2 * 60 * 10,000,000 = 1,200,000,000. The
		/// long literals keep the product out of int range.
		/// </summary>
		public static long SystemMinutes(int value)	{return value * 60L * OneSecond;}
		public static long SystemHours(int value)	{return value * 60L * 60L * OneSecond;}

	} // TimerX

}
