/*
 * xUnit tests drive the FTP device dialogs and the main TrendForm against an FtpServer fixture,
 * calling private click handlers and build methods by name through UI.Call and answering each
 * modal window with a UI.Modal answer. Device wraps the steps the Device menu takes: filling and
 * confirming the add dialog, typing the password into the login dialog and picking a device from
 * the device list. Each device keeps its settings in its own data folder under
 * TestEnvironment.Root, and TestEnvironment.UniqueName keeps devices made by different tests
 * apart. The tests cover adding, validating, renaming, deleting, fetching logger files and keeping
 * or dropping a connection session.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClassLib;
using ClassLib.Utils;
using Xunit;

/// <summary>The device dialogs, driven as TrendForm's Device menu drives them.</summary>
public static class Device
{
    public static string Folder(string name)
    {
        // Edit, rename and delete are checked by looking at this folder and the LogTool.ini inside
        // it.
        return Path.Combine(TestEnvironment.Root, "TrendViewer", "data", name);
    }

    public static void Fill(FTPEditDeviceDialog dialog, string name, string address, string user, string description = "")
    {
        UI.Find<TextBox>(dialog, "FTPEditDeviceDialogTextFieldDeviceName").Text = name;
        UI.Find<TextBox>(dialog, "FTPEditDeviceDialogTextFieldIPAddress").Text = address;
        UI.Find<TextBox>(dialog, "FTPEditDeviceDialogTextFieldUsername").Text = user;
        UI.Find<TextBox>(dialog, "FTPEditDeviceDialogTextFieldDescription").Text = description;
    }

    /// <summary>Presses OK; returns the messages it shows.</summary>
    public static string[] Ok(FTPEditDeviceDialog dialog)
    {
        // The private OK handler is invoked directly and every message box it opens is closed with
        // OK; an empty result means the entries passed validation.
        return UI.Modal(() => UI.Call(dialog, "FTPEditDeviceDialogButtonOK_Click", null, EventArgs.Empty), UI.Close(DialogResult.OK)).ToArray();
    }

    /// <summary>Adds a device through the add dialog; returns its name.</summary>
    public static string Add(string address, string description = "")
    {
        string name = TestEnvironment.UniqueName("device");
        using (FTPEditDeviceDialog add = new FTPEditDeviceDialog())
        {
            // The dialog is set up for adding before its fields are filled in.
            UI.Call(add, "BuildAddDialog");
            Fill(add, name, address, FtpServer.User, description);
            Assert.Empty(Ok(add));
            Assert.Equal(DialogResult.OK, add.DialogResult);
        }
        return name;
    }

    /// <summary>
    /// An answer that types the password into the login dialog and presses Connect; with cancel,
    /// it then cancels the dialog, which stays open when the device can't be reached.
    /// </summary>
    public static Action<Form> Login(string password, bool cancel = false)
    {
        return form =>
        {
            UI.Find<TextBox>(form, "FTPConnectionDialogTextFieldPassword").Text = password;
            try
            {
                // The finally sets Cancel even when the click throws or leaves the dialog open, so
                // the dialog ends either way.
                UI.Find<Button>(form, "FTPConnectionDialogButtonConnect").PerformClick();
            }
            finally
            {
                if (cancel)
                    form.DialogResult = DialogResult.Cancel;
            }
        };
    }

    /// <summary>An answer that selects the device in the device list and presses the button.</summary>
    public static Action<Form> Choose(string name, string button)
    {
        return form =>
        {
            ListView list = UI.Find<ListView>(form, "FTPDeviceDialogListViewDevices");
            // Single demands exactly one entry with that name, which the unique device names
            // ensure.
            list.Items.Cast<ListViewItem>().Single(i => i.Text == name).Selected = true;
            UI.Call(form, button + "_Click", null, EventArgs.Empty);
        };
    }
}

public class FtpTests : IClassFixture<FtpServer>
{
    readonly FtpServer server;

    public FtpTests(FtpServer server)
    {
        this.server = server;
    }

    [Fact]
    public void FileDialogFetchesALoggerFile()
    {
        // Export writes a log into the server's Logger folder, giving the file dialog a file to
        // list.
        string log = Trend.Export(Path.Combine(server.Folder, "Logger", "log.csv"));
        UserSession session = new UserSession(server.Address, FtpServer.User, FtpServer.Password, TestEnvironment.UniqueName("device"));
        using (FTPFileDialog dialog = new FTPFileDialog(session))
        {
            DialogResult result = DialogResult.None;
            // Pressing OK fetches the file without any message.
            Assert.Empty(UI.Modal(() => result = dialog.ShowDialog(), form => UI.Find<Button>(form, "FTPFileDialogButtonOK").PerformClick()));
            Assert.Equal(DialogResult.OK, result);
            // The file lands in the local folder of the session's device name, under its own name.
            Assert.Equal(Path.Combine(Device.Folder(session.LocalDeviceName), "log.csv"), Path.GetFullPath(dialog.GetLoadingLoggerFilePath()));
            Assert.Equal(File.ReadAllText(log), File.ReadAllText(dialog.GetLoadingLoggerFilePath()));
        }
    }

    [Fact]
    public void FileDialogWithAWrongPasswordSaysSoAndFetchesNothing()
    {
        UserSession session = new UserSession(server.Address, FtpServer.User, "wrong", TestEnvironment.UniqueName("device"));
        using (FTPFileDialog dialog = new FTPFileDialog(session))
        {
            DialogResult result = DialogResult.None;
            // Listing fails on a bad login: after the one message the dialog ends with Cancel and
            // the path stays InvalidFilePath.
            Assert.Equal(new[] { "Cannot list the logger files of the device." },
                UI.Modal(() => result = dialog.ShowDialog(), UI.Close(DialogResult.OK)));
            Assert.Equal(DialogResult.Cancel, result);
            Assert.Equal(dialog.InvalidFilePath, dialog.GetLoadingLoggerFilePath());
        }
    }

    [Fact]
    public void AddReportsWhatIsMissingOrInUse()
    {
        string existing = Device.Add(server.Address);
        using (FTPEditDeviceDialog add = new FTPEditDeviceDialog())
        {
            UI.Call(add, "BuildAddDialog");
            Device.Fill(add, "x", "", "");
            // All problems go into one message, each on its own line starting with "- ".
            Assert.Equal(new[] { "\n- The device address is not valid.\n- The user name must not be empty." }, Device.Ok(add));
            Device.Fill(add, TestEnvironment.UniqueName("device"), "logger.example.com", "user");
            // logger.example.com is rejected as an address even with name and user filled in.
            Assert.Equal(new[] { "\n- The device address is not valid." }, Device.Ok(add));
            Device.Fill(add, "", server.Address, "user");
            Assert.Equal(new[] { "\n- The device name must not be empty." }, Device.Ok(add));
            Device.Fill(add, existing, server.Address, "user");
            // A name taken by an existing device is reported, and the dialog is not closed with
            // OK.
            Assert.Equal(new[] { "\n- The device name " + existing + " is already in use." }, Device.Ok(add));
            Assert.NotEqual(DialogResult.OK, add.DialogResult);
        }

        // The earlier successful add wrote name, address and user name to the Device section of
        // LogTool.ini in the device's folder.
        string ini = Path.Combine(Device.Folder(existing), "LogTool.ini");
        Profile profile = new Profile { filename = ini };
        Assert.Equal(existing, profile.ReadValue("Device", "Name", ""));
        Assert.Equal(server.Address, profile.ReadValue("Device", "Address", ""));
        Assert.Equal(FtpServer.User, profile.ReadValue("Device", "Username", ""));
    }

    [Fact]
    public void ClosedAddDialogIsDisposedAndChecksNoMore()
    {
        using (FTPDeviceDialog devices = new FTPDeviceDialog())
        {
            Form add = null;
            Button ok = null;
            UI.Modal(() => UI.Call(devices, "FTPDeviceDialogButtonAdd_Click", null, EventArgs.Empty),
                f => { add = f; ok = UI.Find<Button>(f, "FTPEditDeviceDialogButtonOK"); f.DialogResult = DialogResult.Cancel; });
            Assert.True(add.IsDisposed);
            ok.Enabled = true;
            UI.Pump(20);
            // The button stays enabled through the pump, so nothing on the disposed dialog
            // re-checks its fields.
            Assert.True(ok.Enabled);
        }
    }

    [Fact]
    public void EditRenamesAndKeepsTheDescriptionAndDeleteRemoves()
    {
        // A multi-line description checks that line breaks survive being stored and read back.
        string description = "first line" + Environment.NewLine + "second line";
        string name = Device.Add(server.Address, description);
        string renamed = TestEnvironment.UniqueName("renamed");
        using (FTPEditDeviceDialog edit = new FTPEditDeviceDialog(new UserSession(server.Address, FtpServer.User, "", name)))
        {
            UI.Call(edit, "BuildEditDialog");
            Assert.Equal(description, UI.Find<TextBox>(edit, "FTPEditDeviceDialogTextFieldDescription").Text);
            UI.Find<TextBox>(edit, "FTPEditDeviceDialogTextFieldDeviceName").Text = renamed;
            Assert.Empty(Device.Ok(edit));
        }
        // Renaming moves the device's data, so the old folder is gone.
        Assert.False(Directory.Exists(Device.Folder(name)));
        using (FTPEditDeviceDialog info = new FTPEditDeviceDialog(new UserSession(server.Address, FtpServer.User, "", renamed)))
        {
            UI.Call(info, "BuildInformationDialog");
            TextBox text = UI.Find<TextBox>(info, "FTPEditDeviceDialogTextFieldDescription");
            Assert.Equal(description, text.Text);
            Assert.True(text.ReadOnly);
        }

        using (FTPDeviceDialog devices = new FTPDeviceDialog())
        {
            devices.Show();
            // Delete asks for confirmation, answered with Yes.
            UI.Modal(() => Device.Choose(renamed, "FTPDeviceDialogButtonDelete")(devices), UI.Close(DialogResult.Yes));
            Assert.False(Directory.Exists(Device.Folder(renamed)));
            Assert.DoesNotContain(renamed, UI.Find<ListView>(devices, "FTPDeviceDialogListViewDevices").Items.Cast<ListViewItem>().Select(i => i.Text));
        }
    }

    [Fact]
    public void SessionIsKeptWhileTheDeviceAnswersAndDroppedWhenItFails()
    {
        // A private server is used so it can be stopped partway without touching the class
        // fixture.
        using (FtpServer device = new FtpServer())
        {
            Trend.Export(Path.Combine(device.Folder, "Logger", "log.csv"));
            string name = Device.Add(device.Address);
            TrendForm form = Trend.Open();
            try
            {
                Action<Form> password = Device.Login(FtpServer.Password);
                Action<Form> wrongPassword = Device.Login("wrong", true);
                Action<Form> fetch = f => UI.Find<Button>(f, "FTPFileDialogButtonOK").PerformClick();
                ToolStripItem choose = UI.Item(form, "OptionOpenChooseDeviceToolStripMenuItem");
                ToolStripItem connect = UI.Item(form, "OptionConnectToolStripMenuItem");

                // A wrong password gives one connection message, and the cancel then closes the
                // login dialog.
                Assert.Equal(new[] { "Cannot connect to the device. Check the address, the user name and the password." },
                    UI.Modal(choose.PerformClick, Device.Choose(name, "FTPDeviceDialogButtonConnect"), wrongPassword, UI.Close(DialogResult.OK)));
                Assert.Empty(UI.Modal(choose.PerformClick, Device.Choose(name, "FTPDeviceDialogButtonConnect"), password, fetch));
                UI.Pump(50);
                // The status bar shows the device name and the serial number the server reports.
                Assert.Equal("Device: " + name + "  (SN: Test logger)", UI.Item(form, "toolStripStatusLabelDeviceName").Text);
                Assert.Equal("Trend Viewer - log.csv", form.Text);

                // Kept: Device > Connect does not ask for the password.
                Form first = null;
                // With the session kept, Connect opens the file dialog at once instead of the
                // login dialog.
                Assert.Empty(UI.Modal(connect.PerformClick, f => { first = f; fetch(f); }));
                Assert.IsType<FTPFileDialog>(first);

                // A local file, then the device fails: the session is dropped and the next try asks again.
                Trend.OpenFile(form, Trend.Export(Path.Combine(TestEnvironment.NewFolder(), "local.csv")));
                // Stopping the server makes the next Connect fail even with the kept session.
                device.Dispose();
                UI.Pump(50);
                Assert.Equal(new[] { "Cannot connect to the device. Check the address, the user name and the password." },
                    UI.Modal(connect.PerformClick, UI.Close(DialogResult.OK)));
                UI.Pump(50);
                // The failed connect drops the session and disables Connect; loading a local file
                // afterwards does not enable it again.
                Assert.False(connect.Enabled);
                string after = Trend.Export(Path.Combine(TestEnvironment.NewFolder(), "after.csv"));
                Assert.Empty(UI.Modal(UI.Item(form, "OptionLoadLogfileToolStripMenuItem").PerformClick, UI.ChooseFile(after)));
                UI.Pump(50);
                Assert.Equal("Trend Viewer - after.csv", form.Text);
                Assert.False(connect.Enabled);
                // Choosing the device again starts from the login dialog, cancelled at once.
                UI.Modal(choose.PerformClick, Device.Choose(name, "FTPDeviceDialogButtonConnect"), f => { first = f; f.DialogResult = DialogResult.Cancel; });
                Assert.IsType<FTPConnectionDialog>(first);
            }
            finally
            {
                Trend.Close(form);
            }
        }
    }

    [Fact]
    public void MistypedAddressSaysItCannotConnectAndTheViewerGoesOn()
    {
        // An address with a space passes the add dialog, since Add asserts no messages, but
        // connecting to it fails.
        string name = Device.Add("127.0.0.1 21740");
        TrendForm form = Trend.Open();
        try
        {
            Assert.Equal(new[] { "Cannot connect to the device. Check the address, the user name and the password." },
                UI.Modal(UI.Item(form, "OptionOpenChooseDeviceToolStripMenuItem").PerformClick,
                    Device.Choose(name, "FTPDeviceDialogButtonConnect"), Device.Login(FtpServer.Password, true), UI.Close(DialogResult.OK)));
            UI.Pump(50);
            // After the failed connect the main form stays open with Connect disabled.
            Assert.True(form.Visible);
            Assert.False(UI.Item(form, "OptionConnectToolStripMenuItem").Enabled);
        }
        finally
        {
            Trend.Close(form);
        }
    }
}
