namespace ClassLib
{
    partial class FTPEditDeviceDialog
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
            // The idle check of the OK button ends with the dialog.
            System.Windows.Forms.Application.Idle -= EnableButtonAtTextFieldEntrieChanged;
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        private void InitializeComponent()
        {
            this.FTPConnectionDialogButtonOK = new System.Windows.Forms.Button();
            this.FTPConnectionDialogButtonCancel = new System.Windows.Forms.Button();
            this.FTPConnectionDialogTextFieldUsername = new System.Windows.Forms.TextBox();
            this.FTPConnectionDialogLabelDeviceAddress = new System.Windows.Forms.Label();
            this.FTPConnectionDialogLabelUsername = new System.Windows.Forms.Label();
            this.FTPConnectionDialogTextFieldIPAddress = new System.Windows.Forms.TextBox();
            this.FTPConnectionDialogLabelDescription = new System.Windows.Forms.Label();
            this.FTPConnectionDialogTextFieldDescription = new System.Windows.Forms.TextBox();
            this.FTPConnectionDialogLabelDeviceName = new System.Windows.Forms.Label();
            this.FTPConnectionDialogTextFieldDeviceName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // FTPConnectionDialogButtonOK
            // 
            this.FTPConnectionDialogButtonOK.Location = new System.Drawing.Point(260, 280);
            this.FTPConnectionDialogButtonOK.Name = "FTPConnectionDialogButtonOK";
            this.FTPConnectionDialogButtonOK.Size = new System.Drawing.Size(75, 23);
            this.FTPConnectionDialogButtonOK.TabIndex = 4;
            this.FTPConnectionDialogButtonOK.Text = "Ok";
            this.FTPConnectionDialogButtonOK.UseVisualStyleBackColor = true;
            this.FTPConnectionDialogButtonOK.Click += new System.EventHandler(this.FTPConnectionDialogButtonOK_Click);
            // 
            // FTPConnectionDialogButtonCancel
            // 
            this.FTPConnectionDialogButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.FTPConnectionDialogButtonCancel.Location = new System.Drawing.Point(349, 280);
            this.FTPConnectionDialogButtonCancel.Name = "FTPConnectionDialogButtonCancel";
            this.FTPConnectionDialogButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.FTPConnectionDialogButtonCancel.TabIndex = 5;
            this.FTPConnectionDialogButtonCancel.Text = "Cancel";
            this.FTPConnectionDialogButtonCancel.UseVisualStyleBackColor = true;
            // 
            // FTPConnectionDialogTextFieldUsername
            // 
            this.FTPConnectionDialogTextFieldUsername.Location = new System.Drawing.Point(131, 83);
            this.FTPConnectionDialogTextFieldUsername.Name = "FTPConnectionDialogTextFieldUsername";
            this.FTPConnectionDialogTextFieldUsername.Size = new System.Drawing.Size(100, 20);
            this.FTPConnectionDialogTextFieldUsername.TabIndex = 2;
            this.FTPConnectionDialogTextFieldUsername.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FTPConnectionDialogTextFieldUsername_KeyUp);
            // 
            // FTPConnectionDialogLabelDeviceAddress
            // 
            this.FTPConnectionDialogLabelDeviceAddress.AutoSize = true;
            this.FTPConnectionDialogLabelDeviceAddress.Location = new System.Drawing.Point(14, 50);
            this.FTPConnectionDialogLabelDeviceAddress.Name = "FTPConnectionDialogLabelDeviceAddress";
            this.FTPConnectionDialogLabelDeviceAddress.Size = new System.Drawing.Size(82, 13);
            this.FTPConnectionDialogLabelDeviceAddress.TabIndex = 5;
            this.FTPConnectionDialogLabelDeviceAddress.Text = "Device Address";
            // 
            // FTPConnectionDialogLabelUsername
            // 
            this.FTPConnectionDialogLabelUsername.AutoSize = true;
            this.FTPConnectionDialogLabelUsername.Location = new System.Drawing.Point(14, 86);
            this.FTPConnectionDialogLabelUsername.Name = "FTPConnectionDialogLabelUsername";
            this.FTPConnectionDialogLabelUsername.Size = new System.Drawing.Size(55, 13);
            this.FTPConnectionDialogLabelUsername.TabIndex = 6;
            this.FTPConnectionDialogLabelUsername.Text = "Username";
            // 
            // FTPConnectionDialogTextFieldIPAddress
            // 
            this.FTPConnectionDialogTextFieldIPAddress.Location = new System.Drawing.Point(131, 50);
            this.FTPConnectionDialogTextFieldIPAddress.Name = "FTPConnectionDialogTextFieldIPAddress";
            this.FTPConnectionDialogTextFieldIPAddress.Size = new System.Drawing.Size(100, 20);
            this.FTPConnectionDialogTextFieldIPAddress.TabIndex = 1;
            // 
            // FTPConnectionDialogLabelDescription
            // 
            this.FTPConnectionDialogLabelDescription.AutoSize = true;
            this.FTPConnectionDialogLabelDescription.Location = new System.Drawing.Point(14, 123);
            this.FTPConnectionDialogLabelDescription.Name = "FTPConnectionDialogLabelDescription";
            this.FTPConnectionDialogLabelDescription.Size = new System.Drawing.Size(106, 13);
            this.FTPConnectionDialogLabelDescription.TabIndex = 9;
            this.FTPConnectionDialogLabelDescription.Text = "Description (optional)";
            // 
            // FTPConnectionDialogTextFieldDescription
            // 
            this.FTPConnectionDialogTextFieldDescription.Location = new System.Drawing.Point(131, 120);
            this.FTPConnectionDialogTextFieldDescription.Multiline = true;
            this.FTPConnectionDialogTextFieldDescription.Name = "FTPConnectionDialogTextFieldDescription";
            this.FTPConnectionDialogTextFieldDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.FTPConnectionDialogTextFieldDescription.Size = new System.Drawing.Size(293, 154);
            this.FTPConnectionDialogTextFieldDescription.TabIndex = 3;
            // 
            // FTPConnectionDialogLabelDeviceName
            // 
            this.FTPConnectionDialogLabelDeviceName.AutoSize = true;
            this.FTPConnectionDialogLabelDeviceName.Location = new System.Drawing.Point(14, 15);
            this.FTPConnectionDialogLabelDeviceName.Name = "FTPConnectionDialogLabelDeviceName";
            this.FTPConnectionDialogLabelDeviceName.Size = new System.Drawing.Size(72, 13);
            this.FTPConnectionDialogLabelDeviceName.TabIndex = 11;
            this.FTPConnectionDialogLabelDeviceName.Text = "Device Name";
            // 
            // FTPConnectionDialogTextFieldDeviceName
            // 
            this.FTPConnectionDialogTextFieldDeviceName.Location = new System.Drawing.Point(131, 12);
            this.FTPConnectionDialogTextFieldDeviceName.Name = "FTPConnectionDialogTextFieldDeviceName";
            this.FTPConnectionDialogTextFieldDeviceName.Size = new System.Drawing.Size(100, 20);
            this.FTPConnectionDialogTextFieldDeviceName.TabIndex = 0;
            // 
            // FTPEditDeviceDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(436, 314);
            this.ControlBox = false;
            this.Controls.Add(this.FTPConnectionDialogTextFieldDeviceName);
            this.Controls.Add(this.FTPConnectionDialogLabelDeviceName);
            this.Controls.Add(this.FTPConnectionDialogTextFieldDescription);
            this.Controls.Add(this.FTPConnectionDialogLabelDescription);
            this.Controls.Add(this.FTPConnectionDialogTextFieldIPAddress);
            this.Controls.Add(this.FTPConnectionDialogLabelUsername);
            this.Controls.Add(this.FTPConnectionDialogLabelDeviceAddress);
            this.Controls.Add(this.FTPConnectionDialogTextFieldUsername);
            this.Controls.Add(this.FTPConnectionDialogButtonCancel);
            this.Controls.Add(this.FTPConnectionDialogButtonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FTPEditDeviceDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Device Settings";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button FTPConnectionDialogButtonOK;
        private System.Windows.Forms.Button FTPConnectionDialogButtonCancel;
        private System.Windows.Forms.TextBox FTPConnectionDialogTextFieldUsername;
        private System.Windows.Forms.Label FTPConnectionDialogLabelDeviceAddress;
        private System.Windows.Forms.Label FTPConnectionDialogLabelUsername;
        private System.Windows.Forms.TextBox FTPConnectionDialogTextFieldIPAddress;
        private System.Windows.Forms.Label FTPConnectionDialogLabelDescription;
        private System.Windows.Forms.TextBox FTPConnectionDialogTextFieldDescription;
        private System.Windows.Forms.Label FTPConnectionDialogLabelDeviceName;
        private System.Windows.Forms.TextBox FTPConnectionDialogTextFieldDeviceName;
    }
}
