namespace ClassLib
{
    partial class FTPDeviceDialog
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.FTPDeviceDialogListViewDevices = new System.Windows.Forms.ListView();
            this.FTPDeviceDialogButtonAdd = new System.Windows.Forms.Button();
            this.FTPDeviceDialogButtonEdit = new System.Windows.Forms.Button();
            this.FTPDeviceDialogButtonDelete = new System.Windows.Forms.Button();
            this.FTPDeviceDialogButtonConnect = new System.Windows.Forms.Button();
            this.FTPDeviceDialogButtonClose = new System.Windows.Forms.Button();
            this.FTPDeviceDialogButtonInfo = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // FTPDeviceDialogListViewDevices
            // 
            this.FTPDeviceDialogListViewDevices.FullRowSelect = true;
            this.FTPDeviceDialogListViewDevices.Location = new System.Drawing.Point(13, 13);
            this.FTPDeviceDialogListViewDevices.MultiSelect = false;
            this.FTPDeviceDialogListViewDevices.Name = "FTPDeviceDialogListViewDevices";
            this.FTPDeviceDialogListViewDevices.Size = new System.Drawing.Size(406, 310);
            this.FTPDeviceDialogListViewDevices.TabIndex = 0;
            this.FTPDeviceDialogListViewDevices.UseCompatibleStateImageBehavior = false;
            // 
            // FTPDeviceDialogButtonAdd
            // 
            this.FTPDeviceDialogButtonAdd.Location = new System.Drawing.Point(434, 12);
            this.FTPDeviceDialogButtonAdd.Name = "FTPDeviceDialogButtonAdd";
            this.FTPDeviceDialogButtonAdd.Size = new System.Drawing.Size(92, 23);
            this.FTPDeviceDialogButtonAdd.TabIndex = 1;
            this.FTPDeviceDialogButtonAdd.Text = "Add";
            this.FTPDeviceDialogButtonAdd.UseVisualStyleBackColor = true;
            this.FTPDeviceDialogButtonAdd.Click += new System.EventHandler(this.FTPDeviceDialogButtonAdd_Click);
            // 
            // FTPDeviceDialogButtonEdit
            // 
            this.FTPDeviceDialogButtonEdit.Location = new System.Drawing.Point(434, 41);
            this.FTPDeviceDialogButtonEdit.Name = "FTPDeviceDialogButtonEdit";
            this.FTPDeviceDialogButtonEdit.Size = new System.Drawing.Size(92, 23);
            this.FTPDeviceDialogButtonEdit.TabIndex = 2;
            this.FTPDeviceDialogButtonEdit.Text = "Edit";
            this.FTPDeviceDialogButtonEdit.UseVisualStyleBackColor = true;
            this.FTPDeviceDialogButtonEdit.Click += new System.EventHandler(this.FTPDeviceDialogButtonEdit_Click);
            // 
            // FTPDeviceDialogButtonDelete
            // 
            this.FTPDeviceDialogButtonDelete.Location = new System.Drawing.Point(434, 70);
            this.FTPDeviceDialogButtonDelete.Name = "FTPDeviceDialogButtonDelete";
            this.FTPDeviceDialogButtonDelete.Size = new System.Drawing.Size(92, 23);
            this.FTPDeviceDialogButtonDelete.TabIndex = 3;
            this.FTPDeviceDialogButtonDelete.Text = "Delete";
            this.FTPDeviceDialogButtonDelete.UseVisualStyleBackColor = true;
            this.FTPDeviceDialogButtonDelete.Click += new System.EventHandler(this.FTPDeviceDialogButtonDelete_Click);
            // 
            // FTPDeviceDialogButtonConnect
            // 
            this.FTPDeviceDialogButtonConnect.Location = new System.Drawing.Point(434, 271);
            this.FTPDeviceDialogButtonConnect.Name = "FTPDeviceDialogButtonConnect";
            this.FTPDeviceDialogButtonConnect.Size = new System.Drawing.Size(92, 23);
            this.FTPDeviceDialogButtonConnect.TabIndex = 4;
            this.FTPDeviceDialogButtonConnect.Text = "Connect";
            this.FTPDeviceDialogButtonConnect.UseVisualStyleBackColor = true;
            this.FTPDeviceDialogButtonConnect.Click += new System.EventHandler(this.FTPDeviceDialogButtonConnect_Click);
            // 
            // FTPDeviceDialogButtonClose
            // 
            this.FTPDeviceDialogButtonClose.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.FTPDeviceDialogButtonClose.Location = new System.Drawing.Point(434, 300);
            this.FTPDeviceDialogButtonClose.Name = "FTPDeviceDialogButtonClose";
            this.FTPDeviceDialogButtonClose.Size = new System.Drawing.Size(92, 23);
            this.FTPDeviceDialogButtonClose.TabIndex = 5;
            this.FTPDeviceDialogButtonClose.Text = "Exit";
            this.FTPDeviceDialogButtonClose.UseVisualStyleBackColor = true;
            // 
            // FTPDeviceDialogButtonInfo
            // 
            this.FTPDeviceDialogButtonInfo.Location = new System.Drawing.Point(434, 99);
            this.FTPDeviceDialogButtonInfo.Name = "FTPDeviceDialogButtonInfo";
            this.FTPDeviceDialogButtonInfo.Size = new System.Drawing.Size(92, 23);
            this.FTPDeviceDialogButtonInfo.TabIndex = 6;
            this.FTPDeviceDialogButtonInfo.Text = "Info";
            this.FTPDeviceDialogButtonInfo.UseVisualStyleBackColor = true;
            this.FTPDeviceDialogButtonInfo.Click += new System.EventHandler(this.FTPDeviceDialogButtonInfo_Click);
            // 
            // FTPDeviceDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(538, 335);
            this.Controls.Add(this.FTPDeviceDialogButtonInfo);
            this.Controls.Add(this.FTPDeviceDialogButtonClose);
            this.Controls.Add(this.FTPDeviceDialogButtonConnect);
            this.Controls.Add(this.FTPDeviceDialogButtonDelete);
            this.Controls.Add(this.FTPDeviceDialogButtonEdit);
            this.Controls.Add(this.FTPDeviceDialogButtonAdd);
            this.Controls.Add(this.FTPDeviceDialogListViewDevices);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FTPDeviceDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Known Devices";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView FTPDeviceDialogListViewDevices;
        private System.Windows.Forms.Button FTPDeviceDialogButtonAdd;
        private System.Windows.Forms.Button FTPDeviceDialogButtonEdit;
        private System.Windows.Forms.Button FTPDeviceDialogButtonDelete;
        private System.Windows.Forms.Button FTPDeviceDialogButtonConnect;
        private System.Windows.Forms.Button FTPDeviceDialogButtonClose;
        private System.Windows.Forms.Button FTPDeviceDialogButtonInfo;
    }
}
