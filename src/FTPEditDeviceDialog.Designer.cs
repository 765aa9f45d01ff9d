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
            this.FTPEditDeviceDialogButtonOK = new System.Windows.Forms.Button();
            this.FTPEditDeviceDialogButtonCancel = new System.Windows.Forms.Button();
            this.FTPEditDeviceDialogTextFieldUsername = new System.Windows.Forms.TextBox();
            this.FTPEditDeviceDialogLabelDeviceAddress = new System.Windows.Forms.Label();
            this.FTPEditDeviceDialogLabelUsername = new System.Windows.Forms.Label();
            this.FTPEditDeviceDialogTextFieldIPAddress = new System.Windows.Forms.TextBox();
            this.FTPEditDeviceDialogLabelDescription = new System.Windows.Forms.Label();
            this.FTPEditDeviceDialogTextFieldDescription = new System.Windows.Forms.TextBox();
            this.FTPEditDeviceDialogLabelDeviceName = new System.Windows.Forms.Label();
            this.FTPEditDeviceDialogTextFieldDeviceName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // FTPEditDeviceDialogButtonOK
            // 
            this.FTPEditDeviceDialogButtonOK.Location = new System.Drawing.Point(260, 280);
            this.FTPEditDeviceDialogButtonOK.Name = "FTPEditDeviceDialogButtonOK";
            this.FTPEditDeviceDialogButtonOK.Size = new System.Drawing.Size(75, 23);
            this.FTPEditDeviceDialogButtonOK.TabIndex = 4;
            this.FTPEditDeviceDialogButtonOK.Text = "Ok";
            this.FTPEditDeviceDialogButtonOK.UseVisualStyleBackColor = true;
            this.FTPEditDeviceDialogButtonOK.Click += new System.EventHandler(this.FTPEditDeviceDialogButtonOK_Click);
            // 
            // FTPEditDeviceDialogButtonCancel
            // 
            this.FTPEditDeviceDialogButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.FTPEditDeviceDialogButtonCancel.Location = new System.Drawing.Point(349, 280);
            this.FTPEditDeviceDialogButtonCancel.Name = "FTPEditDeviceDialogButtonCancel";
            this.FTPEditDeviceDialogButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.FTPEditDeviceDialogButtonCancel.TabIndex = 5;
            this.FTPEditDeviceDialogButtonCancel.Text = "Cancel";
            this.FTPEditDeviceDialogButtonCancel.UseVisualStyleBackColor = true;
            // 
            // FTPEditDeviceDialogTextFieldUsername
            // 
            this.FTPEditDeviceDialogTextFieldUsername.Location = new System.Drawing.Point(131, 83);
            this.FTPEditDeviceDialogTextFieldUsername.Name = "FTPEditDeviceDialogTextFieldUsername";
            this.FTPEditDeviceDialogTextFieldUsername.Size = new System.Drawing.Size(100, 20);
            this.FTPEditDeviceDialogTextFieldUsername.TabIndex = 2;
            this.FTPEditDeviceDialogTextFieldUsername.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FTPEditDeviceDialogTextFieldUsername_KeyUp);
            // 
            // FTPEditDeviceDialogLabelDeviceAddress
            // 
            this.FTPEditDeviceDialogLabelDeviceAddress.AutoSize = true;
            this.FTPEditDeviceDialogLabelDeviceAddress.Location = new System.Drawing.Point(14, 50);
            this.FTPEditDeviceDialogLabelDeviceAddress.Name = "FTPEditDeviceDialogLabelDeviceAddress";
            this.FTPEditDeviceDialogLabelDeviceAddress.Size = new System.Drawing.Size(82, 13);
            this.FTPEditDeviceDialogLabelDeviceAddress.TabIndex = 5;
            this.FTPEditDeviceDialogLabelDeviceAddress.Text = "Device Address";
            // 
            // FTPEditDeviceDialogLabelUsername
            // 
            this.FTPEditDeviceDialogLabelUsername.AutoSize = true;
            this.FTPEditDeviceDialogLabelUsername.Location = new System.Drawing.Point(14, 86);
            this.FTPEditDeviceDialogLabelUsername.Name = "FTPEditDeviceDialogLabelUsername";
            this.FTPEditDeviceDialogLabelUsername.Size = new System.Drawing.Size(55, 13);
            this.FTPEditDeviceDialogLabelUsername.TabIndex = 6;
            this.FTPEditDeviceDialogLabelUsername.Text = "Username";
            // 
            // FTPEditDeviceDialogTextFieldIPAddress
            // 
            this.FTPEditDeviceDialogTextFieldIPAddress.Location = new System.Drawing.Point(131, 50);
            this.FTPEditDeviceDialogTextFieldIPAddress.Name = "FTPEditDeviceDialogTextFieldIPAddress";
            this.FTPEditDeviceDialogTextFieldIPAddress.Size = new System.Drawing.Size(100, 20);
            this.FTPEditDeviceDialogTextFieldIPAddress.TabIndex = 1;
            // 
            // FTPEditDeviceDialogLabelDescription
            // 
            this.FTPEditDeviceDialogLabelDescription.AutoSize = true;
            this.FTPEditDeviceDialogLabelDescription.Location = new System.Drawing.Point(14, 123);
            this.FTPEditDeviceDialogLabelDescription.Name = "FTPEditDeviceDialogLabelDescription";
            this.FTPEditDeviceDialogLabelDescription.Size = new System.Drawing.Size(106, 13);
            this.FTPEditDeviceDialogLabelDescription.TabIndex = 9;
            this.FTPEditDeviceDialogLabelDescription.Text = "Description (optional)";
            // 
            // FTPEditDeviceDialogTextFieldDescription
            // 
            this.FTPEditDeviceDialogTextFieldDescription.Location = new System.Drawing.Point(131, 120);
            this.FTPEditDeviceDialogTextFieldDescription.Multiline = true;
            this.FTPEditDeviceDialogTextFieldDescription.Name = "FTPEditDeviceDialogTextFieldDescription";
            this.FTPEditDeviceDialogTextFieldDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.FTPEditDeviceDialogTextFieldDescription.Size = new System.Drawing.Size(293, 154);
            this.FTPEditDeviceDialogTextFieldDescription.TabIndex = 3;
            // 
            // FTPEditDeviceDialogLabelDeviceName
            // 
            this.FTPEditDeviceDialogLabelDeviceName.AutoSize = true;
            this.FTPEditDeviceDialogLabelDeviceName.Location = new System.Drawing.Point(14, 15);
            this.FTPEditDeviceDialogLabelDeviceName.Name = "FTPEditDeviceDialogLabelDeviceName";
            this.FTPEditDeviceDialogLabelDeviceName.Size = new System.Drawing.Size(72, 13);
            this.FTPEditDeviceDialogLabelDeviceName.TabIndex = 11;
            this.FTPEditDeviceDialogLabelDeviceName.Text = "Device Name";
            // 
            // FTPEditDeviceDialogTextFieldDeviceName
            // 
            this.FTPEditDeviceDialogTextFieldDeviceName.Location = new System.Drawing.Point(131, 12);
            this.FTPEditDeviceDialogTextFieldDeviceName.Name = "FTPEditDeviceDialogTextFieldDeviceName";
            this.FTPEditDeviceDialogTextFieldDeviceName.Size = new System.Drawing.Size(100, 20);
            this.FTPEditDeviceDialogTextFieldDeviceName.TabIndex = 0;
            // 
            // FTPEditDeviceDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(436, 314);
            this.ControlBox = false;
            this.Controls.Add(this.FTPEditDeviceDialogTextFieldDeviceName);
            this.Controls.Add(this.FTPEditDeviceDialogLabelDeviceName);
            this.Controls.Add(this.FTPEditDeviceDialogTextFieldDescription);
            this.Controls.Add(this.FTPEditDeviceDialogLabelDescription);
            this.Controls.Add(this.FTPEditDeviceDialogTextFieldIPAddress);
            this.Controls.Add(this.FTPEditDeviceDialogLabelUsername);
            this.Controls.Add(this.FTPEditDeviceDialogLabelDeviceAddress);
            this.Controls.Add(this.FTPEditDeviceDialogTextFieldUsername);
            this.Controls.Add(this.FTPEditDeviceDialogButtonCancel);
            this.Controls.Add(this.FTPEditDeviceDialogButtonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FTPEditDeviceDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Device Settings";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button FTPEditDeviceDialogButtonOK;
        private System.Windows.Forms.Button FTPEditDeviceDialogButtonCancel;
        private System.Windows.Forms.TextBox FTPEditDeviceDialogTextFieldUsername;
        private System.Windows.Forms.Label FTPEditDeviceDialogLabelDeviceAddress;
        private System.Windows.Forms.Label FTPEditDeviceDialogLabelUsername;
        private System.Windows.Forms.TextBox FTPEditDeviceDialogTextFieldIPAddress;
        private System.Windows.Forms.Label FTPEditDeviceDialogLabelDescription;
        private System.Windows.Forms.TextBox FTPEditDeviceDialogTextFieldDescription;
        private System.Windows.Forms.Label FTPEditDeviceDialogLabelDeviceName;
        private System.Windows.Forms.TextBox FTPEditDeviceDialogTextFieldDeviceName;
    }
}
