/*
 * A base form that saves its window placement in a Profile section named "<type
 * name>.WindowSettings" on closing and reapplies it on loading once Version is above 0.
 * DefaultPosition seeds that section only while nothing is saved. A one-shot 100 ms timer raises
 * LoadDelayed after loading. GetParentInfo and SetParentInfo forward data requests to the Owner or
 * MdiParent's virtual GetInfo and SetInfo.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ClassLib {
	public class FormX : Form {
		/// <summary>
		/// isLoaded is true from OnLoad until OnFormClosed, which also sets isClosed.
		/// </summary>
		public bool				isLoaded;
		public bool				isClosed;
		public ToolStrip		toolStripMain;
		public string[]			args;
		public bool				bRestorePosition = true;
		public bool				bRestoreSize = true;
		private Timer			timerLoad = new Timer();

		[Category("Action")]
		[Description("Fires 100 ms after a form was loaded.")]
		public event LoadDelayedEventHandler LoadDelayed;
		public delegate void LoadDelayedEventHandler(EventArgs e);

		protected override void OnLoad(EventArgs e) {
			if(this.bRestorePosition) {
				Profile pf = new Profile(this);
				string stSection = string.Format("{0}.WindowSettings", GetType().Name);
				Point p1 = new Point(pf.ReadValue(stSection, "X", CreateParams.X), pf.ReadValue(stSection, "Y", CreateParams.Y));
				Size s1 = new Size(pf.ReadValue(stSection, "Width", CreateParams.Width), pf.ReadValue(stSection, "Height", CreateParams.Height));
				int Version = pf.ReadValue(stSection, "Version", 0);
				// Version 0 means nothing has been saved yet, so the form keeps its designer
				// placement.
				if(Version > 0) {
					// Only top-level forms are checked against the screens. A rectangle that meets
					// no working area is moved to (10,10), and that includes the int.MinValue
					// stored by DefaultPosition for -1.
					if(this.Parent == null) {
						Rectangle rc = new Rectangle(p1, s1);		//Setup the rectangle
						bool bResult = false;						//Init some var's
						foreach(Screen screen in Screen.AllScreens) {
							bResult = screen.WorkingArea.IntersectsWith(rc);
							if(bResult == true)
								break;
						}
						if(!bResult) {
							p1.X = 10;								//Default form
							p1.Y = 10;								//position
						}
					}
					Location = p1;
					if(bRestoreSize) {
						Size = s1;
					}
					WindowState = (FormWindowState)pf.ReadValue(stSection, "State", (int)WindowState);
				}
			}
			// isLoaded is set before base.OnLoad, so Load handlers already see it as true.
			isLoaded = true;
			timerLoad.Interval = 100;
			timerLoad.Tick += new System.EventHandler(this.OnTimerLoadTick);
			timerLoad.Enabled = true;
			base.OnLoad(e);
		}

		private void OnTimerLoadTick(Object sender, EventArgs e) {
			// Disabling the timer first makes LoadDelayed fire only once.
			timerLoad.Enabled = false;
			if(this.LoadDelayed != null) {
				LoadDelayed(new EventArgs());
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e) {
			isLoaded = false;
			isClosed = true;
			base.OnFormClosed(e);
		}

		protected override void OnFormClosing(FormClosingEventArgs e) {
			// The same file OnLoad and DefaultPosition read: the one of the form's own assembly.
			Profile pf = new Profile(this);
			string stSection = string.Format("{0}.WindowSettings", GetType().Name);
			pf.WriteValue(stSection, "State", (int)WindowState);
			// When the form is maximized or minimized, RestoreBounds is saved instead, so the next
			// load gets the normal rectangle while State reapplies the window state.
			if(WindowState == FormWindowState.Normal) {
				pf.WriteValue(stSection, "X", Location.X);
				pf.WriteValue(stSection, "Y", Location.Y);
				pf.WriteValue(stSection, "Width", Size.Width);
				pf.WriteValue(stSection, "Height", Size.Height);
			}
			else {// WindowsState.Maximized or Minimized
				pf.WriteValue(stSection, "X", RestoreBounds.X);
				pf.WriteValue(stSection, "Y", RestoreBounds.Y);
				pf.WriteValue(stSection, "Width", RestoreBounds.Width);
				pf.WriteValue(stSection, "Height", RestoreBounds.Height);
			}
			pf.WriteValue(stSection, "Version", 1);
			// The values are written before base raises FormClosing, so they stay saved even if a
			// handler cancels the close.
			base.OnFormClosing(e);
		}

		/// <summary>
		/// Writes only while Version is 0, so it must run before OnLoad to affect the first show.
		/// After the first close, the saved values win.
		/// </summary>
		public void DefaultPosition(int x, int y, int cx, int cy) {
			Profile pf = new Profile(this);
			string stSection = string.Format("{0}.WindowSettings", GetType().Name);
			int Version = pf.ReadValue(stSection, "Version", 0);
			if(Version == 0) {
				pf.WriteValue(stSection, "State", 0);
				pf.WriteValue(stSection, "X", x == -1 ? int.MinValue : x);
				pf.WriteValue(stSection, "Y", y == -1 ? int.MinValue : y);
				pf.WriteValue(stSection, "Width", cx);
				pf.WriteValue(stSection, "Height", cy);
				pf.WriteValue(stSection, "Version", 1);
			}
		}

		/// <summary>
		/// The search starts at the parent, so the control itself is never returned. The result is
		/// the nearest enclosing Form, or null.
		/// </summary>
		public static Form GetParentForm(Control control) {
			do {
				control = control.Parent;
			} while(control != null && control as Form == null);
			return control as Form;
		}

		public virtual void OnUpdate() {
		}

		private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FormX));
			this.SuspendLayout();
			// 
			// FormX
			// 
			this.AccessibleDescription	= null;
			this.AccessibleName			= null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage	= null;
			this.Font	= null;
			this.Icon	= null;
			this.Name	= "FormX";
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Retrieves the data from the Parent Form.
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		public virtual object GetInfo(object arg) {
			// A derived form can override this to answer GetParentInfo calls from its owned or MDI
			// child forms.
			return null;
		}

		/// <summary>
		/// Sets the data to the parent form.
		/// </summary>
		public virtual object SetInfo(object arg) {
			return null;
		}

		/// <summary>
		/// Retrieves the data from the Owner Form.
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		public object GetParentInfo(object arg) {
			FormX frm;
			{
				// Owner is tried before MdiParent. If neither is a FormX, the call returns null.
				frm = this.Owner as FormX;
				if(frm == null) {
					frm = MdiParent as FormX;
					if(frm == null)
						return null;
				}
			}
			return frm.GetInfo(arg);
		}

		/// <summary>
		/// Sets the data to the parent form.
		/// </summary>
		public virtual object SetParentInfo(object arg) {
			FormX frm;
			{
				frm = this.Owner as FormX;
				if(frm == null) {
					frm = MdiParent as FormX;
					if(frm == null)
						return null;
				}
			}
			return frm.SetInfo(arg);
		}

		public FormX() {
		}
	}
}
