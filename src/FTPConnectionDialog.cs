/*
 * Runs a modal FTP login form. It reads the device address, username and password, checks that the
 * address is IPv4 or localhost, then probes the server twice: first its root, then the /Logger
 * directory. Each failed probe shows its own message, and the form sets DialogResult.OK only when
 * both probes succeed. Callers can prefill and lock the address and username with InitTextFields
 * before showing the form, and read the entered values afterwards with GetUserSession.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using ClassLib.Utils;
using System.IO;
using System.Threading;

namespace ClassLib
{
    public partial class FTPConnectionDialog : Form
    {
        private ClassLib.Utils.UserSession userSession;

        /// <summary>
        /// Initializes the class.
        /// </summary>
        public FTPConnectionDialog()
        {
            // Must run before TranslateGUIElements, which writes into the controls this creates.
            InitializeComponent();
            userSession = new ClassLib.Utils.UserSession();
            TranslateGUIElements();
        }

        /// <summary>
        /// Translates the GUI elements based on the system language.
        /// </summary>
        private void TranslateGUIElements()
        {
            this.FTPConnectionDialogLabelIPAddress.Text = Resource1.IDS_TEXT_LABEL_DEVICE_ADDRESS;
            this.FTPConnectionDialogLabelUsername.Text = Resource1.IDS_TEXT_LABEL_USERNAME;
            this.FTPConnectionDialogLabelPassword.Text = Resource1.IDS_TEXT_LABEL_PASSWORD;
            this.FTPConnectionDialogButtonConnect.Text = Resource1.IDS_TEXT_BUTTON_CONNECT;
            this.FTPConnectionDialogButtonCancel.Text = Resource1.IDS_TEXT_BUTTON_CANCEL;
            this.Text = Resource1.IDS_TEXT_TITEL_CONNECTION_DIALOG;
        }

        /// <summary>
        /// Validates the entered address, tests the FTP connection and the logger directory and closes the dialog on success.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FTPConnectionDialogButtonConnect_Click(object sender, EventArgs e)
        {
            
            // The address goes into the session first because the validators take it by ref and
            // can rewrite it in place.
            userSession.DeviceAddress = FTPConnectionDialogTextFieldIPAddress.Text;

            if (!(Validation.IsIPv4Address(ref userSession.DeviceAddress) || Validation.IsLocalhostAddress(ref userSession.DeviceAddress)))
            {
                MessageBox.Show(Resource1.IDS_MSG_INVALID_ADDRESS, Resource1.IDS_MSG_INFORMATION);
                return;
            }                

            userSession.Username = FTPConnectionDialogTextFieldUsername.Text;
            userSession.Password = FTPConnectionDialogTextFieldPassword.Text;
            Cursor.Current = Cursors.WaitCursor;

            // An empty test directory probes the server root, so bad credentials or an unreachable
            // host stop here before the Logger check.
            if (!ValidateFTPConnection(userSession, "", Resource1.IDS_MSG_CANT_CONNECT_TO_DEVICE))
            {
                Cursor.Current = Cursors.Default;
                return;
            }

            bool ValidDirectory = ValidateFTPConnection(userSession, "/Logger", Resource1.IDS_MSG_CANT_FIND_LOGGER_DIR);
            // Blocks the UI thread for one second whatever the outcome.
            Thread.Sleep(1000);
            // Setting DialogResult closes the modal form. On failure the form stays open for
            // another try.
            if (ValidDirectory)
                DialogResult = DialogResult.OK;

            Cursor.Current = Cursors.Default;
        }

        public bool ValidateFTPConnection(UserSession userSession, string testDirectory, string errMsgHandle)
        {
            try
            {
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create("ftp://" + userSession.DeviceAddress + testDirectory);
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                request.Credentials = new NetworkCredential(userSession.Username, userSession.Password);
                // Timeout is in milliseconds, and KeepAlive false drops the control connection
                // after this single probe.
                request.Timeout = 1000;
                request.KeepAlive = false;

                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    response.Close();
                }
            }
            catch (System.Exception)
            {
                MessageBox.Show(errMsgHandle, Resource1.IDS_MSG_INFORMATION);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FTPConnectionDialogButtonCancel_Click(object sender, EventArgs e)
        {
            // The designer gives this button DialogResult.Cancel, so the caller sees Cancel.
            this.Close();
        }


        /// <summary>
        /// Initialize the Device Address and Username TextFields with a valid user session object and makes the TextFields read-only
        /// </summary>
        /// <param name="userSession"></param>
        internal void InitTextFields(ClassLib.Utils.UserSession userSession)
        {
            // The password field is left editable and empty. The session field is filled only when
            // Connect is clicked.
            FTPConnectionDialogTextFieldIPAddress.Text = userSession.DeviceAddress;
            FTPConnectionDialogTextFieldUsername.Text = userSession.Username;
            FTPConnectionDialogTextFieldIPAddress.ReadOnly = true;
            FTPConnectionDialogTextFieldUsername.ReadOnly = true;
        }

        /// <summary>
        /// returns the user session from the current login
        /// </summary>
        /// <returns></returns>
        internal ClassLib.Utils.UserSession GetUserSession()
        {
            // Holds the typed values, password included, only after a Connect click has run.
            return userSession;
        }




        private void FTPConnectionDialogTextFieldPassword_KeyUp(object sender, KeyEventArgs e)
        {
            // Return in the password field, which has tab index 0, acts like clicking Connect.
            if (e.KeyCode == Keys.Return)
            {
                this.FTPConnectionDialogButtonConnect_Click(sender, e);
            }
        }
    }
}
