using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ClassLib;
using System.IO;

namespace ClassLib
{
    public partial class FTPDeviceDialog : Form
    {

        private const int FirstItemIndex = 0;
        private const int DevicenameIndex = 0;
        private const int AddressIndex = 1;
        private const int UsernameIndex = 2;

        private string DevicesRootDir;
        public ClassLib.Utils.UserSession TransferUserSession;

        /// <summary>
        /// Initializes the class, columns are added to the list view and the device dialog is refreshed.
        /// </summary>
        public FTPDeviceDialog()
        {
            InitializeComponent();
            
            // The -2 widths are replaced in RefreshDeviceDialog, which splits the list width
            // evenly.
            FTPDeviceDialogListViewDevices.Columns.Add(Resource1.IDS_INI_ENTRY_NAME, -2, HorizontalAlignment.Left);
            FTPDeviceDialogListViewDevices.Columns.Add(Resource1.IDS_INI_ENTRY_ADDRESS, -2, HorizontalAlignment.Left);
            FTPDeviceDialogListViewDevices.Columns.Add(Resource1.IDS_INI_ENTRY_USERNAME, -2, HorizontalAlignment.Left);
            // Items still carry the username as a subitem at UsernameIndex regardless of the
            // column list, and Edit, Info and Connect read it from there.
            FTPDeviceDialogListViewDevices.Columns[UsernameIndex].Dispose();
            DevicesRootDir = Environment.ExpandEnvironmentVariables(Resource1.DeviceDirPath);

            RefreshDeviceDialog();
            // Button state is re-evaluated on every idle pass rather than on selection events.
            Application.Idle += hasSelectedItems;
            TranslateGUIElements();
        }

        /// <summary>
        /// Translates the GUI elements based on the system language.
        /// </summary>
        private void TranslateGUIElements()
        {
            this.FTPDeviceDialogButtonAdd.Text = Resource1.IDS_TEXT_BUTTON_ADD;
            this.FTPDeviceDialogButtonEdit.Text = Resource1.IDS_TEXT_BUTTON_EDIT;
            this.FTPDeviceDialogButtonDelete.Text = Resource1.IDS_TEXT_BUTTON_DELETE;
            this.FTPDeviceDialogButtonInfo.Text = Resource1.IDS_TEXT_BUTTON_INFO;
            this.FTPDeviceDialogButtonConnect.Text = Resource1.IDS_TEXT_BUTTON_CONNECT;
            this.FTPDeviceDialogButtonClose.Text = Resource1.IDS_TEXT_BUTTON_EXIT;
            this.Text = Resource1.IDS_TEXT_TITEL_DEVICE_DIALOG;
        }

        /// <summary>
        /// Checks when selecting elements from the listview whether buttons have to be enabled.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hasSelectedItems(object sender, EventArgs e)
        {
            bool enableButtons = false;
            // Only exactly one selection enables the buttons, so the click handlers can read
            // SelectedItems[0] without a count check.
            if (FTPDeviceDialogListViewDevices.SelectedItems.Count == 1)
            {
                enableButtons = true;
            }
            FTPDeviceDialogButtonDelete.Enabled = enableButtons;
            FTPDeviceDialogButtonInfo.Enabled = enableButtons;
            FTPDeviceDialogButtonEdit.Enabled = enableButtons;
            FTPDeviceDialogButtonConnect.Enabled = enableButtons;
        }

        /// <summary>
        /// Clear the displayed data and re-read it from the .ini files.
        /// </summary>
        private void RefreshDeviceDialog()
        {
            FTPDeviceDialogListViewDevices.Items.Clear();

            FTPDeviceDialogListViewDevices.View = View.Details;
            List<ListViewItem> items = getDeviceListViewItems();
            FTPDeviceDialogListViewDevices.Items.AddRange(items.ToArray());

            int width = FTPDeviceDialogListViewDevices.Width;
            int columnCount = FTPDeviceDialogListViewDevices.Columns.Count;
            for (int i = 0; i < columnCount; i++)
            {
                // Integer division: a width of 406 over 3 columns gives 135 each, with the
                // remaining pixel unused.
                FTPDeviceDialogListViewDevices.Columns[i].Width = width / columnCount;
            }
        }

        /// <summary>
        /// Gets the device directories, reads the .ini files and create the ListViewItem List.
        /// </summary>
        /// <returns></returns>
        private List<ListViewItem> getDeviceListViewItems()
        {
            List<ListViewItem> ItemList = new List<ListViewItem>();
            createRootDirIfNotExist(DevicesRootDir);
            // The root is only created when missing; an existing root is assumed to already
            // contain a data folder.
            string[] Directories = Directory.GetDirectories(DevicesRootDir + "\\data");

            // One Profile is reused for every device by switching its filename.
            Profile profile = new Profile();
            foreach (string dir in Directories)
            {
                // Folders without this .ini file are not listed.
                string filepath = dir + "\\" + Resource1.IDS_INI_FILE_LOGTOOL;
                if (File.Exists(filepath))
                {
                    profile.filename = filepath;
                    string name = profile.ReadValue(Resource1.IDS_INI_SECTION_DEVICE, Resource1.IDS_INI_ENTRY_NAME, Resource1.IDS_INI_ENTRY_DEFAULT_VALUE);
                    string address = profile.ReadValue(Resource1.IDS_INI_SECTION_DEVICE, Resource1.IDS_INI_ENTRY_ADDRESS, Resource1.IDS_INI_ENTRY_DEFAULT_VALUE);
                    string username = profile.ReadValue(Resource1.IDS_INI_SECTION_DEVICE, Resource1.IDS_INI_ENTRY_USERNAME, Resource1.IDS_INI_ENTRY_DEFAULT_VALUE);
                    // A device appears only when name, address and username are all present; a
                    // missing entry reads back as the default value and hides the device.
                    if (name != Resource1.IDS_INI_ENTRY_DEFAULT_VALUE && address != Resource1.IDS_INI_ENTRY_DEFAULT_VALUE && username != Resource1.IDS_INI_ENTRY_DEFAULT_VALUE)
                    {
                        ListViewItem item = new ListViewItem(name);
                        item.SubItems.Add(address);
                        item.SubItems.Add(username);
                        ItemList.Add(item);
                    }
                }
            }
            return ItemList;
        }

        /// <summary>
        /// Checks wether the root directory exists or not. If the directory doesnt exist, it is created together with its data directory and data .ini file.
        /// </summary>
        private void createRootDirIfNotExist(string deviceDirectory)
        {
            if (!Directory.Exists(deviceDirectory))
            {
                // new root DataDirectory
                Directory.CreateDirectory(deviceDirectory + "\\data");

                // new Data.ini
                string filepath = deviceDirectory + "\\" + Resource1.IDS_INI_FILE_DATA;
                // The using block closes the new file's handle before the Profile writes to it.
                using (File.Create(filepath)) 
                {
                    if (!File.Exists(filepath))  
                        return;
                }
                Profile profile = new Profile();
                profile.filename = deviceDirectory + "\\" + Resource1.IDS_INI_FILE_DATA;
                // The data folder's full path is stored in the general section of the data .ini
                // file.
                profile.WriteValue(Resource1.IDS_INI_SECTION_GENERAL, Resource1.IDS_INI_ENTRY_DATAPATH, deviceDirectory + "\\data");
            }
            return;
        }

        /// <summary>
        /// Create a new device folder and ini file. After that refresh the device list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FTPDeviceDialogButtonAdd_Click(object sender, EventArgs e)
        {
            FTPEditDeviceDialog frmEditDialog = new FTPEditDeviceDialog();
            frmEditDialog.BuildAddDialog();
            // The list is only refreshed when the add dialog returns OK.
            if (frmEditDialog.ShowDialog() == DialogResult.OK)
                RefreshDeviceDialog(); // no need for refresh if the user exist the dialog with the exits button 
            frmEditDialog.Dispose();
        }

        /// <summary>
        /// Loads the selected subitems and builds the FTPEditDeviceDialog. After the user edits a device refresh the device list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FTPDeviceDialogButtonEdit_Click(object sender, EventArgs e)
        {
            String name = FTPDeviceDialogListViewDevices.SelectedItems[FirstItemIndex].SubItems[DevicenameIndex].Text;
            String address = FTPDeviceDialogListViewDevices.SelectedItems[FirstItemIndex].SubItems[AddressIndex].Text;
            String username = FTPDeviceDialogListViewDevices.SelectedItems[FirstItemIndex].SubItems[UsernameIndex].Text;
            // The password is left empty; the session carries only address, username and device
            // name.
            TransferUserSession = new ClassLib.Utils.UserSession(address, username, String.Empty, name);

            FTPEditDeviceDialog frmEditDialog = new FTPEditDeviceDialog(TransferUserSession);
            frmEditDialog.BuildEditDialog();
            // Refreshes whatever the dialog result, since the device may have been changed.
            frmEditDialog.ShowDialog();
            frmEditDialog.Dispose();
            RefreshDeviceDialog();
        }

        /// <summary>
        /// Delete the device from the HDD and refresh the device list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FTPDeviceDialogButtonDelete_Click(object sender, EventArgs e)
        {
            DialogResult dr = MessageBox.Show(Resource1.IDS_MSG_DELETE_DEVICE_WITH_FILES,
                Resource1.IDS_MSG_DELETE_DEVICE, MessageBoxButtons.YesNo);
            if (dr == DialogResult.Yes)
            {
                // delete directory
                ListViewItem item = FTPDeviceDialogListViewDevices.SelectedItems[FirstItemIndex];
                // Assumes the device folder is named exactly like the name in the first column;
                // otherwise nothing is deleted and the message below is shown.
                string directory = DevicesRootDir + "\\data\\" + item.Text;
                if (Directory.Exists(directory))
                {
                    // Recursive delete removes the device folder and every file in it.
                    Directory.Delete(directory, true);
                    RefreshDeviceDialog();
                }
                else
                    MessageBox.Show(String.Format(Resource1.IDS_MSG_DIRECTORY_NOT_EXIST, directory), Resource1.IDS_MSG_INFORMATION);
            }
        }

        /// <summary>
        /// Connect to the device and save the user session information. 
        /// After the users connects close the device dialog 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FTPDeviceDialogButtonConnect_Click(object sender, EventArgs e)
        {
            String name = FTPDeviceDialogListViewDevices.SelectedItems[FirstItemIndex].SubItems[DevicenameIndex].Text;
            String address = FTPDeviceDialogListViewDevices.SelectedItems[FirstItemIndex].SubItems[AddressIndex].Text;
            String username = FTPDeviceDialogListViewDevices.SelectedItems[FirstItemIndex].SubItems[UsernameIndex].Text;
            TransferUserSession = new ClassLib.Utils.UserSession(address, username, string.Empty, name);

            // Setting DialogResult closes the dialog; the caller reads TransferUserSession
            // afterwards.
            DialogResult = DialogResult.OK;
        }

        private void FTPDeviceDialogButtonInfo_Click(object sender, EventArgs e)
        {
            String name = FTPDeviceDialogListViewDevices.SelectedItems[FirstItemIndex].SubItems[DevicenameIndex].Text;
            String address = FTPDeviceDialogListViewDevices.SelectedItems[FirstItemIndex].SubItems[AddressIndex].Text;
            String username = FTPDeviceDialogListViewDevices.SelectedItems[FirstItemIndex].SubItems[UsernameIndex].Text;
            TransferUserSession = new ClassLib.Utils.UserSession(address, username, string.Empty, name);

            FTPEditDeviceDialog frmEditDevice = new FTPEditDeviceDialog(TransferUserSession);
            frmEditDevice.BuildInformationDialog();
            frmEditDevice.ShowDialog();
            frmEditDevice.Dispose();
            RefreshDeviceDialog();
        }

        /// <summary>
        /// return the name of the user selected device.
        /// </summary>
        /// <returns></returns>
        internal string ChoosenDeviceName()
        {
            // TransferUserSession is null until Edit, Info or Connect has run, so calling this
            // earlier throws NullReferenceException.
            return TransferUserSession.LocalDeviceName;
        }
    }
}
