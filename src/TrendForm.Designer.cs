namespace ClassLib
{
    partial class TrendForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.MenuFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OptionNewFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.OptionLoadLogfileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OptionSaveLogfileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.OptionExitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuEditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OptionCopyToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OptionOpenChooseDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OptionConnectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuExtraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OptionLanguageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.germanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.frenchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.OptionPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OptionActivateCursorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OptionResetZoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuAboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OptionInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonReset = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonExport = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonImportBin = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonImport = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripCopy = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonCursor = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonNoZoom = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonConfig = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelUsername = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelDeviceName = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelOpenedFile = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFileToolStripMenuItem,
            this.MenuEditToolStripMenuItem,
            this.MenuDeviceToolStripMenuItem,
            this.MenuExtraToolStripMenuItem,
            this.MenuViewToolStripMenuItem,
            this.MenuAboutToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            // 
            // MenuFileToolStripMenuItem
            // 
            this.MenuFileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OptionNewFileToolStripMenuItem,
            this.toolStripSeparator4,
            this.OptionLoadLogfileToolStripMenuItem,
            this.OptionSaveLogfileToolStripMenuItem,
            this.toolStripSeparator5,
            this.OptionExitToolStripMenuItem});
            this.MenuFileToolStripMenuItem.Name = "MenuFileToolStripMenuItem";
            resources.ApplyResources(this.MenuFileToolStripMenuItem, "MenuFileToolStripMenuItem");
            // 
            // OptionNewFileToolStripMenuItem
            // 
            this.OptionNewFileToolStripMenuItem.Name = "OptionNewFileToolStripMenuItem";
            resources.ApplyResources(this.OptionNewFileToolStripMenuItem, "OptionNewFileToolStripMenuItem");
            this.OptionNewFileToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonReset_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // OptionLoadLogfileToolStripMenuItem
            // 
            this.OptionLoadLogfileToolStripMenuItem.Name = "OptionLoadLogfileToolStripMenuItem";
            resources.ApplyResources(this.OptionLoadLogfileToolStripMenuItem, "OptionLoadLogfileToolStripMenuItem");
            this.OptionLoadLogfileToolStripMenuItem.Click += new System.EventHandler(this.OptionLoadLogfileToolStripMenuItem_Click);
            // 
            // OptionSaveLogfileToolStripMenuItem
            // 
            this.OptionSaveLogfileToolStripMenuItem.Name = "OptionSaveLogfileToolStripMenuItem";
            resources.ApplyResources(this.OptionSaveLogfileToolStripMenuItem, "OptionSaveLogfileToolStripMenuItem");
            this.OptionSaveLogfileToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonExport_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // OptionExitToolStripMenuItem
            // 
            this.OptionExitToolStripMenuItem.Name = "OptionExitToolStripMenuItem";
            resources.ApplyResources(this.OptionExitToolStripMenuItem, "OptionExitToolStripMenuItem");
            this.OptionExitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // MenuEditToolStripMenuItem
            // 
            this.MenuEditToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OptionCopyToClipboardToolStripMenuItem});
            this.MenuEditToolStripMenuItem.Name = "MenuEditToolStripMenuItem";
            resources.ApplyResources(this.MenuEditToolStripMenuItem, "MenuEditToolStripMenuItem");
            // 
            // OptionCopyToClipboardToolStripMenuItem
            // 
            this.OptionCopyToClipboardToolStripMenuItem.Name = "OptionCopyToClipboardToolStripMenuItem";
            resources.ApplyResources(this.OptionCopyToClipboardToolStripMenuItem, "OptionCopyToClipboardToolStripMenuItem");
            this.OptionCopyToClipboardToolStripMenuItem.Click += new System.EventHandler(this.toolStripCopy_Click);
            // 
            // MenuDeviceToolStripMenuItem
            // 
            this.MenuDeviceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OptionOpenChooseDeviceToolStripMenuItem,
            this.OptionConnectToolStripMenuItem});
            this.MenuDeviceToolStripMenuItem.Name = "MenuDeviceToolStripMenuItem";
            resources.ApplyResources(this.MenuDeviceToolStripMenuItem, "MenuDeviceToolStripMenuItem");
            // 
            // OptionOpenChooseDeviceToolStripMenuItem
            // 
            this.OptionOpenChooseDeviceToolStripMenuItem.Name = "OptionOpenChooseDeviceToolStripMenuItem";
            resources.ApplyResources(this.OptionOpenChooseDeviceToolStripMenuItem, "OptionOpenChooseDeviceToolStripMenuItem");
            this.OptionOpenChooseDeviceToolStripMenuItem.Click += new System.EventHandler(this.OpenLogfileToolStripMenuItem_Click);
            // 
            // OptionConnectToolStripMenuItem
            // 
            this.OptionConnectToolStripMenuItem.Name = "OptionConnectToolStripMenuItem";
            resources.ApplyResources(this.OptionConnectToolStripMenuItem, "OptionConnectToolStripMenuItem");
            this.OptionConnectToolStripMenuItem.Click += new System.EventHandler(this.ConnectToolStripMenuItem_Click);
            // 
            // MenuExtraToolStripMenuItem
            // 
            this.MenuExtraToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OptionLanguageToolStripMenuItem,
            this.toolStripSeparator6,
            this.OptionPropertiesToolStripMenuItem});
            this.MenuExtraToolStripMenuItem.Name = "MenuExtraToolStripMenuItem";
            resources.ApplyResources(this.MenuExtraToolStripMenuItem, "MenuExtraToolStripMenuItem");
            // 
            // OptionLanguageToolStripMenuItem
            // 
            this.OptionLanguageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.germanToolStripMenuItem,
            this.englishToolStripMenuItem,
            this.frenchToolStripMenuItem});
            this.OptionLanguageToolStripMenuItem.Name = "OptionLanguageToolStripMenuItem";
            resources.ApplyResources(this.OptionLanguageToolStripMenuItem, "OptionLanguageToolStripMenuItem");
            // 
            // germanToolStripMenuItem
            // 
            this.germanToolStripMenuItem.Name = "germanToolStripMenuItem";
            resources.ApplyResources(this.germanToolStripMenuItem, "germanToolStripMenuItem");
            this.germanToolStripMenuItem.Click += new System.EventHandler(this.germanToolStripMenuItem_Click);
            // 
            // englishToolStripMenuItem
            // 
            this.englishToolStripMenuItem.Name = "englishToolStripMenuItem";
            resources.ApplyResources(this.englishToolStripMenuItem, "englishToolStripMenuItem");
            this.englishToolStripMenuItem.Click += new System.EventHandler(this.englishToolStripMenuItem_Click);
            // 
            // frenchToolStripMenuItem
            // 
            this.frenchToolStripMenuItem.Name = "frenchToolStripMenuItem";
            resources.ApplyResources(this.frenchToolStripMenuItem, "frenchToolStripMenuItem");
            this.frenchToolStripMenuItem.Click += new System.EventHandler(this.frenchToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // OptionPropertiesToolStripMenuItem
            // 
            this.OptionPropertiesToolStripMenuItem.Name = "OptionPropertiesToolStripMenuItem";
            resources.ApplyResources(this.OptionPropertiesToolStripMenuItem, "OptionPropertiesToolStripMenuItem");
            this.OptionPropertiesToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonConfig_Click);
            // 
            // MenuViewToolStripMenuItem
            // 
            this.MenuViewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OptionActivateCursorToolStripMenuItem,
            this.OptionResetZoomToolStripMenuItem});
            this.MenuViewToolStripMenuItem.Name = "MenuViewToolStripMenuItem";
            resources.ApplyResources(this.MenuViewToolStripMenuItem, "MenuViewToolStripMenuItem");
            // 
            // OptionActivateCursorToolStripMenuItem
            // 
            this.OptionActivateCursorToolStripMenuItem.Name = "OptionActivateCursorToolStripMenuItem";
            resources.ApplyResources(this.OptionActivateCursorToolStripMenuItem, "OptionActivateCursorToolStripMenuItem");
            this.OptionActivateCursorToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonCursor_Click);
            // 
            // OptionResetZoomToolStripMenuItem
            // 
            this.OptionResetZoomToolStripMenuItem.Name = "OptionResetZoomToolStripMenuItem";
            resources.ApplyResources(this.OptionResetZoomToolStripMenuItem, "OptionResetZoomToolStripMenuItem");
            this.OptionResetZoomToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonNoZoom_Click);
            // 
            // MenuAboutToolStripMenuItem
            // 
            this.MenuAboutToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OptionInfoToolStripMenuItem});
            this.MenuAboutToolStripMenuItem.Name = "MenuAboutToolStripMenuItem";
            resources.ApplyResources(this.MenuAboutToolStripMenuItem, "MenuAboutToolStripMenuItem");
            // 
            // OptionInfoToolStripMenuItem
            // 
            this.OptionInfoToolStripMenuItem.Name = "OptionInfoToolStripMenuItem";
            resources.ApplyResources(this.OptionInfoToolStripMenuItem, "OptionInfoToolStripMenuItem");
            this.OptionInfoToolStripMenuItem.Click += new System.EventHandler(this.infoToolStripMenuItem_Click);
            // 
            // toolStripButtonReset
            // 
            this.toolStripButtonReset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonReset, "toolStripButtonReset");
            this.toolStripButtonReset.Name = "toolStripButtonReset";
            this.toolStripButtonReset.Click += new System.EventHandler(this.toolStripButtonReset_Click);
            // 
            // toolStripButtonExport
            // 
            this.toolStripButtonExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonExport, "toolStripButtonExport");
            this.toolStripButtonExport.Name = "toolStripButtonExport";
            this.toolStripButtonExport.Click += new System.EventHandler(this.toolStripButtonExport_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripButtonImportBin
            // 
            this.toolStripButtonImportBin.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonImportBin, "toolStripButtonImportBin");
            this.toolStripButtonImportBin.Name = "toolStripButtonImportBin";
            this.toolStripButtonImportBin.Click += new System.EventHandler(this.ConnectToolStripMenuItem_Click);
            // 
            // toolStripButtonImport
            // 
            this.toolStripButtonImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonImport, "toolStripButtonImport");
            this.toolStripButtonImport.Name = "toolStripButtonImport";
            this.toolStripButtonImport.Click += new System.EventHandler(this.toolStripButtonImport_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripCopy
            // 
            this.toolStripCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripCopy, "toolStripCopy");
            this.toolStripCopy.Name = "toolStripCopy";
            this.toolStripCopy.Click += new System.EventHandler(this.toolStripCopy_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripButtonCursor
            // 
            this.toolStripButtonCursor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonCursor, "toolStripButtonCursor");
            this.toolStripButtonCursor.Name = "toolStripButtonCursor";
            this.toolStripButtonCursor.Click += new System.EventHandler(this.toolStripButtonCursor_Click);
            // 
            // toolStripButtonNoZoom
            // 
            this.toolStripButtonNoZoom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonNoZoom, "toolStripButtonNoZoom");
            this.toolStripButtonNoZoom.Name = "toolStripButtonNoZoom";
            this.toolStripButtonNoZoom.Click += new System.EventHandler(this.toolStripButtonNoZoom_Click);
            // 
            // toolStripButtonConfig
            // 
            this.toolStripButtonConfig.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonConfig, "toolStripButtonConfig");
            this.toolStripButtonConfig.Name = "toolStripButtonConfig";
            this.toolStripButtonConfig.Click += new System.EventHandler(this.toolStripButtonConfig_Click);
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonReset,
            this.toolStripButtonImport,
            this.toolStripButtonExport,
            this.toolStripSeparator3,
            this.toolStripButtonImportBin,
            this.toolStripSeparator1,
            this.toolStripCopy,
            this.toolStripSeparator2,
            this.toolStripButtonCursor,
            this.toolStripButtonNoZoom,
            this.toolStripButtonConfig});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Stretch = true;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabelUsername,
            this.toolStripStatusLabelDeviceName,
            this.toolStripStatusLabelOpenedFile});
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            // 
            // toolStripStatusLabelUsername
            // 
            this.toolStripStatusLabelUsername.Name = "toolStripStatusLabelUsername";
            resources.ApplyResources(this.toolStripStatusLabelUsername, "toolStripStatusLabelUsername");
            // 
            // toolStripStatusLabelDeviceName
            // 
            this.toolStripStatusLabelDeviceName.Name = "toolStripStatusLabelDeviceName";
            resources.ApplyResources(this.toolStripStatusLabelDeviceName, "toolStripStatusLabelDeviceName");
            // 
            // toolStripStatusLabelOpenedFile
            // 
            this.toolStripStatusLabelOpenedFile.Name = "toolStripStatusLabelOpenedFile";
            resources.ApplyResources(this.toolStripStatusLabelOpenedFile, "toolStripStatusLabelOpenedFile");
            // 
            // TrendForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "TrendForm";
            this.Load += new System.EventHandler(this.TrendForm_Load);
            this.SizeChanged += new System.EventHandler(this.TrendForm_SizeChanged);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem MenuFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuEditToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuExtraToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuAboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OptionNewFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem OptionLoadLogfileToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem OptionLanguageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OptionInfoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OptionExitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OptionSaveLogfileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OptionCopyToClipboardToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OptionActivateCursorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem germanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem englishToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem frenchToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem OptionPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OptionResetZoomToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButtonReset;
        private System.Windows.Forms.ToolStripButton toolStripButtonExport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton toolStripButtonImportBin;
        private System.Windows.Forms.ToolStripButton toolStripButtonImport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripCopy;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButtonCursor;
        private System.Windows.Forms.ToolStripButton toolStripButtonNoZoom;
        private System.Windows.Forms.ToolStripButton toolStripButtonConfig;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripMenuItem MenuDeviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OptionOpenChooseDeviceToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelUsername;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelDeviceName;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelOpenedFile;
        private System.Windows.Forms.ToolStripMenuItem OptionConnectToolStripMenuItem;
    }
}
