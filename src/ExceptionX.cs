/*
 * Shows the caller's text and the exception's type, message and stack trace. Abort exits the
 * application and aborts the current thread, while Retry or Ignore just return.
 */
using System;
using System.Windows.Forms;

namespace ClassLib {
	public class ExceptionX {
		public static void DisplayError(Exception ex, string stText="") {
			if(MessageBox.Show(
				string.Format("{0}\n\n{1}\n\n{2}\n\n{3}", stText, ex.GetType(), ex.Message, ex.StackTrace)
					, "Error"
					, MessageBoxButtons.AbortRetryIgnore
					, MessageBoxIcon.Error) == DialogResult.Abort) {
				Application.Exit();
				System.Threading.Thread.CurrentThread.Abort();
				throw ex;
			}
		}
	}
}
