/*
 * Lets a BackgroundWorker send typed progress reports (range, step, position, message, close)
 * through the one ProgressChanged event. Each public report method packs its values into a private
 * holder and calls ReportProgress with an action code in place of a percentage. OnProgressChanged
 * unpacks the code and holder and calls whichever matching delegate is set.
 */
using System;

namespace ClassLib
{
	public class BackgroundWorkerX : System.ComponentModel.BackgroundWorker
	{
		/// <summary>
		/// The numeric value of each member travels as the progress percentage, which is how
		/// OnProgressChanged tells the report kinds apart.
		/// </summary>
		private enum ProgressAction
		{
			range,
			step,
			pos,
			message,
			close
		}
		public delegate void ProgressChangedEventHandlerX(Object sender, params Object[] args);

		const int percentageStep = 0xFFFFFFF;		// Stupid Microsoft uses int instead uint for percentage
		public ProgressChangedEventHandlerX OnProgressStep;
		public ProgressChangedEventHandlerX OnProgressPos;
		public ProgressChangedEventHandlerX OnProgressMessage;
		public ProgressChangedEventHandlerX OnProgressRange;
		public ProgressChangedEventHandlerX OnProgressClose;

		public BackgroundWorkerX()
		{
			// ReportProgress throws InvalidOperationException unless this is true, so every report
			// method depends on it.
			this.WorkerReportsProgress = true;
			// BackgroundWorker raises ProgressChanged on the context captured by RunWorkerAsync,
			// so the delegates usually run there and not on the worker thread.
			this.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(OnProgressChanged);
		}
		/// <summary>
		/// Carries up to two payload values; slots a report does not use are null.
		/// </summary>
		private class ProgressEventArg {
			public Object arg1;
			public Object arg2;
			public ProgressEventArg(Object arg1, Object arg2)
			{
				this.arg1 = arg1;
				this.arg2 = arg2;
			}
		}
		void OnProgressChanged(Object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			// The cast assumes every report was sent by this class's methods.
			ProgressEventArg arg = (ProgressEventArg)e.UserState;
			// For example, ProgressPos(5) arrives as percentage 2 with arg1 set to 5, which
			// selects the pos case.
			switch ((ProgressAction)e.ProgressPercentage)
			{
				case ProgressAction.range:
					if (OnProgressRange != null)
						OnProgressRange(sender, arg.arg1, arg.arg2);
					break;
				case ProgressAction.step:
					if (OnProgressStep != null)
						OnProgressStep(sender);
					break;
				case ProgressAction.pos:
					if (OnProgressPos != null)
						OnProgressPos(sender, arg.arg1);
					break;
				case ProgressAction.message:
					if (OnProgressMessage != null)
						OnProgressMessage(sender, arg.arg1);
					break;
				case ProgressAction.close:
					if (OnProgressClose != null)
						OnProgressClose(sender, arg.arg1, arg.arg2);
					break;
			}
		}

		public void ProgressRange(int min, int max)
		{
			ReportProgress((int)ProgressAction.range, new ProgressEventArg(min, max));
		}
		public void ProgressStep()
		{
			// Step and close send empty payloads, so OnProgressClose always receives two nulls.
			ReportProgress((int)ProgressAction.step, new ProgressEventArg(null, null));
		}
		public void ProgressPos(int position)
		{
			ReportProgress((int)ProgressAction.pos, new ProgressEventArg(position, null));
		}
		public void ProgressMessage(Object message)
		{
			ReportProgress((int)ProgressAction.message, new ProgressEventArg(message, null));
		}
		public void ProgressMessage(string format, params Object[] args)
		{
			string str = format;
			// With a null args array, the format text is sent unchanged.
			if (args != null)
				str = String.Format(format, args);
			// The cast selects the Object overload, so this method does not call itself again.
			ProgressMessage((Object)str);
		}
		public void ProgressClose()
		{
			ReportProgress((int)ProgressAction.close, new ProgressEventArg(null, null));
		}
	}
}
