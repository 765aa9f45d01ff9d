using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using ClassLib.Utils;

namespace ClassLib
{
    public partial class FTPEditDeviceDialog : Form
    {
        String InitialTextFieldDeviceName = String.Empty;
        String InitialTextFieldIPAddress = string.Empty;
        String InitialTextFieldUsername = string.Empty;
        String InitialTextFieldDescription = string.Empty;

        private enum DialogType { add, edit, info };
        private DialogType dialogType;

        public FTPEditDeviceDialog()
        {
            InitializeComponent();
            // In this constructor all initial values are empty, so the add-mode check below
            // compares against empty fields.
            this.FTPEditDeviceDialogTextFieldDeviceName.Text = InitialTextFieldDeviceName;
            this.FTPEditDeviceDialogTextFieldIPAddress.Text = InitialTextFieldIPAddress;
            this.FTPEditDeviceDialogTextFieldUsername.Text = InitialTextFieldUsername;
            this.FTPEditDeviceDialogTextFieldDescription.Text = InitialTextFieldDescription;

            // The OK button state is recomputed on every idle pass instead of on each text change,
            // until the dialog is disposed.
            Application.Idle += new EventHandler(EnableButtonAtTextFieldEntrieChanged);
            TranslateGUIElements();
        }

        public FTPEditDeviceDialog(UserSession userSession)
        {
            // This is set before InitializeComponent. The parameterless constructor never assigns
            // dialogType, so it stays at add, the enum's first member.
            this.dialogType = DialogType.edit;
            InitializeComponent();

            // INI-Datei Pfad
            String iniPath = userSession.LocalDevicePath + Resource1.IDS_INI_FILE_LOGTOOL;
            Profile iniProfile = new Profile();
            iniProfile.filename = iniPath;

            this.FTPEditDeviceDialogTextFieldDeviceName.Text = userSession.LocalDeviceName;
            this.InitialTextFieldDeviceName = userSession.LocalDeviceName;

            this.FTPEditDeviceDialogTextFieldIPAddress.Text = userSession.DeviceAddress;
            this.InitialTextFieldIPAddress = userSession.DeviceAddress;

            this.FTPEditDeviceDialogTextFieldUsername.Text = userSession.Username;
            this.InitialTextFieldUsername = userSession.Username;

            this.FTPEditDeviceDialogTextFieldDescription.Text = iniProfile.ReadValue(Resource1.IDS_INI_SECTION_DEVICE, Resource1.IDS_INI_ENTRY_DESCRIPTION, "");
            // This undoes the encoding in CreateLogToolINI, which stores line breaks as " \n "
            // (space, backslash, n, space). The two replacements must stay in step. Any
            // description that already contains that literal sequence comes back as a line break.
            this.FTPEditDeviceDialogTextFieldDescription.Text = this.FTPEditDeviceDialogTextFieldDescription.Text.Replace(" \\n ", Environment.NewLine);
            // This is read after the decoding above, so an unedited description compares equal in
            // the Idle check and does not enable OK.
            this.InitialTextFieldDescription = this.FTPEditDeviceDialogTextFieldDescription.Text;

            Application.Idle += new EventHandler(EnableButtonAtTextFieldEntrieChanged);
            TranslateGUIElements();
        }

        /// <summary>
        /// Lokalisierung der grafischen Elemente
        /// </summary>
        private void TranslateGUIElements()
        {
            this.FTPEditDeviceDialogLabelDeviceName.Text = Resource1.IDS_TEXT_LABEL_DEVICE_NAME;
            this.FTPEditDeviceDialogLabelDeviceAddress.Text = Resource1.IDS_TEXT_LABEL_DEVICE_ADDRESS;
            this.FTPEditDeviceDialogLabelUsername.Text = Resource1.IDS_TEXT_LABEL_USERNAME;
            this.FTPEditDeviceDialogLabelDescription.Text = Resource1.IDS_TEXT_LABEL_DESCRIPTION;
            this.FTPEditDeviceDialogButtonOK.Text = Resource1.IDS_TEXT_BUTTON_OK;
            this.FTPEditDeviceDialogButtonCancel.Text = Resource1.IDS_TEXT_BUTTON_CANCEL;
            this.Text = Resource1.IDS_TEXT_TITEL_DEVICE_SETTINGS;
        }

        /// <summary>
        /// Aktivieren des OK-Button bei ungleichen Eingaben
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EnableButtonAtTextFieldEntrieChanged(object sender, EventArgs e)
        {
            // In info mode neither branch matches, so OK stays disabled.
            bool enableOKButton = false;
            if (dialogType.Equals(DialogType.add))
            {
                // In add mode OK is enabled only when none of name, address and username still
                // equals its initial value, so all three must be filled in. The description does
                // not count.
                if (!(FTPEditDeviceDialogTextFieldDeviceName.Text == InitialTextFieldDeviceName
                        || FTPEditDeviceDialogTextFieldIPAddress.Text == InitialTextFieldIPAddress
                        || FTPEditDeviceDialogTextFieldUsername.Text == InitialTextFieldUsername))
                {
                    enableOKButton = true;
                }
            }
            else if (dialogType.Equals(DialogType.edit))
            {
                // In edit mode a change to any one of the four fields, the description included,
                // enables OK.
                if (!(FTPEditDeviceDialogTextFieldDeviceName.Text == InitialTextFieldDeviceName
                        && FTPEditDeviceDialogTextFieldIPAddress.Text == InitialTextFieldIPAddress
                        && FTPEditDeviceDialogTextFieldUsername.Text == InitialTextFieldUsername
                        && FTPEditDeviceDialogTextFieldDescription.Text == InitialTextFieldDescription))
                {
                    enableOKButton = true;
                }
            }

            FTPEditDeviceDialogButtonOK.Enabled = enableOKButton;
        }


        /// <summary>
        /// Legt das Geräteverzeichnis und die INI-Datei an, wenn alle Eingaben in Ordnung sind
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FTPEditDeviceDialogButtonOK_Click(object sender, EventArgs e)
        {
            // Check parameter
            String deviceName = FTPEditDeviceDialogTextFieldDeviceName.Text;
            String ipAddress = FTPEditDeviceDialogTextFieldIPAddress.Text;
            String username = FTPEditDeviceDialogTextFieldUsername.Text;

            String errorMessages = String.Empty;

            // Geräteverzeichnis
            String personalDirPath = Environment.ExpandEnvironmentVariables(Resource1.DeviceDirPath);
            String newDeviceDir = personalDirPath + "\\data\\" + deviceName;

            // IP-Adresse prüfen
            if (!String.IsNullOrEmpty(ipAddress))
            {
                // Both checks take the address by ref. Whatever they leave in ipAddress is written
                // back to the text box, and CreateLogToolINI saves that text box, not the typed
                // input.
                if (!(Validation.IsIPv4Address(ref ipAddress) || Validation.IsLocalhostAddress(ref ipAddress)))
                {
                    errorMessages += "\n- " + Resource1.IDS_MSG_INVALID_ADDRESS;
                }
            }
            else
            {
                errorMessages += "\n- " + Resource1.IDS_MSG_INVALID_ADDRESS;
            }
            // Aktuelle Adresse im Control speichern
            this.FTPEditDeviceDialogTextFieldIPAddress.Text = ipAddress;

            // Username prüfen
            if (String.IsNullOrEmpty(username))
            {
                errorMessages += "\n- " + Resource1.IDS_MSG_USERNAME_NOT_EMPTY;
            }

            // falsche Werte melden
            if (!errorMessages.Equals(String.Empty))
            {
                // Address and username errors return here, before any folder is created or moved.
                MessageBox.Show(errorMessages, Resource1.IDS_MSG_INFORMATION);
                return;
            }
            // device name prüfen
            if (!String.IsNullOrEmpty(deviceName))
            {

                // This checks the folder for the new name. In edit mode with an unchanged name it
                // is the current folder, and that result is not used.
                Boolean deviceDirExists = this.DeviceDirectoryExists(newDeviceDir);
                // Device name bearbeiten
                if (dialogType.Equals(DialogType.edit))
                {
                    // wenn ein neuer Geräte Name gewählt wurde --> verzeichnis umbennenen
                    if (!deviceName.Equals(this.InitialTextFieldDeviceName))
                    {
                        // A rename is refused when a folder with the new name already exists, so
                        // another device's folder is never overwritten.
                        if (deviceDirExists)
                        {
                            errorMessages += "\n- " + String.Format(Resource1.IDS_MSG_DEVICENAME_ALREADY_IN_USE, deviceName);
                        }
                        else
                        {
                            // The folder moves before the INI is rewritten. The INI is then
                            // created at the new path.
                            System.IO.Directory.Move(personalDirPath + "\\data\\" + this.InitialTextFieldDeviceName, newDeviceDir);
                        }
                    }
                }
                else
                {
                    // In add mode an existing folder is reported at once. The name-empty branch
                    // below is only reached when the name is empty.
                    if (deviceDirExists)
                    {
                        errorMessages += "\n- " + String.Format(Resource1.IDS_MSG_DEVICENAME_ALREADY_IN_USE, deviceName);
                        MessageBox.Show(errorMessages, Resource1.IDS_MSG_INFORMATION);
                        return;
                    }
                    else
                    {
                        if (!(this.CreateDeviceDirectory(newDeviceDir)))
                        {
                            // This message replaces any earlier messages rather than appending to
                            // them.
                            errorMessages = Resource1.IDS_MSG_CANT_CREATE_DEVICE_DIR;
                            MessageBox.Show(errorMessages, Resource1.IDS_MSG_INFORMATION);
                            return;
                        }
                    }
                }
            }
            else
            {
                errorMessages += "\n- " + Resource1.IDS_MSG_DEVICENAME_NOT_EMPTY;
            }

            // Fehler beim Gerätenamen melden
            if (!errorMessages.Equals(String.Empty))
            {
                MessageBox.Show(errorMessages, Resource1.IDS_MSG_INFORMATION);
                return;
            }

            // create log-tool ini
            if (!this.CreateLogToolINI(newDeviceDir))
            {
                errorMessages = String.Format(Resource1.IDS_MSG_CANT_CREATE_INI_LOGTOOL, deviceName);
                MessageBox.Show(errorMessages, Resource1.IDS_MSG_INFORMATION);
                return;
            }
            // OK is only set after the INI was written. Every failure path returns with the dialog
            // still open.
            this.DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Erstellt eine INI-Datei für einen Device und speichert die nötigen Informationen ab
        /// </summary>
        /// <param name="newDeviceDir">Pfad zum für das Speichern der Datei wo diese gespeichert werden soll</param>
        /// <returns>true/false wenn die Datei erfolgreich erstellt werden konnte</returns>
        private Boolean CreateLogToolINI(String newDeviceDir)
        {
            // File.Create truncates an existing file, so in edit mode the INI is rebuilt from
            // scratch. The using block releases the handle before Profile writes to the file.
            String iniPath = newDeviceDir + "\\" + Resource1.IDS_INI_FILE_LOGTOOL;
            // INI-Datei anlegen
            using (File.Create(iniPath))
            {
                if (!File.Exists(iniPath))
                {
                    return false;
                }
            }
            Profile iniProfile = new Profile();
            iniProfile.filename = iniPath;
            // Gerätename speichern
            iniProfile.WriteValue(Resource1.IDS_INI_SECTION_DEVICE, Resource1.IDS_INI_ENTRY_NAME, FTPEditDeviceDialogTextFieldDeviceName.Text);
            // IP adresse speichern
            iniProfile.WriteValue(Resource1.IDS_INI_SECTION_DEVICE, Resource1.IDS_INI_ENTRY_ADDRESS, FTPEditDeviceDialogTextFieldIPAddress.Text);
            // Username speichern
            iniProfile.WriteValue(Resource1.IDS_INI_SECTION_DEVICE, Resource1.IDS_INI_ENTRY_USERNAME, FTPEditDeviceDialogTextFieldUsername.Text);
            // Description speichern, Zeilenumbrüche werden durch ein " \n " ersetzt
            String description = FTPEditDeviceDialogTextFieldDescription.Text.Replace(System.Environment.NewLine, " \\n ");
            // For example, "line1\r\nline2" is stored as "line1 \n line2". The constructor taking
            // a UserSession reverses this.
            iniProfile.WriteValue(Resource1.IDS_INI_SECTION_DEVICE, Resource1.IDS_INI_ENTRY_DESCRIPTION, description);
            return true;
        }


        /// <summary>
        /// Erstellt das Geräteverzeichnis für das zu erstellende Gerät
        /// </summary>
        /// <param name="newDeviceDir">Pfad zum zu speichernden Devicenamen</param>
        /// <returns>true/false wenn das erstellen erfolgreich war</returns>
        private Boolean CreateDeviceDirectory(String newDeviceDir)
        {
            if (!DeviceDirectoryExists(newDeviceDir))
            {
                Directory.CreateDirectory(newDeviceDir);
                return true;
            }
            // This returns false if the folder already exists, even though nothing failed.
            return false;
        }

        /// <summary>
        /// Prüft ob das Device-verzeichnis bereits exisitiert
        /// </summary>
        /// <param name="newDeviceDir">Device verzeichnis das geprüft werden soll</param>
        /// <returns>true/false ob das Verzeichnis gefunden wurde</returns>
        private Boolean DeviceDirectoryExists(String newDeviceDir)
        {
            return System.IO.Directory.Exists(newDeviceDir);
        }


        /// <summary>
        /// Öffnet FTPEditDeviceDialog im Information-Modus (keine Daten können verändert werden)
        /// </summary>
        internal void BuildInformationDialog()
        {
            // Call this after construction. It overrides the mode set by the constructor, and the
            // Idle check then keeps OK disabled.
            this.dialogType = DialogType.info;
            this.FTPEditDeviceDialogButtonOK.Hide();
            this.FTPEditDeviceDialogButtonCancel.Text = Resource1.IDS_MSG_BUTTON_LABEL_CLOSE;
            this.FTPEditDeviceDialogTextFieldDeviceName.ReadOnly = true;
            this.FTPEditDeviceDialogTextFieldIPAddress.ReadOnly = true;
            this.FTPEditDeviceDialogTextFieldUsername.ReadOnly = true;
            this.FTPEditDeviceDialogTextFieldDescription.ReadOnly = true;
        }

        /// <summary>
        /// Öffnet FTPEditDeviceDialog im Bearbeiten-Modus (Daten können geändert werden)
        /// </summary>
        internal void BuildEditDialog()
        {
            // The constructor taking a UserSession already sets edit mode. This call also relabels
            // the OK button.
            this.dialogType = DialogType.edit;
            this.FTPEditDeviceDialogButtonOK.Text = Resource1.IDS_MSG_BUTTON_LABEL_EDIT;
        }

        /// <summary>
        /// Öffnet FTPEditDeviceDialog im Hinzufügen-Modus (neues Geräte kann angelegt werden)
        /// </summary>
        internal void BuildAddDialog()
        {
            this.dialogType = DialogType.add;
            this.FTPEditDeviceDialogButtonOK.Text = Resource1.IDS_MSG_BUTTON_LABEL_ADD;
        }

        private void FTPEditDeviceDialogTextFieldUsername_KeyUp(object sender, KeyEventArgs e)
        {
            // The information dialog has no OK, so Enter saves nothing there.
            if (e.KeyCode == Keys.Return && !dialogType.Equals(DialogType.info))
            {
                // This calls the click handler directly, so pressing Enter runs the whole
                // validation whether or not the OK button is enabled.
                this.FTPEditDeviceDialogButtonOK_Click(sender, e);
            }
        }
    }
}
