using System;
using System.Windows.Forms;
using System.Threading;

// Delay in milliseconds

namespace ClassLib
{
	/// <summary> Starts a delay that returns the control to the
	/// caller once the processing is done
	/// </summary>

	public class Delay
	{
		public delegate void dgCallback();
		private System.Windows.Forms.Timer timer;
		private dgCallback Callback;
	
		// Create delay
		public Delay(int delay, dgCallback Callback)
		{
			this.Callback = Callback;
			timer = new System.Windows.Forms.Timer();
			timer.Interval = delay;
			timer.Tick += new EventHandler(TimerTick);
			timer.Enabled = true;
		}

		// Tick
		private void TimerTick(object sender, EventArgs e)
		{
			// Disabled before the callback runs, so it fires only once even if the callback is
			// slow or pumps messages.
			timer.Enabled = false;
			if(Callback != null) {
				Callback();
			}
		}

	} // Delay
} // ClassLib
