/*
 * Drives the trend settings dialog against a fresh TrendMemory. Show builds the dialog over that
 * data, shows it and hands back its two grids: the channel grid and the configuration grid. Each
 * test edits cells, presses OK or Cancel, and then checks the TrendMemory fields afterwards. The
 * colour test also answers the colour chooser that the dialog opens.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ClassLib;
using Xunit;

public class TrendSettingsTests
{
    static RennedorTrendSettings Show(TrendMemory data, out DataGridViewX grid, out DataGridViewX config)
    {
        // trendData is set before Show, since the grids are read right after it and the tests
        // expect them already filled from this data.
        RennedorTrendSettings dialog = new RennedorTrendSettings { trendData = data };
        dialog.Show();
        // Both grids are looked up by control name, and the tests index their cells by row number
        // and column name.
        grid = UI.Find<DataGridViewX>(dialog, "dataGridView");
        config = UI.Find<DataGridViewX>(dialog, "configGridView");
        return dialog;
    }

    [Fact]
    public void OkWritesTheEditsIntoTheTrendData()
    {
        TrendMemory data = new TrendMemory();
        string first = data.m_stNameAnalog[0];
        DataGridViewX grid, config;
        using (RennedorTrendSettings dialog = Show(data, out grid, out config))
        {
            // A default TrendMemory gives five rows in each grid. The channel grid holds three
            // analog rows followed by two digital ones, so row 3 is d1 and row 4 is d2.
            Assert.Equal(5, config.Rows.Count);
            Assert.Equal(5, grid.Rows.Count);
            Assert.Equal("Cycle", config.GetCellText(0, "Setting"));
            // A channel name shows as its tag, a colon and the stored title, so the first row
            // reads "a1: " followed by the first analog name.
            Assert.Equal("a1: " + first, grid.GetCellText(0, "Name"));
            grid.SetCellText(1, "Title", "Pressure");
            grid.SetCellCheck(1, "Visible", false);
            grid.SetCellText(1, "Min", "-5");
            grid.SetCellText(1, "Max", "50.5");
            // Combo cells are set by item index. The asserts below expect row 2 with index 3 to
            // store 2 and row 3 with index 0 to store -1, which is one less than the index in both
            // cases. Row 4 with index 1 is expected to turn m_bAbsTime on.
            config.SetCellCombo(2, "Value", 3);
            config.SetCellCombo(3, "Value", 0);
            config.SetCellCombo(4, "Value", 1);
            UI.Find<Button>(dialog, "keyOk").PerformClick();
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
        }
        // Row 0 was not edited, so its name must come back unchanged.
        Assert.Equal(first, data.m_stNameAnalog[0]);
        Assert.Equal("Pressure", data.m_stNameAnalog[1]);
        Assert.False(data.m_bVisibleAnalog[1]);
        Assert.Equal(-5f, data.m_fAnalogMin[1]);
        Assert.Equal(50.5f, data.m_fAnalogMax[1]);
        Assert.Equal(2, data.m_iScaleLeft);
        Assert.Equal(-1, data.m_iScaleRight);
        Assert.True(data.m_bAbsTime);
    }

    /// <summary>An answer that picks the colour in Mono's colour dialog and presses its OK button.</summary>
    static System.Action<Form> Pick(Color color)
    {
        return form =>
        {
            // The form handed in is the chooser's window. Its private owner field holds the object
            // that has the selected-colour panel and the OK button, and both are reached by field
            // name.
            object owner = form.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            ((Panel)UI.Field(owner, "selectedColorPanel")).BackColor = color;
            ((Button)UI.Field(owner, "okButton")).PerformClick();
        };
    }

    [Fact]
    public void ColourCellOpensTheColourDialogAndKeepsTheChoice()
    {
        TrendMemory data = new TrendMemory();
        DataGridViewX grid, config;
        Color chosen = Color.FromArgb(255, 10, 200, 30);
        using (RennedorTrendSettings dialog = Show(data, out grid, out config))
        {
            // Column 3 of row 4 is the colour cell of the second digital channel, which is why the
            // result lands in m_tColorDigital[1].
            UI.Modal(() => UI.Call(dialog, "dataGridSettings_CellClick", grid, new DataGridViewCellEventArgs(3, 4)), Pick(chosen));
            // The cell keeps the colour as its ARGB integer written as text, and it also paints
            // its background with that colour.
            Assert.Equal(chosen.ToArgb().ToString(), grid.GetCellText(4, "Colour"));
            Assert.Equal(chosen, grid.Rows[4].Cells["Colour"].Style.BackColor);
            UI.Find<Button>(dialog, "keyOk").PerformClick();
        }
        Assert.Equal(chosen.ToArgb(), data.m_tColorDigital[1].ToArgb());
    }

    [Fact]
    public void DigitalRowsFollowTheAnalogRowsAndEqualLimitsAreKept()
    {
        TrendMemory data = new TrendMemory();
        DataGridViewX grid, config;
        using (RennedorTrendSettings dialog = Show(data, out grid, out config))
        {
            Assert.Equal("d1: Digital 1", grid.GetCellText(3, "Name"));
            // Digital rows have no limits: Min is empty and Max is read-only, while analog rows
            // stay editable.
            Assert.Equal("", grid.GetCellText(3, "Min"));
            Assert.True(grid.Rows[3].Cells["Max"].ReadOnly);
            Assert.False(grid.Rows[0].Cells["Max"].ReadOnly);
            // The first configuration row is shown as "---".
            Assert.Equal("---", config.Rows[0].Cells["Value"].FormattedValue);

            grid.SetCellText(3, "Title", "Pump");
            grid.SetCellText(0, "Min", "7");
            grid.SetCellText(0, "Max", "7");
            // Cancel leaves the data as it was, but the dialog stays usable, so the OK press that
            // follows still writes the pending title.
            UI.Find<Button>(dialog, "keyCancel").PerformClick();
            Assert.Equal("Digital 1", data.m_stNameDigital[0]);

            UI.Find<Button>(dialog, "keyOk").PerformClick();
        }
        Assert.Equal("Pump", data.m_stNameDigital[0]);
        // Setting both Min and Max to 7 is not taken: the defaults 0 and 300 remain after OK.
        Assert.Equal(0f, data.m_fAnalogMin[0]);
        Assert.Equal(300f, data.m_fAnalogMax[0]);
    }
}
