/*
 * Runs the main trend-viewer window. It passes user commands to a TrendMemory object through its
 * fnSimTrend functions, loads .csv and .lbi logs from local disk or from a device over FTP, and
 * shows .txt files in a separate text dialog. On Load the form creates the trend window and fits
 * it between the strips. It then registers two Application.Idle handlers, which refresh the
 * enabled state of the tools and the status bar from tMemory, currentUserSession and lastOpenFile.
 * A language change rebuilds every control from the localized resources. tMemory is not assigned
 * in this class, so it must be set before the form loads.
 */
using System;
using System.Threading;
using System.Drawing.Text;
using System.Windows.Forms;
using ClassLib.Utils;
using System.IO;
using ClassLib.Properties;
using System.Globalization;

namespace ClassLib
{
    public partial class TrendForm : FormX
    {
        /// <summary>
        /// Static, so every TrendForm shares these sessions. A session is added after credentials
        /// are entered and removed whenever a connection check fails.
        /// </summary>
        private static SessionManager SessionManager = new SessionManager();
        /// <summary>
        /// The device session in use. It is compared with default(UserSession) to tell whether any
        /// device was chosen, which gates the connect items and decides the start folder in
        /// LoadFile.
        /// </summary>
        private UserSession currentUserSession; 
        // variable that contains the last open file
        private string lastOpenFile = "";
        // Object to manage trandmemory and DLL-Functions
        public TrendMemory tMemory;
        /// <summary>
        /// Shown modally by the info menu item and owned by this form while open. It is supplied by
        /// the creator.
        /// </summary>
        private Form aboutForm;
        // Window Title
        private string Title;

        /// <summary>
        /// The aboutForm reference is stored before InitializeComponent builds the controls.
        /// </summary>
        public TrendForm(Form aboutForm)
        {
            this.aboutForm = aboutForm;
            InitializeComponent();
            // With ShowDevice false the status bar reports "Local" until a trend is loaded from a
            // path under the device folder.
            currentUserSession.ShowDevice = false;
        }

        // Called when TrendForm is loaded
        private void TrendForm_Load(object sender, System.EventArgs e)
        {
            //Call initalize Function
            tMemory.fnSimTrendCreateWindow(this.Handle);
            // The trend window must exist before it is moved into the client area between the
            // strips.
            ResizeTrendForm();
            //Init. Zoom
            tMemory.fnSimTrendNozoom();
            // Event handlers for the tool strip buttons and status bar
            Application.Idle += this.IconToolHandle;
            // Both handlers run each time the message loop goes idle, so tool states and status
            // text follow tMemory and the session without explicit refresh calls. ChangeLanguageTo
            // does not add them again.
            Application.Idle += this.StatusBarEventHandle;
            
            // Function that disables the tool strip element
            EnableTrendTools(false);

            // This rebuilds all controls, so the EnableTrendTools(false) above touched only the
            // old items. The new ones get their state on the next idle. It also sets Title for the
            // first time, which stays null until then.
            ChangeLanguageTo(Properties.General.Default.selectedLanguage);
        }

        // Function that handles the satus bar
        private void StatusBarEventHandle(object sender, EventArgs e)
        {
            //Statusbar for the Device
            if (currentUserSession.LocalDeviceName == null)
            {
                // No device name at all, for example before any device was chosen, shows a dash.
                toolStripStatusLabelDeviceName.Text = "Device: " + "-";
            }
            else
            {
                // A device name is shown only when the loaded trend came from the device folder.
                // Otherwise "Local" is shown even though a device is chosen.
                toolStripStatusLabelDeviceName.Text = !currentUserSession.ShowDevice ? "Device: " + "Local" : "Device: " + currentUserSession.LocalDeviceName;
            }
            // The serial number is appended only when non-empty. Reset clears it, so the suffix
            // disappears on the next idle.
            if (tMemory.m_stName != null && tMemory.m_stName.Length > 0)
            {
                toolStripStatusLabelDeviceName.Text += "  (SN: " + tMemory.m_stName + ")";
            }
            //Statusbar for the logfile
            // If the last oppened is an emty string than write "-" into the text field else the name of the file
            toolStripStatusLabelOpenedFile.Text = lastOpenFile.Equals(string.Empty) ? "File: " + "-" : "File: " + lastOpenFile;

        }
	
        // Function that resizes the size of the client
        private void ResizeTrendForm()
       {
           // The trend window starts below the menu and tool strip and ends above the status strip.
           // Example: a client of 800x600 with menu 24, tool strip 25 and status strip 22 gives y 49
           // and height 600 - 25 - 24 - 22 = 529.
           tMemory.fnSimTrendMoveWindow(0, toolStrip1.Height+menuStrip1.Height, this.ClientSize.Width, this.ClientSize.Height - toolStrip1.Height - menuStrip1.Height - statusStrip.Height);
        }

        // Fucntion that handles the disabling of icons from the tool tip strip
        private void IconToolHandle(System.Object sender, System.EventArgs e)
        {

			// Set to 1 only when the trend holds at least one sample.
			int iTestForData = 0;	// Verify if data available
			if (tMemory.m_iSamples > 0)	// Logger data available?
				iTestForData = 1;

			// Connecting needs a chosen session, and a default value means none.
			OptionConnectToolStripMenuItem.Enabled = !currentUserSession.Equals(default(UserSession));
            toolStripButtonImportBin.Enabled = !currentUserSession.Equals(default(UserSession));
            // Runs on every idle, so an EnableTrendTools(false) made elsewhere lasts only until
            // the next idle while samples exist.
            EnableTrendTools(iTestForData != 0);
        }

        // Is executed everytime the window is resized
        private void TrendForm_SizeChanged(System.Object sender, System.EventArgs e)
        {
            // Calls function that resizes the size of the client
            ResizeTrendForm();
        }

        // Function that handles the click of the configuration of the trendviewer
        private void toolStripButtonConfig_Click(System.Object sender, System.EventArgs e)
        {
            // The dialog edits a clone, so Cancel leaves tMemory unchanged.
            RennedorTrendSettings cfg = new RennedorTrendSettings();
            cfg.trendData = tMemory.Clone();
            if (cfg.ShowDialog(this) == DialogResult.OK)
            {
                // On OK a clone of the edited copy becomes tMemory, and Config and
                // fnSimTrendRefresh then apply the new settings to the trend.
                tMemory = cfg.trendData.Clone();
                tMemory.Config();
                tMemory.fnSimTrendRefresh();
            }
        }

        // Function that handles the export of the current data
        private void toolStripButtonExport_Click(System.Object sender, System.EventArgs e)
        {
            // The header text is handed to the native export together with the chosen file name.
            string header = "%KS98 Logger%\n"; // Status Data
            SaveFileDialog svFileDialog = new SaveFileDialog();
            svFileDialog.Filter = "Files (*.csv, *.lbi)|*.csv; *.lbi|All Files (*.*)|*.*";
            if (svFileDialog.ShowDialog() == DialogResult.OK)
            {
                // A return of 0 or 0x0D shows nothing. Other listed codes show a message box.
                int retvalue = tMemory.fnSimTrendExportTrendByType(svFileDialog.FileName, header);
                HandleFileException(retvalue);
            }
        }

        // Function that handlies the import of a csv file
        private void toolStripButtonImport_Click(System.Object sender, System.EventArgs e)
        {
            // Same filter as the File menu's open item, so both start with .csv and .lbi listed
            // together.
            LoadFile("KS98-2 Log-Files (*.csv,*.lbi)|*.csv;*.lbi|All Files (*.*)|*.*");
        }

        private void toolStripButtonImportBin_Click(object sender, EventArgs e)
        {
            LoadFile("KS98-2 Log-Files (*.lbi)|*.lbi|CSV-Files (*.csv)|*.csv|All Files (*.*)|*.*");
        }
        //
        //
        // ------------------ MENU FILE ------------------
        //
        //

        // Function that Handlies the opening of an old log file
        private void OptionLoadLogfileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shares LoadFile with the tool strip import button.
            LoadFile("KS98-2 Log-Files (*.csv,*.lbi)|*.csv;*.lbi|All Files (*.*)|*.*");
        }

        /// <summary>
        /// Opens a local file dialog whose start folder depends on whether a device session exists,
        /// then passes the chosen file on by extension.
        /// </summary>
        private void LoadFile(string filter)
        {
            OpenFileDialog openLogfileDialog = new OpenFileDialog { Filter = filter };
            // Taken from the session, but replaced below when no session is chosen.
            string devicePath = currentUserSession.LocalDevicePath;
            // With no session the folder is the expanded DeviceDirPath plus "data". It is used
            // only if it exists, otherwise the dialog keeps its default folder.
            if (currentUserSession.Equals(default(UserSession)))
            {
                devicePath = Environment.ExpandEnvironmentVariables(Path.Combine(Resource1.DeviceDirPath, "data"));
                if (Directory.Exists(@devicePath))
                {
                    openLogfileDialog.InitialDirectory = @devicePath;
                }
            }
            else
            {
                // With a session the device path is used without an existence check.
                openLogfileDialog.InitialDirectory = @devicePath;
            }  
            if (openLogfileDialog.ShowDialog() == DialogResult.OK)
            {
                // OpenFileHandle picks the viewer from the extension.
                this.OpenFileHandle(openLogfileDialog.FileName);
            }
        }

        // Function that enables and disables the trend tool tool strip
        private void EnableTrendTools(bool enable)
        {
            // Copy Button
            toolStripCopy.Enabled = enable;
            // Each menu item mirrors its tool strip button so both stay in step.
            OptionCopyToClipboardToolStripMenuItem.Enabled = enable;

            // Cursor Button
            toolStripButtonCursor.Enabled = enable;
            // The cursor tools are enabled with the others, but their checked state is set below.
            OptionActivateCursorToolStripMenuItem.Enabled = enable;
            
            //Zoom Buttons
            if (tMemory.fnSimTrendGetZoom != null)
            {
                // Reset zoom is enabled only when the tools are enabled and the trend reports a
                // nonzero zoom. For example, GetZoom 2 with enable true gives 1 & 1, so it is
                // enabled. With enable false it gives 0. This block runs only when the
                // fnSimTrendGetZoom delegate is set.
                bool checkZoomButton = ((tMemory.fnSimTrendGetZoom() == 0 ? 0 : 1) & (enable ? 1 : 0)) != 0;
                // The check mark follows the trend's own cursor flag, masked by enable the same
                // way, so with tools disabled it is always cleared.
                bool checkCursorButton =  ((tMemory.fnSimTrendGetCursor() == 0 ? 0 : 1) & (enable ? 1 : 0)) != 0;
                toolStripButtonNoZoom.Enabled = checkZoomButton;
                OptionResetZoomToolStripMenuItem.Enabled = checkZoomButton;
                //Set Tick State of Cursor and CursorMenu
                toolStripButtonCursor.Checked = checkCursorButton;
                OptionActivateCursorToolStripMenuItem.Checked = checkCursorButton;
            }

            //Configuration
            toolStripButtonConfig.Enabled = enable;
            // Settings need loaded data, like the other trend tools.
            OptionPropertiesToolStripMenuItem.Enabled = enable;
        }

        //
        //
        // ------------------ MENU EDIT ------------------
        //
        //

        //Called when the toolstrip copy button is pressed 
        private void toolStripCopy_Click(object sender, EventArgs e)
        {
            // The copy is done by the native trend function.
            tMemory.fnSimTrendCopy();
        }

        //
        //
        // ------------------ MENU VIEW ------------------
        //
        //

        // called when cursor bauton in tool bar is pressed
        private void toolStripButtonCursor_Click(object sender, EventArgs e)
        {
            // The check mark on the cursor items is not changed here. The next idle reads it back
            // through fnSimTrendGetCursor.
            tMemory.fnSimTrendToggleCursor();
        }

        //Called when the toolstrip reset button is pressed
        private void toolStripButtonReset_Click(object sender, EventArgs e)
        {
            // Memory is cleared and a new trend created only when fnSimTrendReset returns 1. For
            // any other value those steps are skipped, but the tools are still disabled and the
            // file still cleared.
            if (0x01 == tMemory.fnSimTrendReset())
            {
                tMemory.resetSimTrendMemory();
                // Clear session manager
                currentUserSession.LocalDeviceName = "";
                // Clearing the serial number drops the SN suffix from the status bar.
                tMemory.m_stName = "";
                // The new trend keeps the current analog and digital channel counts, and its
                // instance replaces the stored one.
                tMemory.m_iTrendInstance = tMemory.fnSimTrendCreate(100,
                tMemory.m_iChannelsAnalog, tMemory.m_iChannelsDigital);
                tMemory.ChangeCycle(3);
            }
            // Holds only until the next idle re-checks the sample count.
            EnableTrendTools(false);
            CleanLastOpenFile();
        }

        // Clean last open file
        private void CleanLastOpenFile()
        {
            // An empty string makes the status bar show a dash and the title drop its suffix.
            this.lastOpenFile = string.Empty;
            SetWindowTitle(lastOpenFile);
        }

        private void toolStripButtonNoZoom_Click(object sender, EventArgs e)
        {
            // Also reached from the View menu's reset zoom item.
            tMemory.fnSimTrendNozoom();
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            aboutForm.ShowDialog(this);
        }

        /// <summary>
        /// The check marks are set after ChangeLanguageTo because the rebuild replaces the menu
        /// items. Set earlier, they would land on disposed items.
        /// </summary>
        private void germanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeLanguageTo("de-DE");
            englishToolStripMenuItem.Checked = false;
            frenchToolStripMenuItem.Checked = false;
            germanToolStripMenuItem.Checked = true;
        }

        /// <summary>
        /// English follows the same order: rebuild first, then check marks on the new items.
        /// </summary>
        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeLanguageTo("en-US");
            englishToolStripMenuItem.Checked = true;
            frenchToolStripMenuItem.Checked = false;
            germanToolStripMenuItem.Checked = false;
        }

        /// <summary>
        /// French follows the same order: rebuild first, then check marks on the new items.
        /// </summary>
        private void frenchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeLanguageTo("fr-FR");
            englishToolStripMenuItem.Checked = false;
            frenchToolStripMenuItem.Checked = true;
            germanToolStripMenuItem.Checked = false;
        }

        /// <summary>
        /// Rebuilds the whole form in another culture, keeps the window size, stores the choice and
        /// restores the title suffix.
        /// </summary>
        private void ChangeLanguageTo(string language)
        {
            // Both cultures are set before InitializeComponent, so ApplyResources reads the
            // localized values and formatting follows the same language.
            Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(language);
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo(language);
            // The size is saved because applying the form's own resources sets its size again.
            int width = this.Width;
            int height = this.Height;
            // The whole control tree is rebuilt from the localized resources and every handler is
            // wired anew. The Idle handlers read the fields, so they follow the new controls. The
            // old controls are disposed, and the form's own handlers unwired so they run once.
            while (this.Controls.Count > 0)
                this.Controls[0].Dispose();
            this.Load -= this.TrendForm_Load;
            this.SizeChanged -= this.TrendForm_SizeChanged;
            // Creates new controls and wires their Click handlers again, including Load and
            // SizeChanged, which were removed just above.
            InitializeComponent();
            this.Width = width;
            this.Height = height;
            // The menu texts are then overwritten with Resource1 strings.
            TranslateGUIElements();            
            // Saved so the next Load starts in this language.
            General.Default.selectedLanguage = language;
            General.Default.Save();
            // Taken from the freshly localized form text before any suffix is added.
            // SetWindowTitle always starts from Title, so suffixes never pile up.
            Title = this.Text;
            SetWindowTitle(Path.GetFileName(lastOpenFile));
        }



        //
        //
        // ------------------ MENU ABOUT ------------------
        //
        //

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Wired to the File menu's exit item.
            Close();
        }

        private void infoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            aboutForm.ShowDialog(this);
        }

        /// <summary>
        /// Sets each menu caption from Resource1. ChangeLanguageTo calls it after the rebuild.
        /// </summary>
        private void TranslateGUIElements()
        {
            // Names of the Menu tabs
            MenuFileToolStripMenuItem.Text = Resource1.IDS_MENU_FILE;
            MenuEditToolStripMenuItem.Text = Resource1.IDS_MENU_EDIT;
            MenuViewToolStripMenuItem.Text = Resource1.IDS_MENU_VIEW;
            MenuExtraToolStripMenuItem.Text = Resource1.IDS_MENU_EXTRA;
            MenuAboutToolStripMenuItem.Text = Resource1.IDS_MENU_ABOUT;
            MenuDeviceToolStripMenuItem.Text = Resource1.IDS_MENU_DEVICE;

            // Options of the File Tab
            OptionNewFileToolStripMenuItem.Text = Resource1.IDS_OPTION_NEW;
            OptionLoadLogfileToolStripMenuItem.Text = Resource1.IDS_OPTION_OPEN;
            OptionSaveLogfileToolStripMenuItem.Text = Resource1.IDS_OPTION_SAVE;
            OptionExitToolStripMenuItem.Text = Resource1.IDS_OPTION_EXIT;

            // Tab Options
            OptionCopyToClipboardToolStripMenuItem.Text = Resource1.IDS_OPTION_COPY;

            //View tab options
            OptionActivateCursorToolStripMenuItem.Text = Resource1.IDS_OPTION_ACTIVATE_CURSOR;
            OptionResetZoomToolStripMenuItem.Text = Resource1.IDS_OPTION_RESET_ZOOM;

            //Extras tab options
            OptionPropertiesToolStripMenuItem.Text = Resource1.IDS_OPTION_PROPERTIES;
            OptionLanguageToolStripMenuItem.Text = Resource1.IDS_OPTION_LANGUAGE;

           
            //About Tab options
            OptionInfoToolStripMenuItem.Text = Resource1.IDS_OPTION_INFO;

            // Device Tab Options
            OptionOpenChooseDeviceToolStripMenuItem.Text = Resource1.IDS_OPTION_CHOOSE_DEVICE;
            // The connect item's caption comes from a text resource rather than an option
            // resource.
            this.OptionConnectToolStripMenuItem.Text = Resource1.IDS_TEXT_MENU_CONNECT;
        }

        //Handles the exports
        private void HandleFileException(int info)
        {
            // Turns a native import or export code into a message box. Any value not listed falls
            // through silently.
            switch (info)
            {
                case 0x01:
                    MessageBox.Show("An unspecified error occurred.", "Information");
                    break;
                case 0x02:
                    MessageBox.Show("The file could not be located.", "Information");
                    break;
                case 0x03:
                    MessageBox.Show("All or part of the path is invalid.", "Information");
                    break;
                case 0x04:
                    MessageBox.Show("The permitted number of open files was exceeded.", "Information");
                    break;
                case 0x05:
                    MessageBox.Show("The file could not be accessed.", "Information");
                    break;
                case 0x06:
                    MessageBox.Show("There was an attempt to use an invalid file handle.", "Information");
                    break;
                case 0x07:
                    MessageBox.Show("The current working directory cannot be removed.", "Information");
                    break;
                case 0x08:
                    MessageBox.Show("There are no more directory entries.", "Information");
                    break;
                case 0x09:
                    MessageBox.Show("There was an error trying to set the file pointer.", "Information");
                    break;
                case 0x0A:
                    MessageBox.Show("There was a hardware error.", "Information");
                    break;
                case 0x0B:
                    MessageBox.Show("SHARE.EXE was not loaded, or a shared region was locked.", "Information");
                    break;
                case 0x0C:
                   MessageBox.Show("There was an attempt to lock a region that was already locked.", "Information");
                    break;
                case 0x0E:
                    MessageBox.Show("The disk is full.", "Information");
                    break;
                case 0x0F:
                    MessageBox.Show("The end of file was reached.", "Information");
                    break;
                // Negative codes report problems with file content rather than with the file
                // system.
                case -0x01:
                    MessageBox.Show("The loaded file includes incorrect data. Please verify your file.", "Information");
                    break;
                case -0x02:
                    MessageBox.Show("The loaded file doesn't correspond to original.", "Information");
                    break;
                case -0x03:
                    MessageBox.Show("At the moment the file does not contain any data yet.", "Information");
                    break;
                // 0 means success. It is grouped with 0x0D, so neither shows a message.
                case 0x00:
                case 0x0D:
                    break;
                
            }
        }

        // Handls the click on the "open File dialog"
        private void OpenLogfileToolStripMenuItem_Click(object sender, EventArgs e)
        {
			// Device flow: choose the device, ask for credentials if the session is unknown, check
			// the connection, pick a remote log, then open it. Cancelling any dialog ends the flow
			// without changes.
			FTPDeviceDialog dialog = new FTPDeviceDialog();
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            else
            {
				// Created in every case because it is also used for the connection check below.
				FTPConnectionDialog ftpDialog = new FTPConnectionDialog();
				
                UserSession newSession = dialog.TransferUserSession;
                
				// Credentials are asked only for sessions not yet stored. A known session reuses
				// what the manager holds.
				if (!SessionManager.SessionExists(newSession))
				{
					ftpDialog.InitTextFields(newSession);
					if (ftpDialog.ShowDialog() != DialogResult.OK)
					{
						return;
					}
					else
					{
						// Only the password is taken from the credentials dialog. The other fields
						// come from the device dialog.
						newSession.Password = ftpDialog.GetUserSession().Password;
						SessionManager.AddUserSession(newSession);
					}
				}
                // The stored session is used, so a session known from earlier brings its saved
                // password.
                this.currentUserSession = SessionManager.GetUserSession(newSession);

                Boolean connectionStatus = ftpDialog.ValidateFTPConnection(this.currentUserSession, "", Resource1.IDS_MSG_CANT_CONNECT_TO_DEVICE);
                if (!connectionStatus)
                {
                    // The failed session is removed so credentials are asked again next time.
                    // Resetting to default also disables the connect items on the next idle.
                    SessionManager.RemoveUserSession(this.currentUserSession);
                    this.currentUserSession = default(UserSession);
                    return;
                }
                dialog.ChoosenDeviceName();
                FTPFileDialog fileDialog = new FTPFileDialog(this.currentUserSession);
                if (fileDialog.ShowDialog() != DialogResult.OK)
                    return;
				String tmpFilePath = fileDialog.GetLoadingLoggerFilePath();
                // The file dialog reports no usable file through its InvalidFilePath value.
                if (tmpFilePath == fileDialog.InvalidFilePath)
                    return;

                OpenFileHandle(tmpFilePath);
            }
        }

        /// <summary>
        /// The extension checks are case-sensitive, so ".CSV" matches neither branch. The title is
        /// set for any extension, even one that opens nothing.
        /// </summary>
        private void OpenFileHandle(string LoggerFilePath)
        {
            string fileExtension = Path.GetExtension(LoggerFilePath);
            if (fileExtension.Equals(".csv") || fileExtension.Equals(".lbi"))
            {   
                // Save the file
                this.lastOpenFile = LoggerFilePath;
                // lastOpenFile is set before the import, so it names the file even when ShowTrend
                // reports an error.
                ShowTrend(lastOpenFile);                
                // Export                 
                RennedorLanguage.TranslateAndExportFile(lastOpenFile);
            }
            if (fileExtension.Equals(".txt"))
            {
                // Text files leave lastOpenFile unchanged, so the status bar keeps the last trend
                // file.
                ShowText(LoggerFilePath);
            }

            // The title shows only the file name, while the status bar shows the full path.
            SetWindowTitle(Path.GetFileName(LoggerFilePath));
        }

        /// <summary>
        /// For example, Title "Trend" and newTitle "a.csv" give "Trend - a.csv". Before Title is
        /// set, the text starts from an empty string.
        /// </summary>
        private void SetWindowTitle(string newTitle)
        {
            this.Text = Title ?? "";
            if (!newTitle.Equals(string.Empty))
            {
                this.Text += " - " + newTitle;
            }           
        }

        private void ShowText(string FilePath)
        {
            if (Path.GetExtension(FilePath).Equals(".txt"))
            {
                // The whole file is read at once. A read exception is not caught here.
                string fileContent = File.ReadAllText(FilePath);
                RennedorTextDialog textWindow = new RennedorTextDialog { Text = FilePath };
                textWindow.SetRichBoxText(fileContent);
                // Shown non-modally, so several text windows can be open at once.
                textWindow.Show();
            }
            else
            {
                MessageBox.Show("\"" + FilePath + "\" does not contain a valid .txt File", "Incorrent Path");
            }
        }
        /// <summary>
        /// Imports a .csv or .lbi file into the trend and marks whether it came from the device
        /// folder.
        /// </summary>
        private void ShowTrend(string FilePath)
        {
            // Function that displays a trend
            if (Path.GetExtension(FilePath).Equals(".csv") || Path.GetExtension(FilePath).Equals(".lbi"))
            {

                // The wait cursor covers the native import and is not restored if the import
                // throws.
                Cursor.Current = Cursors.WaitCursor;
                int errFlag = tMemory.fnSimTrendImport(FilePath);
                Cursor.Current = Cursors.Default;
                // On error the tools and ShowDevice are left as they were.
                if (0 != errFlag)
                {
                    HandleFileException(errFlag);
                }
                else
                {
                    // A path containing LocalDevicePath counts as coming from the device. With no
                    // device chosen, LocalDevicePath is null and no path does.
                    if (currentUserSession.LocalDevicePath == null || !FilePath.Contains(currentUserSession.LocalDevicePath))
                    {
                        currentUserSession.ShowDevice = false;
                    }
                    else
                    {
                        currentUserSession.ShowDevice = true;
                    }

                    // Enables the tools at once instead of waiting for the next idle.
                    EnableTrendTools(true);
                    // Settings are read back only after a successful import.
                    tMemory.GetSettings();
                }
            }
            else
            {
                MessageBox.Show("\"" + FilePath + "\" does not contain a valid .csv File", "Incorrent Path");
            }
        }

        /// <summary>
        /// Connects with the current session without asking again. It is wired to both the Device
        /// menu's connect item and the bin import button, which are enabled only while a session
        /// exists.
        /// </summary>
        private void ConnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // On failure the session is dropped as in the device flow.
            FTPConnectionDialog ftpDialog = new FTPConnectionDialog();
            Boolean connectionStatus = ftpDialog.ValidateFTPConnection(this.currentUserSession, "", Resource1.IDS_MSG_CANT_CONNECT_TO_DEVICE);
            if (!connectionStatus)
            {
                SessionManager.RemoveUserSession(this.currentUserSession);
                this.currentUserSession = default(UserSession);
                return;
            }
			FTPFileDialog fileDialog = new FTPFileDialog(this.currentUserSession);
			
			// The result is kept so the second connection check below runs whether the dialog
			// ended with OK or not.
			DialogResult rtnValue = fileDialog.ShowDialog();

			// It is necessery so the newly downloaded log files are not disposed
            ftpDialog.ValidateFTPConnection(this.currentUserSession, "", Resource1.IDS_MSG_CANT_CONNECT_TO_DEVICE);

			// Anything but OK ends here, after the second check.
			if (rtnValue != DialogResult.OK)
                return;
			// An InvalidFilePath result opens nothing.
			String tmpFilePath = fileDialog.GetLoadingLoggerFilePath();
            if (tmpFilePath == fileDialog.InvalidFilePath)
                return;

            // The downloaded file is opened like a local one, by extension.
            OpenFileHandle(tmpFilePath);
        }

        //end of the class
    }
}
