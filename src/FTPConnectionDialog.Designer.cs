namespace ClassLib
{
    partial class FTPConnectionDialog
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
            this.FTPConnectionDialogButtonConnect = new System.Windows.Forms.Button();
            this.FTPConnectionDialogButtonCancel = new System.Windows.Forms.Button();
            this.FTPConnectionDialogTextFieldUsername = new System.Windows.Forms.TextBox();
            this.FTPConnectionDialogTextFieldPassword = new System.Windows.Forms.TextBox();
            this.FTPConnectionDialogLabelIPAddress = new System.Windows.Forms.Label();
            this.FTPConnectionDialogLabelUsername = new System.Windows.Forms.Label();
            this.FTPConnectionDialogLabelPassword = new System.Windows.Forms.Label();
            this.FTPConnectionDialogTextFieldIPAddress = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // FTPConnectionDialogButtonConnect
            // 
            this.FTPConnectionDialogButtonConnect.Location = new System.Drawing.Point(149, 133);
            this.FTPConnectionDialogButtonConnect.Name = "FTPConnectionDialogButtonConnect";
            this.FTPConnectionDialogButtonConnect.Size = new System.Drawing.Size(75, 23);
            this.FTPConnectionDialogButtonConnect.TabIndex = 1;
            this.FTPConnectionDialogButtonConnect.Text = "Connect";
            this.FTPConnectionDialogButtonConnect.UseVisualStyleBackColor = true;
            this.FTPConnectionDialogButtonConnect.Click += new System.EventHandler(this.FTPConnectionDialogButtonConnect_Click);
            // 
            // FTPConnectionDialogButtonCancel
            // 
            this.FTPConnectionDialogButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.FTPConnectionDialogButtonCancel.Location = new System.Drawing.Point(240, 133);
            this.FTPConnectionDialogButtonCancel.Name = "FTPConnectionDialogButtonCancel";
            this.FTPConnectionDialogButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.FTPConnectionDialogButtonCancel.TabIndex = 2;
            this.FTPConnectionDialogButtonCancel.Text = "Cancel";
            this.FTPConnectionDialogButtonCancel.UseVisualStyleBackColor = true;
            this.FTPConnectionDialogButtonCancel.Click += new System.EventHandler(this.FTPConnectionDialogButtonCancel_Click);
            // 
            // FTPConnectionDialogTextFieldUsername
            // 
            this.FTPConnectionDialogTextFieldUsername.Location = new System.Drawing.Point(149, 51);
            this.FTPConnectionDialogTextFieldUsername.Name = "FTPConnectionDialogTextFieldUsername";
            this.FTPConnectionDialogTextFieldUsername.Size = new System.Drawing.Size(100, 20);
            this.FTPConnectionDialogTextFieldUsername.TabIndex = 3;
            // 
            // FTPConnectionDialogTextFieldPassword
            // 
            this.FTPConnectionDialogTextFieldPassword.Location = new System.Drawing.Point(149, 88);
            this.FTPConnectionDialogTextFieldPassword.Name = "FTPConnectionDialogTextFieldPassword";
            this.FTPConnectionDialogTextFieldPassword.Size = new System.Drawing.Size(100, 20);
            this.FTPConnectionDialogTextFieldPassword.TabIndex = 0;
            this.FTPConnectionDialogTextFieldPassword.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FTPConnectionDialogTextFieldPassword_KeyUp);
            // 
            // FTPConnectionDialogLabelIPAddress
            // 
            this.FTPConnectionDialogLabelIPAddress.AutoSize = true;
            this.FTPConnectionDialogLabelIPAddress.Location = new System.Drawing.Point(32, 18);
            this.FTPConnectionDialogLabelIPAddress.Name = "FTPConnectionDialogLabelIPAddress";
            this.FTPConnectionDialogLabelIPAddress.Size = new System.Drawing.Size(82, 13);
            this.FTPConnectionDialogLabelIPAddress.TabIndex = 5;
            this.FTPConnectionDialogLabelIPAddress.Text = "Device Address";
            // 
            // FTPConnectionDialogLabelUsername
            // 
            this.FTPConnectionDialogLabelUsername.AutoSize = true;
            this.FTPConnectionDialogLabelUsername.Location = new System.Drawing.Point(32, 54);
            this.FTPConnectionDialogLabelUsername.Name = "FTPConnectionDialogLabelUsername";
            this.FTPConnectionDialogLabelUsername.Size = new System.Drawing.Size(55, 13);
            this.FTPConnectionDialogLabelUsername.TabIndex = 6;
            this.FTPConnectionDialogLabelUsername.Text = "Username";
            // 
            // FTPConnectionDialogLabelPassword
            // 
            this.FTPConnectionDialogLabelPassword.AutoSize = true;
            this.FTPConnectionDialogLabelPassword.Location = new System.Drawing.Point(32, 91);
            this.FTPConnectionDialogLabelPassword.Name = "FTPConnectionDialogLabelPassword";
            this.FTPConnectionDialogLabelPassword.Size = new System.Drawing.Size(53, 13);
            this.FTPConnectionDialogLabelPassword.TabIndex = 7;
            this.FTPConnectionDialogLabelPassword.Text = "Password";
            // 
            // FTPConnectionDialogTextFieldIPAddress
            // 
            this.FTPConnectionDialogTextFieldIPAddress.Location = new System.Drawing.Point(149, 18);
            this.FTPConnectionDialogTextFieldIPAddress.Name = "FTPConnectionDialogTextFieldIPAddress";
            this.FTPConnectionDialogTextFieldIPAddress.Size = new System.Drawing.Size(100, 20);
            this.FTPConnectionDialogTextFieldIPAddress.TabIndex = 8;
            // 
            // FTPConnectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(327, 168);
            this.Controls.Add(this.FTPConnectionDialogTextFieldIPAddress);
            this.Controls.Add(this.FTPConnectionDialogLabelPassword);
            this.Controls.Add(this.FTPConnectionDialogLabelUsername);
            this.Controls.Add(this.FTPConnectionDialogLabelIPAddress);
            this.Controls.Add(this.FTPConnectionDialogTextFieldPassword);
            this.Controls.Add(this.FTPConnectionDialogTextFieldUsername);
            this.Controls.Add(this.FTPConnectionDialogButtonCancel);
            this.Controls.Add(this.FTPConnectionDialogButtonConnect);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FTPConnectionDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FTP-Login";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button FTPConnectionDialogButtonConnect;
        private System.Windows.Forms.Button FTPConnectionDialogButtonCancel;
        private System.Windows.Forms.TextBox FTPConnectionDialogTextFieldUsername;
        private System.Windows.Forms.TextBox FTPConnectionDialogTextFieldPassword;
        private System.Windows.Forms.Label FTPConnectionDialogLabelIPAddress;
        private System.Windows.Forms.Label FTPConnectionDialogLabelUsername;
        private System.Windows.Forms.Label FTPConnectionDialogLabelPassword;
        private System.Windows.Forms.TextBox FTPConnectionDialogTextFieldIPAddress;
    }
}
