using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using ClassLib.Utils;

namespace ClassLib
{
    /// <summary>
    /// Lists the logger files of the device and downloads the chosen one into the device folder.
    /// </summary>
    public partial class FTPFileDialog : Form
    {
        /// <summary>
        /// What GetLoadingLoggerFilePath returns when no file was fetched.
        /// </summary>
        public readonly string InvalidFilePath = string.Empty;

        private UserSession userSession;
        private string loadingLoggerFilePath;

        public FTPFileDialog(UserSession userSession)
        {
            InitializeComponent();
            this.userSession = userSession;
            loadingLoggerFilePath = InvalidFilePath;
            TranslateGUIElements();
        }

        /// <summary>
        /// Translates the GUI elements based on the system language.
        /// </summary>
        private void TranslateGUIElements()
        {
            this.FTPFileDialogButtonOK.Text = Resource1.IDS_TEXT_BUTTON_OK;
            this.FTPFileDialogButtonCancel.Text = Resource1.IDS_TEXT_BUTTON_CANCEL;
            this.Text = Resource1.IDS_TEXT_TITEL_FILE_DIALOG;
        }

        private FtpWebRequest CreateRequest(string uri, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Credentials = new NetworkCredential(userSession.Username, userSession.Password);
            request.KeepAlive = false;
            return request;
        }

        /// <summary>
        /// Lists the files of the logger directory; the dialog is cancelled when that fails.
        /// </summary>
        private void FTPFileDialog_Load(object sender, EventArgs e)
        {
            List<string> files = new List<string>();
            try
            {
                FtpWebRequest request = CreateRequest(userSession.DeviceFTPLoggerDirectory, WebRequestMethods.Ftp.ListDirectory);
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Some servers list the names with the directory in front.
                        string name = line.Substring(line.LastIndexOf('/') + 1).Trim();
                        if (name.Length > 0)
                            files.Add(name);
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Resource1.IDS_MSG_CANT_LIST_FILES, Resource1.IDS_MSG_INFORMATION);
                DialogResult = DialogResult.Cancel;
                return;
            }
            files.Sort();
            FTPFileDialogListBoxFiles.Items.AddRange(files.ToArray());
            if (files.Count > 0)
                FTPFileDialogListBoxFiles.SelectedIndex = 0;
        }

        /// <summary>
        /// Downloads the selected file into the device folder and closes the dialog; on failure the
        /// dialog stays open.
        /// </summary>
        private void FTPFileDialogButtonOK_Click(object sender, EventArgs e)
        {
            string name = FTPFileDialogListBoxFiles.SelectedItem as string;
            if (name == null)
                return;

            string localPath = userSession.LocalDevicePath + name;
            try
            {
                Directory.CreateDirectory(userSession.LocalDevicePath);
                FtpWebRequest request = CreateRequest(userSession.DeviceFTPLoggerDirectory + name, WebRequestMethods.Ftp.DownloadFile);
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = File.Create(localPath))
                {
                    input.CopyTo(output);
                }
            }
            catch (Exception)
            {
                loadingLoggerFilePath = InvalidFilePath;
                MessageBox.Show(String.Format(Resource1.IDS_MSG_CANT_DOWNLOAD_FILE, name), Resource1.IDS_MSG_INFORMATION);
                return;
            }
            loadingLoggerFilePath = localPath;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The local path of the downloaded file, or InvalidFilePath when none was fetched.
        /// </summary>
        public string GetLoadingLoggerFilePath()
        {
            return loadingLoggerFilePath;
        }
    }
}
