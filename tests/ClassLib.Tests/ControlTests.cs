/*
 * xUnit tests drive the library's WinForms controls and helpers without a running application:
 * value-mapped list and combo boxes, the recent-files and save-on-close logic of RennedorDocument,
 * line splitting and drawing in PrintDocumentX, range-mapped scroll bars, owner info and delayed
 * load in FormX, and progress marshalling in BackgroundWorkerX and Delay. Modal message boxes and
 * dialogs are answered through UI.Modal, whose returned list the tests count, and UI.Pump runs the
 * message loop so timers and posted callbacks get to run. TestEnvironment supplies fresh folders
 * so file-based tests do not see each other's files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ClassLib;
using Xunit;

public class ListBoxXTests
{
    [Fact]
    public void SelectedValueIsTheValueOfTheSelectedItem()
    {
        ListBoxX list = new ListBoxX();
        list.Add(10, "ten");
        list.Add(20, "twenty");
        list.Add(30, "thirty");
        // -1 stands for no selection, both before any item is chosen and after Clear.
        Assert.Equal(-1, list.SelectedValue);
        // Setting SelectedValue selects the item added with that value; moving SelectedIndex
        // changes the value with it.
        list.SelectedValue = 20;
        Assert.Equal(20, list.SelectedValue);
        list.SelectedIndex = 2;
        Assert.Equal(30, list.SelectedValue);
        list.Clear();
        Assert.Equal(-1, list.SelectedValue);
    }
}

public class RennedorDocumentTests
{
    static RennedorDocument Document(ToolStripMenuItem menu)
    {
        // OnOpenDocument = File.Exists makes an open succeed only for files that exist, which the
        // test uses to force a failed open.
        return new RennedorDocument
        {
            tFormMain = new HostForm(),
            toolStrip = menu,
            enableRecentFileMenu = true,
            OnOpenDocument = File.Exists,
        };
    }

    static ToolStripMenuItem FileMenu()
    {
        ToolStripMenuItem menu = new ToolStripMenuItem("File");
        menu.DropDownItems.Add(new ToolStripMenuItem("Open"));
        // The separator is named because the recent-file entries go in before it, as the expected
        // menu below shows.
        menu.DropDownItems.Add(new ToolStripSeparator { Name = "toolStripSeparatorExit" });
        menu.DropDownItems.Add(new ToolStripMenuItem("Exit"));
        return menu;
    }

    [Fact]
    public void RecentFilesComeBackAsTheyWereShown()
    {
        string folder = TestEnvironment.NewFolder();
        string[] files = new[] { "a.txt", "b.txt", "c.txt" }.Select(f => Path.Combine(folder, f)).ToArray();
        foreach (string file in files)
            File.WriteAllText(file, "");

        RennedorDocument before = Document(FileMenu());
        foreach (string file in files)
            Assert.True(before.MenuOpen(file));
        // Reopening a file already listed must not add a second entry.
        Assert.True(before.MenuOpen(files[0]));
        File.Delete(files[2]);
        // The failed open of the deleted c.txt removes it from the list, leaving a.txt then b.txt.
        Assert.False(before.MenuOpen(files[2]));
        Assert.Equal(new[] { files[0], files[1] }, before.recentFiles);

        ToolStripMenuItem menu = FileMenu();
        RennedorDocument after = Document(menu);
        // after never saw before's opens, so Init must reload the list from storage outside both
        // objects; it also rebuilds the menu with entries numbered from 1 and a separator ahead of
        // them.
        after.Init();
        Assert.Equal(before.recentFiles, after.recentFiles);
        Assert.Equal(new[] { "Open", "", "1  " + files[0], "2  " + files[1], "", "Exit" },
            menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
    }
}

public class RennedorDocumentCloseTests
{
    [Fact]
    public void ClosingAsksUntilTheDocumentIsSaved()
    {
        bool saves = false;
        // The lambda reads the captured local, so later assignments to saves change what each save
        // returns.
        RennedorDocument document = new RennedorDocument { tFormMain = new HostForm(), OnSaveDocument = name => saves };
        document.SetModified(true);
        // Yes, then Save As is cancelled: the document stays open.
        Assert.Single(UI.Modal(() => Assert.False(document.CanClose()), UI.Close(DialogResult.Yes)));

        // A failed save keeps the document modified and open.
        document.stDocName = Path.Combine(TestEnvironment.NewFolder(), "doc.txt");
        // With stDocName set, MenuSave calls OnSaveDocument directly, which returns false and
        // leaves the document modified.
        Assert.False(document.MenuSave());
        Assert.Single(UI.Modal(() => Assert.False(document.CanClose()), UI.Close(DialogResult.Yes)));

        // A good save closes it, whatever became of the earlier Save As.
        saves = true;
        Assert.Single(UI.Modal(() => Assert.True(document.CanClose()), UI.Close(DialogResult.Yes)));
        // The good save cleared the modified flag, so CanClose no longer asks and needs no
        // UI.Modal around it.
        Assert.True(document.CanClose());
    }
}

public class PrintDocumentXTests
{
    [Fact]
    public void SplitLinesFitsTheWidthAndDrawStringPrintsThem()
    {
        using (Bitmap page = new Bitmap(850, 1100))
        using (Graphics graphics = Graphics.FromImage(page))
        using (Font font = new Font(FontFamily.GenericSansSerif, 10f))
        {
            graphics.Clear(Color.White);
            PrintPageEventArgs e = new PrintPageEventArgs(graphics, new Rectangle(100, 100, 600, 900), new Rectangle(0, 0, 850, 1100), null);
            PrintDocumentX document = new PrintDocumentX();
            string text = string.Join(" ", Enumerable.Repeat("several words of text", 20)) + " Averyveryveryveryveryverylongwordthatfitsnowhere end";

            // The width and pixel checks below take 10 and 60 as percent of the 600-pixel margin
            // width: 10% puts the line at x = 100 + 60 = 160, and 60% minus 10% gives a 300-pixel
            // line.
            string[] lines = document.SplitLines(e, 10, 60, text, font);
            Assert.True(lines.Length > 5);
            // Splitting the lines at spaces again must give back every word in order, so no word
            // is lost, merged or cut.
            Assert.Equal(text.Split(' '), lines.SelectMany(l => l.Split(' ')));
            Assert.Contains("Averyveryveryveryveryverylongwordthatfitsnowhere", lines);
            // Only lines with a space are held to the width, because the lone overlong word cannot
            // fit and is kept whole on its own line.
            foreach (string line in lines.Where(l => l.Contains(' ')))
                Assert.True(graphics.MeasureString(line, font).Width <= 300, line);
            // CRLF forces a break, and an empty line between two breaks is kept as an empty
            // string.
            Assert.Equal(new[] { "one", "", "two" }, document.SplitLines(e, 0, 100, "one\r\n\r\ntwo", font));

            StringFormat format = new StringFormat();
            int count = document.GetLineCount(e, font, format);
            // GetLineCount is how many lines fit the margin height, and it must hold all the split
            // lines.
            Assert.True(count >= lines.Length);
            for (int i = 0; i < lines.Length; i++)
                document.DrawString(e, i, 10, 60, lines[i], font, format);
            // Some dark pixel must appear in the first line's band: x from 160 across 300 pixels,
            // y from the top margin down 40 pixels.
            Assert.True(Enumerable.Range(160, 300).Any(x => Enumerable.Range(100, 40).Any(y => page.GetPixel(x, y).R < 128)));
        }
    }
}

public class ScrollAndComboTests
{
    [Fact]
    public void ComboBoxXMapsValuesAndTexts()
    {
        ComboBoxX combo = new ComboBoxX();
        combo.Add(5, "five");
        combo.Add(7, "seven");
        Assert.Equal(-1, combo.SelectedValue);
        combo.SelectedValue = 7;
        Assert.Equal("seven", combo.SelectedItem);
        Assert.Equal(7, combo.SelectedValue);
        combo.Clear();
        Assert.Empty(combo.Items);
    }

    [Fact]
    public void ComboCellParsesItsValueTextList()
    {
        DataGridViewComboBoxCellX cell = new DataGridViewComboBoxCellX();
        // Entries are value~text pairs split by |; "2~" with empty text and "x" without a ~ are
        // dropped, so only values 0 and 1 exist and SetValue(2) fails.
        cell.Add("0~Relative|1~Absolute|2~|x");
        Assert.Equal(new object[] { "Relative", "Absolute" }, cell.Items.Cast<object>());
        Assert.Equal(-1, cell.GetValue());
        Assert.Equal("", cell.GetValueText());
        Assert.True(cell.SetValue(1));
        Assert.Equal(1, cell.GetValue());
        Assert.Equal("Absolute", cell.GetValueText());
        Assert.False(cell.SetValue(2));
        cell.Add(9, "Nine");
        Assert.True(cell.SetValue(9));

        // A non-numeric value shows one message, answered here with Ignore.
        List<string> messages = UI.Modal(() => cell.Add("a~Bad"), UI.Close(DialogResult.Ignore));
        Assert.Single(messages);
        cell.Clear();
        Assert.Empty(cell.Items);
        Assert.Equal(-1, cell.GetValue());
    }

    [Fact]
    public void HorizontalBarMapsItsRange()
    {
        HScrollBarX bar = new HScrollBarX();
        // With range 1000 to 3000 and a page of 100, the highest reachable value is 3000 - 100 =
        // 2900, so SetValue(5000) clamps there and IsRight turns true.
        bar.SetRange(1000, 3000, 100);
        Assert.Equal(1000, bar.GetValue(bar.Value));
        Assert.False(bar.IsRight);
        bar.SetValue(5000);
        Assert.Equal(2900, bar.GetValue(bar.Value));
        Assert.True(bar.IsRight);
        // Input below the range clamps to the raw position 0.
        bar.SetValue(-5);
        Assert.Equal(0, bar.Value);
        bar.SetValue(2000);
        Assert.Equal(2000, bar.GetValue(bar.Value));
        // A page of 20 is wider than the 0 to 10 range, leaving nothing to scroll, so the bar
        // disables itself.
        bar.SetRange(0, 10, 20);
        Assert.False(bar.Enabled);
    }

    [Fact]
    public void VerticalBarIsInverted()
    {
        // The vertical bar is upside down: Value 0 at the top means the highest value, 500 - 50 =
        // 450, and the bottom means 0.
        VScrollBarX bar = new VScrollBarX();
        bar.SetRange(0, 500, 50);
        bar.SetValue(500);
        Assert.Equal(0, bar.Value);
        Assert.Equal(450, bar.GetValue(), 6);
        bar.SetValue(-10);
        // Maximum + 1 - LargeChange is the largest Value a WinForms scroll bar reaches by
        // scrolling, here the position of value 0.
        Assert.Equal(bar.Maximum + 1 - bar.LargeChange, bar.Value);
        Assert.Equal(0, bar.GetValue(), 6);
        bar.SetValue(200);
        // GetValue returns a fraction, so the round trip is compared to three decimal places.
        Assert.Equal(200, bar.GetValue(), 3);
    }
}

public class FormXParentTests
{
    class Owner : FormX
    {
        public object received;
        public override object GetInfo(object arg) { return arg + "!"; }
        public override object SetInfo(object arg) { received = arg; return true; }
    }

    [Fact]
    public void ParentInfoGoesThroughTheOwnerAndLoadDelayedFiresOnce()
    {
        using (Owner owner = new Owner())
        using (FormX child = new FormX())
        {
            // Without an Owner, GetParentInfo has nobody to ask and returns null.
            Assert.Null(child.GetParentInfo("x"));
            child.Owner = owner;
            Assert.Equal("x!", child.GetParentInfo("x"));
            Assert.Equal(true, child.SetParentInfo(42));
            Assert.Equal(42, owner.received);

            Panel panel = new Panel();
            Button button = new Button();
            panel.Controls.Add(button);
            child.Controls.Add(panel);
            // GetParentForm walks up from a nested control to its form; a form has no parent form
            // of its own, so it gives null.
            Assert.Same(child, FormX.GetParentForm(button));
            Assert.Null(FormX.GetParentForm(child));

            int fired = 0;
            child.LoadDelayed += e => fired++;
            child.Show();
            Assert.True(child.isLoaded);
            // LoadDelayed comes after Show returns, so the loop must be pumped; a count of exactly
            // one shows it does not repeat.
            UI.Pump(400);
            Assert.Equal(1, fired);
            child.Close();
            Assert.True(child.isClosed);
        }
    }
}

public class WorkerTests
{
    [Fact]
    public void ProgressReachesItsHandlersOnTheCreatingThread()
    {
        SynchronizationContext old = SynchronizationContext.Current;
        // BackgroundWorker raises progress through the context current at RunWorkerAsync, so a
        // WinForms context here routes every handler back to this thread; the finally restores the
        // old context for later tests.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        try
        {
            int thread = Thread.CurrentThread.ManagedThreadId;
            List<string> seen = new List<string>();
            // Each call records its thread and its arguments, with null written as "null".
            BackgroundWorkerX.ProgressChangedEventHandlerX record = (sender, args) =>
                seen.Add((Thread.CurrentThread.ManagedThreadId == thread ? "ui " : "other ") + string.Join(",", args.Select(a => a ?? "null")));
            bool done = false;
            BackgroundWorkerX worker = new BackgroundWorkerX();
            worker.OnProgressRange = record;
            worker.OnProgressStep = record;
            worker.OnProgressPos = record;
            worker.OnProgressMessage = record;
            worker.OnProgressClose = record;
            worker.DoWork += (sender, e) =>
            {
                worker.ProgressRange(1, 10);
                worker.ProgressStep();
                worker.ProgressPos(5);
                worker.ProgressMessage("{0} of {1}", 5, 10);
                // With null as the argument list, the format string is passed on as it stands.
                worker.ProgressMessage("{0} stays", null);
                worker.ProgressClose();
            };
            worker.RunWorkerCompleted += (sender, e) => done = true;
            worker.RunWorkerAsync();
            // PumpUntil keeps the message loop running so the posted progress and completion
            // callbacks can run on this thread.
            Assert.True(UI.PumpUntil(() => done && seen.Count == 6));
            Assert.Equal(new[] { "ui 1,10", "ui ", "ui 5", "ui 5 of 10", "ui {0} stays", "ui null,null" }, seen);
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(old);
        }
    }

    [Fact]
    public void DelayCallsBackOnce()
    {
        int calls = 0;
        // The Delay is not stored anywhere, yet its callback still runs once during the 200 ms
        // pump.
        new Delay(20, () => calls++);
        UI.Pump(200);
        Assert.Equal(1, calls);
    }
}
