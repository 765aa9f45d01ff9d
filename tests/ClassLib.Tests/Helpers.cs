using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.CSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: AssemblyFixture(typeof(TestEnvironment))]

/// <summary>
/// Once for the whole run: the device folder's variable points at a folder of this machine, and
/// WinForms installs no synchronization context on the test threads.
/// </summary>
public class TestEnvironment
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "classlib-tests-" + Process.GetCurrentProcess().Id);

    public TestEnvironment()
    {
        Directory.CreateDirectory(Root);
        Environment.SetEnvironmentVariable("USERPROFILE", Root);
        WindowsFormsSynchronizationContext.AutoInstall = false;
    }

    /// <summary>A new empty folder under the run's root.</summary>
    public static string NewFolder()
    {
        string path = Path.Combine(Root, Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    public static string UniqueName(string prefix)
    {
        return prefix + "." + Guid.NewGuid().ToString("N");
    }
}

/// <summary>Drives the WinForms parts: pumping messages, answering modal windows, private members.</summary>
public static class UI
{
    /// <summary>Processes messages for the given time, the idle handlers included.</summary>
    public static void Pump(int milliseconds)
    {
        Stopwatch watch = Stopwatch.StartNew();
        do
        {
            Application.DoEvents();
            Application.RaiseIdle(EventArgs.Empty);
            Thread.Sleep(5);
        } while (watch.ElapsedMilliseconds < milliseconds);
    }

    /// <summary>Processes messages until the condition holds or 10 seconds have passed.</summary>
    public static bool PumpUntil(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition() && watch.ElapsedMilliseconds < 10000)
        {
            Application.DoEvents();
            Thread.Sleep(5);
        }
        return condition();
    }

    /// <summary>
    /// Runs action while a WinForms timer answers each modal window it opens, in turn, with the
    /// next answer; a window left without an answer is closed with Cancel, so nothing hangs.
    /// Returns the texts of the message boxes that were shown.
    /// </summary>
    public static List<string> Modal(Action action, params Action<Form>[] answers)
    {
        List<string> messages = new List<string>();
        HashSet<Form> seen = new HashSet<Form>();
        int next = 0;
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Modal || !form.Visible || seen.Contains(form))
                    continue;
                seen.Add(form);
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                    messages.Add((string)text.GetValue(form));
                Action<Form> answer = next < answers.Length ? answers[next++] : f => f.DialogResult = DialogResult.Cancel;
                // Later, so that an answer may itself open a modal window.
                form.BeginInvoke(answer, form);
            }
        };
        timer.Start();
        try
        {
            action();
        }
        finally
        {
            timer.Stop();
            timer.Dispose();
        }
        return messages;
    }

    /// <summary>An answer that closes the window with the given result.</summary>
    public static Action<Form> Close(DialogResult result)
    {
        return form => form.DialogResult = result;
    }

    public static T Find<T>(Control parent, string name) where T : Control
    {
        return (T)parent.Controls.Find(name, true).Single();
    }

    /// <summary>The menu or tool strip item of that name anywhere in the form.</summary>
    public static ToolStripItem Item(Form form, string name)
    {
        foreach (ToolStrip strip in form.Controls.OfType<ToolStrip>())
        {
            ToolStripItem item = FindItem(strip.Items, name);
            if (item != null)
                return item;
        }
        throw new ArgumentException(name);
    }

    static ToolStripItem FindItem(ToolStripItemCollection items, string name)
    {
        foreach (ToolStripItem item in items)
        {
            if (item.Name == name)
                return item;
            ToolStripMenuItem menu = item as ToolStripMenuItem;
            ToolStripItem found = menu == null ? null : FindItem(menu.DropDownItems, name);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>Calls a private or internal method, as the program's own event wiring does.</summary>
    public static object Call(object target, string method, params object[] args)
    {
        MethodInfo info = target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
        try
        {
            return info.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    public static object Field(object target, string field)
    {
        for (Type type = target.GetType(); ; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (info != null)
                return info.GetValue(target);
        }
    }

    /// <summary>An answer that types the path into Mono's file dialog and presses Open or Save.</summary>
    public static Action<Form> ChooseFile(string path)
    {
        return form =>
        {
            object dialog = Field(form, "owner");
            ((ComboBox)Field(dialog, "fileNameComboBox")).Text = path;
            ((Button)Field(dialog, "openSaveButton")).PerformClick();
        };
    }
}

/// <summary>
/// A second process for the jobs that work between processes: a small program built from source
/// beside the tests, so that it loads the same ClassLib.dll and stand-ins.
/// </summary>
public static class Peer
{
    const string Source = @"
using System;
using System.Threading;
using ClassLib;

static class PeerProgram
{
    static int Main(string[] a)
    {
        switch (a[0])
        {
            case ""set-event"":
            {
                SynchEvent e = new SynchEvent();
                if (!e.Open(a[1])) return 1;
                e.SetEvent();
                return 0;
            }
            case ""hold-mutex"":
            {
                SynchMutex m = new SynchMutex();
                SynchEvent held = new SynchEvent();
                if (!m.Open(a[1]) || !held.Open(a[2]) || !m.WaitOne(5000)) return 1;
                held.SetEvent();
                Thread.Sleep(int.Parse(a[3]));
                return m.Release() ? 0 : 2;
            }
            case ""abandon-mutex"":
            {
                SynchMutex m = new SynchMutex();
                SynchEvent held = new SynchEvent();
                if (!m.Open(a[1]) || !held.Open(a[2]) || !m.WaitOne(5000)) return 1;
                held.SetEvent();
                return 0;
            }
            case ""release-semaphore"":
            {
                SynchSemaphore s = new SynchSemaphore();
                if (!s.Open(a[1])) return 1;
                return s.Release() ? 0 : 2;
            }
            case ""command-server"":
            {
                CommandServer server = new CommandServer();
                if (!server.Create(a[1], 4096)) return 1;
                server.Start();
                return 0;
            }
        }
        return 3;
    }
}";

    static string program;

    /// <summary>Starts the peer with these arguments.</summary>
    public static Process Start(params string[] args)
    {
        if (program == null)
        {
            string folder = Path.GetDirectoryName(typeof(ClassLib.SynchEvent).Assembly.Location);
            CompilerParameters options = new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(folder, "ClassLibTestPeer.exe") };
            options.ReferencedAssemblies.Add("System.dll");
            options.ReferencedAssemblies.Add(Path.Combine(folder, "ClassLib.dll"));
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(options, Source);
            Assert.Empty(results.Errors);
            program = results.PathToAssembly;
        }
        ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + program + "\" " + string.Join(" ", args)) { UseShellExecute = false };
        return Process.Start(info);
    }
}

/// <summary>
/// An FTP server on this machine that plays the device: pyftpdlib serving a folder with a Logger
/// subfolder, user "logger", password "secret".
/// </summary>
public sealed class FtpServer : IDisposable
{
    public const string User = "logger";
    public const string Password = "secret";
    public readonly string Folder = TestEnvironment.NewFolder();
    public readonly int Port;
    readonly Process process;

    public string Address { get { return "127.0.0.1:" + Port; } }

    public FtpServer()
    {
        Directory.CreateDirectory(Path.Combine(Folder, "Logger"));
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        process = Process.Start(new ProcessStartInfo("/usr/bin/python3",
            string.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -d \"{1}\" -u {2} -P {3}", Port, Folder, User, Password))
        { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
        process.ErrorDataReceived += (sender, e) => { };
        process.BeginErrorReadLine();
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < 10000)
        {
            try
            {
                using (new TcpClient("127.0.0.1", Port))
                    return;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        throw new InvalidOperationException("the FTP server did not start");
    }

    public void Dispose()
    {
        if (!process.HasExited)
            process.Kill();
        process.WaitForExit();
    }
}
