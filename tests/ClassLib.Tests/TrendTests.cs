/*
 * Exercises TrendMemory, the TrendForm viewer and the language switch through logger files made on
 * the fly. The static Trend class is the shared setup. Export builds a small trend of three
 * samples and writes it to disk, and Open creates the viewer window the way a caller would.
 * OpenFile loads a file into the viewer by calling its private handler, and Close takes the form's
 * idle handlers off Application.Idle and resets the thread cultures. Every viewer test pairs Open
 * with Close in a finally block, so that this state does not carry over into later tests.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ClassLib;
using Xunit;

/// <summary>The trend viewer as the example opens it, and logger files made through TrendMemory.</summary>
public static class Trend
{
    public static TrendForm Open()
    {
        TrendMemory memory = new TrendMemory();
        // The 100 passed to Create is kept as it stands. CreateWindow does not hand back the form,
        // so the form is picked up as the newest TrendForm among the open forms.
        memory.Create(100);
        memory.CreateWindow(null);
        TrendForm form = Application.OpenForms.OfType<TrendForm>().Last();
        UI.Pump(50);
        return form;
    }

    /// <summary>Closes the window and takes its idle handlers off the message loop.</summary>
    public static void Close(TrendForm form)
    {
        form.Close();
        // A delegate built for the same target and method compares equal to the one the form
        // added, so removing it takes the form's own handler off Application.Idle. Without this,
        // the static event would keep a reference to the disposed form.
        Application.Idle -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), form, "IconToolHandle");
        Application.Idle -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), form, "StatusBarEventHandle");
        form.Dispose();
        // The cultures go back to invariant so that a language picked in one test does not shape
        // the formatting in the next test.
        Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
    }

    /// <summary>Creates a trend, cycles three samples and exports them under that type text.</summary>
    public static string Export(string path, string type = "Test logger\n")
    {
        TrendMemory memory = new TrendMemory();
        memory.Create(100);
        // Three cycles record samples. Analog 1 is set to 1.5, 2.5 and 3.5, analog 3 stays at
        // -0.25, and digital 2 toggles 0, 1, 0. The import tests read back the last of these
        // values.
        for (int i = 0; i < 3; i++)
        {
            memory.m_fAnalog[0] = 1.5f + i;
            memory.m_fAnalog[2] = -0.25f;
            memory.m_sDigital[1] = (short)(i % 2);
            memory.Cycle();
        }
        // Zero is the success code. The type text becomes the file's first line, and its trailing
        // newline is gone after import, as m_stName shows.
        Assert.Equal(0, memory.fnSimTrendExportTrendByType(path, type));
        return path;
    }

    public static void OpenFile(TrendForm form, string path)
    {
        UI.Call(form, "OpenFileHandle", path);
        UI.Pump(50);
    }
}

public class TrendMemoryTests
{
    [Fact]
    public void ExportsAndImportsALoggerFile()
    {
        string path = Trend.Export(Path.Combine(TestEnvironment.NewFolder(), "log.lbi"));
        TrendMemory memory = new TrendMemory();
        memory.Create(100);
        // Import is followed by GetSettings before any fields are read, and the asserts below rely
        // on both calls.
        Assert.Equal(0, memory.fnSimTrendImport(path));
        memory.GetSettings();

        Assert.Equal("Test logger", memory.m_stName);
        Assert.Equal(3, memory.m_iSamples);
        Assert.Equal(1000, memory.m_iCycle);
        Assert.Equal(3, memory.m_iChannelsAnalog);
        Assert.Equal(2, memory.m_iChannelsDigital);
        Assert.Equal("Analog 1", memory.m_stNameAnalog[0]);
        Assert.Equal("Digital 2", memory.m_stNameDigital[1]);
        // 3.5 and 0 are the values from the third and last cycle in Export.
        Assert.Equal(3.5f, memory.m_fAnalog[0]);
        Assert.Equal(-0.25f, memory.m_fAnalog[2]);
        Assert.Equal(0, memory.m_sDigital[1]);

        string again = Path.Combine(TestEnvironment.NewFolder(), "again.csv");
        Assert.Equal(0, memory.fnSimTrendExport(again));
        // Everything after the first line must match, so an .lbi written by the type export and a
        // .csv written by the plain export share the same body.
        Assert.Equal(File.ReadAllLines(path).Skip(1), File.ReadAllLines(again).Skip(1));
    }

    [Fact]
    public void FileErrorsGiveTheCodesTrendFormKnows()
    {
        string folder = TestEnvironment.NewFolder();
        TrendMemory memory = new TrendMemory();
        memory.Create(100);
        // A trend with no cycled samples fails to export with -3. A missing file gives 2 and a
        // missing folder gives 3.
        Assert.Equal(-3, memory.fnSimTrendExport(Path.Combine(folder, "empty.csv")));
        Assert.Equal(2, memory.fnSimTrendImport(Path.Combine(folder, "missing.csv")));
        Assert.Equal(3, memory.fnSimTrendImport(Path.Combine(folder, "no", "such", "folder.csv")));

        string bad = Path.Combine(folder, "bad.csv");
        // A value that is not a number and a file with only one line are both treated as malformed
        // and give -1.
        File.WriteAllText(bad, "name\nTime;Analog 1\nms;A\n0;not a number\n");
        Assert.Equal(-1, memory.fnSimTrendImport(bad));
        File.WriteAllText(bad, "just one line\n");
        Assert.Equal(-1, memory.fnSimTrendImport(bad));
    }

    [Fact]
    public void ConfigAndGetSettingsKeepTheColours()
    {
        TrendMemory memory = new TrendMemory();
        memory.Create(100);
        memory.m_tColorAnalog[1] = Color.FromArgb(10, 20, 30);
        memory.m_tColorDigital[0] = Color.FromArgb(200, 100, 0);
        memory.m_stNameAnalog[1] = "Pressure";
        memory.m_fAnalogMax[1] = 12.5f;
        memory.m_iScaleRight = 2;
        // Config followed by GetSettings must round-trip the colours, names, limits and the right
        // scale.
        memory.Config();
        memory.GetSettings();

        Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), memory.m_tColorAnalog[1].ToArgb());
        Assert.Equal(Color.FromArgb(200, 100, 0).ToArgb(), memory.m_tColorDigital[0].ToArgb());
        Assert.Equal("Pressure", memory.m_stNameAnalog[1]);
        Assert.Equal(12.5f, memory.m_fAnalogMax[1]);
        Assert.Equal(2, memory.m_iScaleRight);
    }

    [Fact]
    public void ChangeCycleTakesAnIndexIntoTheCycleTable()
    {
        TrendMemory memory = new TrendMemory();
        memory.Create(100);
        Assert.Equal(1000, memory.fnSimTrendGetCycle());
        // ChangeCycle takes an index, not milliseconds. Index 0 gives 100 ms and index 7 gives
        // 20000 ms, while 8 is past the end of the eight-entry table.
        memory.ChangeCycle(0);
        Assert.Equal(100, memory.fnSimTrendGetCycle());
        memory.ChangeCycle(7);
        Assert.Equal(20000, memory.fnSimTrendGetCycle());
        Assert.Throws<IndexOutOfRangeException>(() => memory.ChangeCycle(8));
    }

    [Fact]
    public void CopyImportsThroughTheLoadedLibrary()
    {
        string path = Trend.Export(Path.Combine(TestEnvironment.NewFolder(), "log.csv"));
        TrendMemory memory = new TrendMemory();
        memory.Create(100);
        // The copy is built from a memory that has already run Create, and it is used without a
        // Create call of its own.
        TrendMemory copy = new TrendMemory(memory);
        Assert.Equal(0, copy.fnSimTrendImport(path));
        copy.GetSettings();
        Assert.Equal(3, copy.m_iSamples);
    }

    [Fact]
    public void CloneCopiesTheSettingsButNotTheSamples()
    {
        TrendMemory memory = new TrendMemory();
        memory.m_stNameAnalog[0] = "Flow";
        memory.m_bAbsTime = true;
        memory.m_fAnalog[0] = 4.5f;
        memory.m_stName = "SN 1";
        // Clone takes the names and display options but leaves samples at zero and m_stName null.
        // Its name arrays are separate from the original's, as the last assert checks.
        TrendMemory clone = memory.Clone();

        Assert.Equal("Flow", clone.m_stNameAnalog[0]);
        Assert.True(clone.m_bAbsTime);
        Assert.Equal(0f, clone.m_fAnalog[0]);
        Assert.Null(clone.m_stName);
        clone.m_stNameAnalog[0] = "Other";
        Assert.Equal("Flow", memory.m_stNameAnalog[0]);
    }
}

public class TrendFormTests
{
    [Fact]
    public void OpensAnExportedLoggerFile()
    {
        string folder = TestEnvironment.NewFolder();
        string path = Trend.Export(Path.Combine(folder, "log.csv"));
        TrendForm form = Trend.Open();
        try
        {
            Assert.Equal("Trend Viewer", form.Text);
            // Loading through the menu sets the title to the file name. It also sets the status
            // bar to the full path and to the device name taken from the file's first line.
            Assert.Empty(UI.Modal(UI.Item(form, "OptionLoadLogfileToolStripMenuItem").PerformClick, UI.ChooseFile(path)));
            UI.Pump(50);
            Assert.Equal("Trend Viewer - log.csv", form.Text);
            Assert.Equal("File: " + path, UI.Item(form, "toolStripStatusLabelOpenedFile").Text);
            Assert.Contains("(SN: Test logger)", UI.Item(form, "toolStripStatusLabelDeviceName").Text);

            string[] names = null, samples = null;
            // The properties dialog is read and then closed with Cancel, so the trend stays as
            // loaded.
            UI.Modal(() => UI.Item(form, "OptionPropertiesToolStripMenuItem").PerformClick(), dialog =>
            {
                names = UI.Find<DataGridViewX>(dialog, "dataGridView").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Name"].Value).ToArray();
                samples = UI.Find<DataGridViewX>(dialog, "configGridView").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Value"].FormattedValue).ToArray();
                dialog.DialogResult = DialogResult.Cancel;
            });
            Assert.Equal(new[] { "a1: Analog 1", "a2: Analog 2", "a3: Analog 3", "d1: Digital 1", "d2: Digital 2" }, names);
            // Row 1 of the configuration grid is the sample count, which is three from Export.
            Assert.Equal("3", samples[1]);

            string exported = Path.Combine(folder, "exported.lbi");
            // Saving as .lbi writes the same body as the source file, and importing that file
            // switches the title to its name.
            Assert.Empty(UI.Modal(UI.Item(form, "OptionSaveLogfileToolStripMenuItem").PerformClick, UI.ChooseFile(exported)));
            Assert.Equal(File.ReadAllLines(path).Skip(1), File.ReadAllLines(exported).Skip(1));
            Assert.Empty(UI.Modal(UI.Item(form, "toolStripButtonImport").PerformClick, UI.ChooseFile(exported)));
            UI.Pump(50);
            Assert.Equal("Trend Viewer - exported.lbi", form.Text);
        }
        finally
        {
            Trend.Close(form);
        }
    }

    [Fact]
    public void ToolsFollowTheLoadedTrend()
    {
        string path = Trend.Export(Path.Combine(TestEnvironment.NewFolder(), "log.csv"));
        TrendForm form = Trend.Open();
        try
        {
            ToolStripItem copy = UI.Item(form, "OptionCopyToClipboardToolStripMenuItem");
            ToolStripMenuItem cursor = (ToolStripMenuItem)UI.Item(form, "OptionActivateCursorToolStripMenuItem");
            ToolStripItem connect = UI.Item(form, "OptionConnectToolStripMenuItem");
            ToolStripItem import = UI.Item(form, "toolStripButtonImportBin");
            // Copy needs a loaded trend, while connect and binary import stay disabled with or
            // without a file.
            Assert.False(copy.Enabled);
            Assert.False(connect.Enabled || import.Enabled);

            Trend.OpenFile(form, path);
            Assert.True(copy.Enabled);
            Assert.False(connect.Enabled || import.Enabled);
            copy.PerformClick();
            UI.Item(form, "OptionResetZoomToolStripMenuItem").PerformClick();
            // The cursor item toggles its check mark on each press.
            cursor.PerformClick();
            UI.Pump(50);
            Assert.True(cursor.Checked);
            cursor.PerformClick();
            UI.Pump(50);
            Assert.False(cursor.Checked);

            // New file drops the samples, disables copying again and restores the bare title.
            UI.Item(form, "OptionNewFileToolStripMenuItem").PerformClick();
            UI.Pump(50);
            Assert.False(copy.Enabled);
            Assert.Equal(0, form.tMemory.fnSimTrendGetSamples());
            Assert.Equal("Trend Viewer", form.Text);
        }
        finally
        {
            Trend.Close(form);
        }
    }

    [Fact]
    public void MissingOrMalformedFileGivesTheMessage()
    {
        string folder = TestEnvironment.NewFolder();
        string bad = Path.Combine(folder, "bad.csv");
        File.WriteAllText(bad, "only a name\n");
        TrendForm form = Trend.Open();
        try
        {
            // A missing file and a file with only a name line each give their own message.
            Assert.Equal(new[] { "The file could not be located." },
                UI.Modal(() => Trend.OpenFile(form, Path.Combine(folder, "missing.csv")), UI.Close(DialogResult.OK)));
            Assert.Equal(new[] { "The loaded file includes incorrect data. Please verify your file." },
                UI.Modal(() => Trend.OpenFile(form, bad), UI.Close(DialogResult.OK)));
        }
        finally
        {
            Trend.Close(form);
        }
    }

    [Fact]
    public void TextFileOpensInATextWindow()
    {
        string path = Path.Combine(TestEnvironment.NewFolder(), "notes.txt");
        File.WriteAllText(path, "first line\nsecond line");
        TrendForm form = Trend.Open();
        try
        {
            // A .txt file is not loaded as a trend. It opens in a text window titled with its
            // path, showing its contents unchanged.
            UI.Modal(UI.Item(form, "OptionLoadLogfileToolStripMenuItem").PerformClick, UI.ChooseFile(path));
            RennedorTextDialog window = Application.OpenForms.OfType<RennedorTextDialog>().Single();
            Assert.Equal(path, window.Text);
            Assert.Equal("first line\nsecond line", UI.Find<RichTextBox>(window, "richTextBox").Text);
            Assert.True(window.Visible);
            window.Close();
        }
        finally
        {
            Trend.Close(form);
        }
    }
}

public class LanguageTests
{
    [Fact]
    public void LanguageSwitchTurnsTheViewerAndSurvivesReopening()
    {
        TrendForm form = Trend.Open();
        try
        {
            // Switching language relabels the menus and the title at once and checks the chosen
            // item. A dialog created afterwards also comes up in that language.
            UI.Item(form, "germanToolStripMenuItem").PerformClick();
            Assert.Equal("Datei", UI.Item(form, "MenuFileToolStripMenuItem").Text);
            Assert.Equal("Gerät wählen...", UI.Item(form, "OptionOpenChooseDeviceToolStripMenuItem").Text);
            Assert.Equal("Trendanzeige", form.Text);
            Assert.True(((ToolStripMenuItem)UI.Item(form, "germanToolStripMenuItem")).Checked);
            using (FTPConnectionDialog dialog = new FTPConnectionDialog())
                Assert.Equal("FTP-Anmeldung", dialog.Text);

            UI.Item(form, "frenchToolStripMenuItem").PerformClick();
            Assert.Equal("Fichier", UI.Item(form, "MenuFileToolStripMenuItem").Text);
            // The language choice is kept across windows, so a new viewer opens in French.
            Trend.Close(form);

            form = Trend.Open();
            Assert.Equal("Fichier", UI.Item(form, "MenuFileToolStripMenuItem").Text);
            UI.Item(form, "englishToolStripMenuItem").PerformClick();
            Assert.Equal("File", UI.Item(form, "MenuFileToolStripMenuItem").Text);
        }
        finally
        {
            // English is set again in any case, so the next test sees English labels.
            UI.Item(form, "englishToolStripMenuItem").PerformClick();
            Trend.Close(form);
        }
    }

    [Fact]
    public void OpeningALoggerFileWritesACopyInTheChosenLanguage()
    {
        string folder = TestEnvironment.NewFolder();
        string path = Trend.Export(Path.Combine(folder, "log.csv"), "Digital inputs rig 3, Time in ms\n");
        TrendForm form = Trend.Open();
        try
        {
            UI.Item(form, "germanToolStripMenuItem").PerformClick();
            // Opening a logger file writes a translated copy beside it, named with the language
            // code before the extension. The first line is kept, the header row is translated, and
            // the data rows are copied as they are.
            Trend.OpenFile(form, path);
            string[] german = File.ReadAllLines(Path.Combine(folder, "log.de.csv"));
            Assert.Equal("Digital inputs rig 3, Time in ms", german[0]);
            Assert.Equal("Zeit;Analog 1;Analog 2;Analog 3;Digital 1;Digital 2", german[1]);
            Assert.Equal(File.ReadAllLines(path).Skip(2), german.Skip(2));

            UI.Item(form, "frenchToolStripMenuItem").PerformClick();
            Trend.OpenFile(form, path);
            string[] french = File.ReadAllLines(Path.Combine(folder, "log.fr.csv"));
            Assert.Equal("Digital inputs rig 3, Time in ms", french[0]);
            Assert.Equal("Temps;Analogique 1;Analogique 2;Analogique 3;Numérique 1;Numérique 2", french[1]);

            UI.Item(form, "englishToolStripMenuItem").PerformClick();
            Trend.OpenFile(form, path);
            // In English the copy matches the source line for line.
            Assert.Equal(File.ReadAllLines(path), File.ReadAllLines(Path.Combine(folder, "log.en.csv")));
        }
        finally
        {
            UI.Item(form, "englishToolStripMenuItem").PerformClick();
            Trend.Close(form);
        }
    }

    [Fact]
    public void BinaryFileExportsNothing()
    {
        string folder = TestEnvironment.NewFolder();
        string path = Path.Combine(folder, "log.lbi");
        // A small binary file is saved under an .lbi name. Translating it must write no copy, so
        // the folder holds only the original.
        File.WriteAllBytes(path, new byte[] { 1, 0, 2, 84, 105, 109, 101 });
        RennedorLanguage.TranslateAndExportFile(path);
        Assert.Equal(new[] { path }, Directory.GetFiles(folder));
    }
}
