namespace ClassLib
{
    partial class FTPFileDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.FTPFileDialogListBoxFiles = new System.Windows.Forms.ListBox();
            this.FTPFileDialogButtonOK = new System.Windows.Forms.Button();
            this.FTPFileDialogButtonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // FTPFileDialogListBoxFiles
            // 
            this.FTPFileDialogListBoxFiles.Location = new System.Drawing.Point(12, 12);
            this.FTPFileDialogListBoxFiles.Name = "FTPFileDialogListBoxFiles";
            this.FTPFileDialogListBoxFiles.Size = new System.Drawing.Size(310, 238);
            this.FTPFileDialogListBoxFiles.TabIndex = 0;
            this.FTPFileDialogListBoxFiles.DoubleClick += new System.EventHandler(this.FTPFileDialogButtonOK_Click);
            // 
            // FTPFileDialogButtonOK
            // 
            this.FTPFileDialogButtonOK.Location = new System.Drawing.Point(166, 262);
            this.FTPFileDialogButtonOK.Name = "FTPFileDialogButtonOK";
            this.FTPFileDialogButtonOK.Size = new System.Drawing.Size(75, 23);
            this.FTPFileDialogButtonOK.TabIndex = 1;
            this.FTPFileDialogButtonOK.Text = "OK";
            this.FTPFileDialogButtonOK.UseVisualStyleBackColor = true;
            this.FTPFileDialogButtonOK.Click += new System.EventHandler(this.FTPFileDialogButtonOK_Click);
            // 
            // FTPFileDialogButtonCancel
            // 
            this.FTPFileDialogButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.FTPFileDialogButtonCancel.Location = new System.Drawing.Point(247, 262);
            this.FTPFileDialogButtonCancel.Name = "FTPFileDialogButtonCancel";
            this.FTPFileDialogButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.FTPFileDialogButtonCancel.TabIndex = 2;
            this.FTPFileDialogButtonCancel.Text = "Cancel";
            this.FTPFileDialogButtonCancel.UseVisualStyleBackColor = true;
            // 
            // FTPFileDialog
            // 
            this.AcceptButton = this.FTPFileDialogButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.FTPFileDialogButtonCancel;
            this.ClientSize = new System.Drawing.Size(334, 297);
            this.Controls.Add(this.FTPFileDialogButtonCancel);
            this.Controls.Add(this.FTPFileDialogButtonOK);
            this.Controls.Add(this.FTPFileDialogListBoxFiles);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FTPFileDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Logger files";
            this.Load += new System.EventHandler(this.FTPFileDialog_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListBox FTPFileDialogListBoxFiles;
        private System.Windows.Forms.Button FTPFileDialogButtonOK;
        private System.Windows.Forms.Button FTPFileDialogButtonCancel;
    }
}
