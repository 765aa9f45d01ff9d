using System.Windows.Forms;
using ClassLib;
using Xunit;

public class TrendSettingsTests
{
    static RennedorTrendSettings Show(TrendMemory data, out DataGridViewX grid, out DataGridViewX config)
    {
        RennedorTrendSettings dialog = new RennedorTrendSettings { trendData = data };
        dialog.Show();
        grid = UI.Find<DataGridViewX>(dialog, "dataGridView");
        config = UI.Find<DataGridViewX>(dialog, "configGridView");
        return dialog;
    }

    [Fact]
    public void OkWritesTheEditsIntoTheTrendData()
    {
        TrendMemory data = new TrendMemory();
        DataGridViewX grid, config;
        using (RennedorTrendSettings dialog = Show(data, out grid, out config))
        {
            Assert.Equal(5, config.Rows.Count);
            Assert.Equal(5, grid.Rows.Count);
            grid.SetCellText(1, "Title", "Pressure");
            grid.SetCellCheck(1, "Visible", false);
            grid.SetCellText(1, "Min", "-5");
            grid.SetCellText(1, "Max", "50.5");
            config.SetCellCombo(2, "Value", 3);
            config.SetCellCombo(3, "Value", 0);
            config.SetCellCombo(4, "Value", 1);
            UI.Find<Button>(dialog, "keyOk").PerformClick();
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
        }
        Assert.Equal("Pressure", data.m_stNameAnalog[1]);
        Assert.False(data.m_bVisibleAnalog[1]);
        Assert.Equal(-5f, data.m_fAnalogMin[1]);
        Assert.Equal(50.5f, data.m_fAnalogMax[1]);
        Assert.Equal(2, data.m_iScaleLeft);
        Assert.Equal(-1, data.m_iScaleRight);
        Assert.True(data.m_bAbsTime);
    }

    [Fact]
    public void DigitalRowsFollowTheAnalogRowsAndEqualLimitsAreKept()
    {
        TrendMemory data = new TrendMemory();
        DataGridViewX grid, config;
        using (RennedorTrendSettings dialog = Show(data, out grid, out config))
        {
            Assert.Equal("d1: Digital 1", grid.GetCellText(3, "Name"));
            Assert.Equal("", grid.GetCellText(3, "Min"));
            Assert.True(grid.Rows[3].Cells["Max"].ReadOnly);
            Assert.False(grid.Rows[0].Cells["Max"].ReadOnly);
            Assert.Equal("---", config.Rows[0].Cells["Value"].FormattedValue);

            grid.SetCellText(3, "Title", "Pump");
            grid.SetCellText(0, "Min", "7");
            grid.SetCellText(0, "Max", "7");
            UI.Find<Button>(dialog, "keyCancel").PerformClick();
            Assert.Equal("Digital 1", data.m_stNameDigital[0]);

            UI.Find<Button>(dialog, "keyOk").PerformClick();
        }
        Assert.Equal("Pump", data.m_stNameDigital[0]);
        Assert.Equal(0f, data.m_fAnalogMin[0]);
        Assert.Equal(300f, data.m_fAnalogMax[0]);
    }
}
