/*
 * Shows a modal settings dialog that edits a TrendMemory object passed in through trendData. On
 * Load it fills two DataGridViewX grids. configGridView gets one combo row per chart setting,
 * keyed by a section name. dataGridView gets one row per analog channel, followed by one row per
 * digital channel. Edits stay in the grids until keyOk_Click copies them back into trendData, so
 * cancelling leaves the object unchanged. Clicking a Colour cell opens a ColorDialog and stores
 * the chosen colour in the cell text as its ARGB integer, which keyOk_Click parses back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Resources;

namespace ClassLib
{
    /// <summary>
    /// Settings dialog for the trend chart.
    /// </summary>
    public class RennedorTrendSettings: System.Windows.Forms.Form
    {
        /// <summary>
        /// Pale yellow backgrounds mark cells the user may edit, and white marks read-only cells,
        /// as used by AddConfigEntry and AddDataEntry.
        /// </summary>
        readonly Color colorEditableFore = Color.Black;
        readonly Color colorEditableBack = Color.FromArgb(255, 255, 192);
        readonly Color colorErrorFore = Color.Red;
        readonly Color colorErrorBack = Color.FromArgb(255, 255, 192);
        readonly Color colorInvisibleFore = Color.DarkGray;
        readonly Color colorInvisibleBack = Color.White;
        readonly Color colorNormalFore = Color.Black;
        readonly Color colorNormalBack = Color.White;

        /// <summary>
        /// Must be assigned before the form is shown, because the Load handler reads its channel
        /// counts and arrays without a null check; keyOk_Click writes the edited values back into
        /// this same object.
        /// </summary>
        public TrendMemory trendData;            //Data of graph

        public RennedorTrendSettings()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
        }

        /// <summary>
        /// Builds both grids from trendData. Combo entries are passed as one string of index~text
        /// pairs joined by '|', and the int passed to AddConfigEntry is the initial selection.
        /// </summary>
        void RennedorTrendSettings_Load(object sender, System.EventArgs e)
        {
            configGridView.Columns.Add("Setting", Resource1.ColSetting);
            configGridView.Columns.Add("Value", Resource1.ColValue);

            string sec, key, values, value;

            //Cycle time for graph
            sec = "Cycle"; key = Resource1.SettingsCycle;
            // Cycle and AtEnd each offer a single entry with index 0, showing the current value,
            // or '---' when it is zero.
            values = "0~" + (trendData.m_iCycle == 0 ? "---" : convertCycleTime(trendData.m_iCycle));
            value = "0";
            AddConfigEntry(sec, key, values, ConvertX.Int32(value));

            //Samples of graph
            sec = "AtEnd"; key = Resource1.SettingsAtEnd;
            values = "0~" + (trendData.m_iSamples == 0 ? "---" : trendData.m_iSamples.ToString());
            value = "0";
            AddConfigEntry(sec, key, values, ConvertX.Int32(value));

            //Scale on the left
            values = "0~---|";
            // Builds '0~---|1~name1|2~name2|' from the analog channel names, then drops the
            // trailing '|'; with no analog channels the list is just '0~---'.
            for (int i = 0; i < trendData.m_iChannelsAnalog; i++)
                values += string.Format("{0}~{1}|", i + 1, trendData.m_stNameAnalog[i]);
            values = values.Remove(values.Length - 1);
            // The combo index is the stored scale plus one, because entry 0 is '---': a stored 0
            // selects index 1, the first analog channel, and a stored -1 selects '---'.
            // keyOk_Click subtracts the one again.
            int scaleLeft = trendData.m_iScaleLeft + 1;
            sec = "LeftScale"; key = Resource1.SettingsLeftScale;
            AddConfigEntry(sec, key, values, scaleLeft);

            //Scale on the right
            int scaleRight = trendData.m_iScaleRight + 1;
            sec = "RightScale"; key = Resource1.SettingsRightScale;
            // The right scale reuses the same entry list as the left scale.
            AddConfigEntry(sec, key, values, scaleRight);

            //Time sampling values
            sec = "TimeScale"; key = Resource1.SettingsTimeScale;
            values = Resource1.EnumTimeScale;
            // Index 1 stands for absolute time and index 0 for the other mode, matching the == 1
            // check in keyOk_Click.
            value = trendData.m_bAbsTime ? "1" : "0";
            AddConfigEntry(sec, key, values, ConvertX.Int32(value));


            dataGridView.Columns.Add("Name", Resource1.ColName);
            dataGridView.Columns.Add("Visible", Resource1.ColVisible);
            dataGridView.Columns.Add("Title", Resource1.ColTitle);
            dataGridView.Columns.Add("Colour", Resource1.ColColour);
            dataGridView.Columns.Add("Min", Resource1.ColMin);
            dataGridView.Columns.Add("Max", Resource1.ColMax);

            //Analog
            for (int iChanA = 0; iChanA < trendData.m_iChannelsAnalog; iChanA++)
            {
                // Row labels are 'a1: ', 'a2: ' and so on for analog channels and 'd1: ' and so on
                // for digital ones; AddDataEntry recognises digital rows by the leading 'd'.
                string name = string.Format("a{0}: ", iChanA+1);
                AddDataEntry(name, trendData.m_stNameAnalog[iChanA], trendData.m_bVisibleAnalog[iChanA], 
                    trendData.m_tColorAnalog[iChanA], trendData.m_fAnalogMin[iChanA], trendData.m_fAnalogMax[iChanA]);
            }

            //Digital
            for(int iChanD = 0; iChanD < trendData.m_iChannelsDigital; iChanD++)
            {
                // Digital rows are added after all analog rows, so digital channel n sits in row
                // m_iChannelsAnalog + n, which keyOk_Click relies on. Their min and max are passed
                // as 0 and never shown.
                string name = string.Format("d{0}: ", iChanD + 1);
                AddDataEntry(name, trendData.m_stNameDigital[iChanD], trendData.m_bVisibleDigital[iChanD],
                    trendData.m_tColorDigital[iChanD], 0.0F, 0.0F);
            }

            configGridView.SetAutoSort(false);
            configGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        }

        /// <summary>
        /// Formats a millisecond count for display. Values strictly between 0 and 1000 stay in ms;
        /// all others become seconds rounded to one decimal, with midpoints rounded away from zero.
        /// For example, 250 gives '250 ms', 1250 becomes 1.25 s and gives '1.3 s', and 1000 gives
        /// '1 s'. The number is formatted with the current culture.
        /// </summary>
        string convertCycleTime(int cycle)
        {
            float cycleTime_s = cycle / 1000.0F;

            if (cycleTime_s < 1.0F && cycleTime_s > 0.0F)
                return cycle.ToString() + " ms";
            return Math.Round(Math.Round(cycleTime_s, 1, MidpointRounding.AwayFromZero), 1).ToString() + " s";
        }

        /// <summary>
        /// Add a new row with config data.
        /// </summary>
        /// <param name="name">Keyname</param>
        /// <param name="values">Text values for Type = combo</param>
        /// <param name="value">Initial value</param>
        void AddConfigEntry(string name, string text, string values, int value)
        {
            //Add a new row with the key
            DataGridViewRow r = configGridView.AddRow(name);

            //Setting (must be first, as row colour will otherwise override it)
            configGridView.SetCellBackColor(r.Index, "Setting", colorNormalBack);
            configGridView.SetCellForeColor(r.Index, "Setting", colorNormalFore);
            configGridView.SetCellReadOnly(r.Index, "Setting", true);
            configGridView.SetCellType(r.Index, "Setting", DataGridViewX.CellType.text);
            configGridView.SetCellText(r.Index, "Setting", text);

            //Value cell
            configGridView.SetCellBackColor(r.Index, "Value", colorEditableBack);
            configGridView.SetCellForeColor(r.Index, "Value", colorEditableFore);
            // Only the Value cell is editable. keyOk_Click reads its selection back by section
            // name ('Cycle', 'LeftScale', ...), so those names must match the ones the Load
            // handler passes in.
            configGridView.SetCellReadOnly(r.Index, "Value", false);
            configGridView.SetCellType(r.Index, "Value", DataGridViewX.CellType.combo);
            configGridView.SetCellComboEntries(r.Index, "Value", values);
            configGridView.SetCellCombo(r.Index, "Value", value);
        }

        /// <summary>
        /// Add a new row with data.
        /// </summary>
        /// <param name="name">Keyname</param>
        /// <param name="visible">visible from XML</param>
        void AddDataEntry(string rowname, string name, bool visible, System.Drawing.Color colour, float min, float max)
        {
            // only allow to edit analog data
            bool disable_edit = rowname.IndexOf('d') == 0;
            
            //Add a new row with the key
            DataGridViewRow r = dataGridView.AddRow(rowname);

            //Name (must be first, as row colour will otherwise override it)
            dataGridView.SetCellBackColor(r.Index, "Name", colorNormalBack);
            dataGridView.SetCellForeColor(r.Index, "Name", colorNormalFore);
            dataGridView.SetCellReadOnly(r.Index, "Name", true);
            dataGridView.SetCellType(r.Index, "Name", DataGridViewX.CellType.text);
            // Shows the row label and the original name together; the editable Title column holds
            // the name alone, and that is what keyOk_Click stores.
            dataGridView.SetCellText(r.Index, "Name", rowname + name);

            //Visible
            dataGridView.SetCellBackColor(r.Index, "Visible", colorEditableBack);
            dataGridView.SetCellForeColor(r.Index, "Visible", colorEditableFore);
            dataGridView.SetCellReadOnly(r.Index, "Visible", false);
            dataGridView.SetCellType(r.Index, "Visible", DataGridViewX.CellType.check);
            // The check box state becomes the channel's visibility in keyOk_Click.
            dataGridView.SetCellCheck(r.Index, "Visible", visible);

            //Title
            dataGridView.SetCellBackColor(r.Index, "Title", colorEditableBack);
            dataGridView.SetCellForeColor(r.Index, "Title", colorEditableFore);
            dataGridView.SetCellReadOnly(r.Index, "Title", false);
            dataGridView.SetCellType(r.Index, "Title", DataGridViewX.CellType.text);
            dataGridView.SetCellText(r.Index, "Title", name);

            //Colour
            dataGridView.SetCellBackColor(r.Index, "Colour", colour);
            // Background and text share the channel colour, so the ARGB number in the text is
            // hidden and the cell shows as a colour swatch. The cell is read-only and changes only
            // through the ColorDialog in dataGridSettings_CellClick.
            dataGridView.SetCellForeColor(r.Index, "Colour", colour);
            dataGridView.SetCellReadOnly(r.Index, "Colour", true);
            dataGridView.SetCellType(r.Index, "Colour", DataGridViewX.CellType.text);
            // ToArgb packs alpha, red, green and blue into a signed int; for example, opaque red
            // becomes -65536. keyOk_Click and the click handler rebuild the colour with
            // Color.FromArgb.
            dataGridView.SetCellText(r.Index, "Colour", colour.ToArgb().ToString());
            
            //min and max
            Color backColor = disable_edit ? colorNormalBack : colorEditableBack;    //white or yellow
            // Digital rows, whose label starts with 'd', get read-only white Min and Max cells
            // left blank, while analog rows get editable yellow cells holding the current limits.
            Color foreColor = disable_edit ? colorNormalFore : colorEditableFore;    //black
            //Min
            dataGridView.SetCellBackColor(r.Index, "Min", backColor);
            dataGridView.SetCellForeColor(r.Index, "Min", foreColor);
            dataGridView.SetCellReadOnly(r.Index, "Min", disable_edit);
            dataGridView.SetCellType(r.Index, "Min", DataGridViewX.CellType.text);
            dataGridView.SetCellText(r.Index, "Min", disable_edit ? "" : min.ToString());
            //Max
            dataGridView.SetCellBackColor(r.Index, "Max", backColor);
            dataGridView.SetCellForeColor(r.Index, "Max", foreColor);
            dataGridView.SetCellReadOnly(r.Index, "Max", disable_edit);
            dataGridView.SetCellType(r.Index, "Max", DataGridViewX.CellType.text);
            dataGridView.SetCellText(r.Index, "Max", disable_edit ? "" : max.ToString());

            dataGridView.SetAutoSort(false);
        }

        /// <summary>
        /// keyOk carries DialogResult.OK, so the form closes after this handler copies the grid
        /// contents back into trendData; Cancel skips this handler and leaves trendData as it was.
        /// </summary>
        void keyOk_Click(object sender, System.EventArgs e)
        {
            //----------------------------------------------
            //Get configGridView

            //Get the configuration values into the class variables
            trendData.m_iCycleTime = configGridView.GetCellCombo("Cycle", "Value");
            // Undoes the +1 offset from the Load handler, so combo index 0 ('---') becomes -1 and
            // index 1 becomes channel 0.
            trendData.m_iScaleLeft = configGridView.GetCellCombo("LeftScale", "Value") - 1;
            trendData.m_iScaleRight = configGridView.GetCellCombo("RightScale", "Value") - 1;
            trendData.m_bAbsTime = configGridView.GetCellCombo("TimeScale", "Value") == 1;

            //----------------------------------------------
            //Get dataGridView

            //Analog
            for (int iChanA = 0; iChanA < trendData.m_iChannelsAnalog; iChanA++)
            {
                // Analog channels are read by row position, which equals the channel index because
                // analog rows were added first and in order.
                trendData.m_stNameAnalog[iChanA] = dataGridView.GetCellText(iChanA, "Title");
                trendData.m_bVisibleAnalog[iChanA] = dataGridView.GetCellCheck(iChanA, "Visible");
                trendData.m_tColorAnalog[iChanA] = Color.FromArgb(Convert.ToInt32(dataGridView.GetCellText(iChanA, "Colour")));

                float minVal = ConvertX.Single(dataGridView.GetCellText(iChanA, "Min"), false);
                float maxVal = ConvertX.Single(dataGridView.GetCellText(iChanA, "Max"), false);

                //Force proper limits. If min == max, there would be a divide by zero in the chart calculations.
                if (minVal != maxVal)
                {
                    // When min and max are equal, for example both 0, neither is stored and the
                    // channel keeps its previous limits. Any other pair is accepted, including min
                    // above max.
                    trendData.m_fAnalogMin[iChanA] = minVal;
                    trendData.m_fAnalogMax[iChanA] = maxVal;
                }
            }

            //Digital
            for (int iChanD = 0; iChanD < trendData.m_iChannelsDigital; iChanD++)
            {
                int row = trendData.m_iChannelsAnalog + iChanD;      //Row with digital data
                trendData.m_stNameDigital[iChanD] = dataGridView.GetCellText(row, "Title");
                trendData.m_bVisibleDigital[iChanD] = dataGridView.GetCellCheck(row, "Visible");
                trendData.m_tColorDigital[iChanD] = Color.FromArgb(Convert.ToInt32(dataGridView.GetCellText(row, "Colour")));
            }
        }

        void dataGridSettings_CellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Column 3 matches the order in which the Load handler adds the columns (Name,
            // Visible, Title, Colour, ...); RowIndex is -1 for header clicks, which are ignored.
            if (e.ColumnIndex == 3 && e.RowIndex >= 0)    //Colum 3 is Colour 
            {
                String color_s = dataGridView.GetCellText(e.RowIndex, "Colour");
                Color dataColor = Color.FromArgb(Convert.ToInt32(color_s));
                ColorDialog colorDialog = new ColorDialog();
                // With AllowFullOpen set to false, the dialog offers its basic palette without the
                // custom colour editor.
                colorDialog.AllowFullOpen = false;
                colorDialog.Color = dataColor;
                //Open ColorDialog
                if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    //Set new colour
                    dataGridView.SetCellBackColor(e.RowIndex, "Colour", colorDialog.Color);
                    // The new colour reaches the cell only when the colour dialog returns OK, and
                    // it reaches trendData only when keyOk_Click later reads the cell text.
                    dataGridView.SetCellForeColor(e.RowIndex, "Colour", colorDialog.Color);
                    color_s = colorDialog.Color.ToArgb().ToString();
                    dataGridView.SetCellText(e.RowIndex, "Colour", color_s);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the components container when disposing, then lets Form release the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(RennedorTrendSettings));
            DataGridViewCellStyle dataGridViewCellStyle = 
                new System.Windows.Forms.DataGridViewCellStyle();
            this.keyOk = new System.Windows.Forms.Button();
            this.keyCancel = new System.Windows.Forms.Button();
            this.dataGridView = new ClassLib.DataGridViewX();
            this.configGridView = new ClassLib.DataGridViewX();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.configGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // keyOk
            // 
            this.keyOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.keyOk, "keyOk");
            this.keyOk.Name = "keyOk";
            this.keyOk.UseVisualStyleBackColor = true;
            this.keyOk.Click += new System.EventHandler(this.keyOk_Click);
            // 
            // keyCancel
            // 
            this.keyCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.keyCancel, "keyCancel");
            this.keyCancel.Name = "keyCancel";
            this.keyCancel.UseVisualStyleBackColor = true;
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.BackgroundColor = System.Drawing.Color.AliceBlue;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.ColumnWidthDefault = null;
            dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle;
            this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridView.EnableDragDrop = false;
            this.dataGridView.GridColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.SuppressDragSelection = false;
            this.dataGridView.SuppressSelectionColor = false;
            this.dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridSettings_CellClick);
            // 
            // configGridView
            // 
            this.configGridView.AllowUserToAddRows = false;
            this.configGridView.AllowUserToDeleteRows = false;
            this.configGridView.AllowUserToResizeRows = false;
            this.configGridView.BackgroundColor = System.Drawing.Color.Azure;
            this.configGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.configGridView.ColumnWidthDefault = null;
            this.configGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.configGridView.EnableDragDrop = false;
            resources.ApplyResources(this.configGridView, "configGridView");
            this.configGridView.MultiSelect = false;
            this.configGridView.Name = "configGridView";
            this.configGridView.RowHeadersVisible = false;
            this.configGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.configGridView.SuppressDragSelection = false;
            this.configGridView.SuppressSelectionColor = false;
            // 
            // RennedorTrendSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.keyCancel);
            this.Controls.Add(this.keyOk);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.configGridView);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RennedorTrendSettings";
            this.Load += new System.EventHandler(this.RennedorTrendSettings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.configGridView)).EndInit();
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds one combo row per setting, looked up by section name.
        /// </summary>
        private ClassLib.DataGridViewX configGridView;
        /// <summary>
        /// Holds the analog rows followed by the digital rows, looked up by position.
        /// </summary>
        private ClassLib.DataGridViewX dataGridView;
        private System.Windows.Forms.Button keyOk;
        private System.Windows.Forms.Button keyCancel;
    }
}
