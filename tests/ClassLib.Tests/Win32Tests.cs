/*
 * Checks the library's system helpers on a Linux host: the INI-style Profile, FormX remembering
 * its bounds, Dll loading a shared object, and the named event, mutex and semaphore wrappers. It
 * also covers the command and mailbox channels, TimerX and the serial port list. Cross-process
 * cases start a peer process with a verb and the object's name, then wait on the object with a
 * long timeout so the peer can act on it meanwhile. Names come fresh from
 * TestEnvironment.UniqueName each time, so that no object from another run is picked up.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ClassLib;
using Xunit;

public class ProfileTests
{
    [Fact]
    public void WritesAndReadsBackStringIntAndBool()
    {
        // Each value type is written and read through its own overload, and the type of the
        // default passed to ReadValue picks that overload.
        Profile profile = new Profile { filename = Path.Combine(TestEnvironment.NewFolder(), "a.ini") };
        Assert.True(profile.WriteValue("Main", "Name", "Logger 1"));
        Assert.True(profile.WriteValue("Main", "Count", -42));
        Assert.True(profile.WriteValue("Main", "Active", true));

        Assert.Equal("Logger 1", profile.ReadValue("Main", "Name", "x"));
        Assert.Equal(-42, profile.ReadValue("Main", "Count", 0));
        Assert.True(profile.ReadValue("Main", "Active", false));
    }

    [Fact]
    public void MissingFileSectionOrKeyGivesTheDefaultAndWritingReplaces()
    {
        string folder = TestEnvironment.NewFolder();
        Profile profile = new Profile { filename = Path.Combine(folder, "b.ini") };
        // Before any write the file does not exist, so both reads fall back to the default.
        Assert.Equal("none", profile.ReadValue("Main", "Name", "none"));
        Assert.Equal(7, profile.ReadValue("Main", "Count", 7));

        profile.WriteValue("Main", "Name", "first");
        profile.WriteValue("Other", "Count", "12 apples");
        // Section and key names match without regard to case. This write therefore replaces the
        // first one and leaves a single Name line in the file.
        profile.WriteValue("MAIN", "name", "second");
        Assert.Equal("second", profile.ReadValue("main", "NAME", "none"));
        // An integer read takes the leading number of "12 apples", giving 12.
        Assert.Equal(12, profile.ReadValue("Other", "Count", 0));
        Assert.Equal("none", profile.ReadValue("Missing", "Name", "none"));
        Assert.Equal("none", profile.ReadValue("Other", "Name", "none"));
        Assert.Equal(1, File.ReadAllLines(Path.Combine(folder, "b.ini")).Count(l => l.StartsWith("Name", StringComparison.OrdinalIgnoreCase)));

        // A Windows path in the file name.
        Profile windows = new Profile { filename = folder + "\\c.ini" };
        // A backslash in the file name is taken as a folder separator, so the file lands in the
        // same folder.
        windows.WriteValue("S", "K", 5);
        Assert.True(File.Exists(Path.Combine(folder, "c.ini")));
    }
}

/// <summary>A form of the host program, in another assembly than FormX.</summary>
public class HostForm : FormX
{
}

public class FormXTests
{
    [Fact]
    public void ReopensWhereItWasClosed()
    {
        // Other bounds each run, so that what an earlier run saved cannot pass for it.
        Random random = new Random();
        // The first form is placed manually so the random bounds stick. The second form uses the
        // default start position and must still open with the bounds the first had when it closed.
        Rectangle bounds = new Rectangle(random.Next(10, 300), random.Next(10, 200), random.Next(200, 300), 234);
        HostForm first = new HostForm { StartPosition = FormStartPosition.Manual };
        first.Show();
        first.Bounds = bounds;
        UI.Pump(100);
        first.Close();

        HostForm second = new HostForm();
        second.Show();
        UI.Pump(100);
        Assert.Equal(bounds, second.Bounds);
        second.Close();
    }
}

public class DllTests
{
    /// <summary>
    /// The delegate must match the native signature of abs, taking and returning an int.
    /// </summary>
    delegate int dgAbs(int value);

    [Fact]
    public void LoadsASharedObjectAndCallsAFunctionItResolves()
    {
        Dll dll = new Dll();
        // Before Load there is no library, so no function resolves and null comes back.
        Assert.Null(dll.ProcAddress(typeof(dgAbs), "abs"));
        Assert.True(dll.Load("libc.so.6"));
        dgAbs abs = (dgAbs)dll.ProcAddress(typeof(dgAbs), "abs");
        Assert.Equal(5, abs(-5));
        Assert.Null(dll.ProcAddress(typeof(dgAbs), "no_such_function"));
        Assert.False(dll.Load("/no/such/library.so"));
    }
}

public class SynchTests
{
    [Fact]
    public void EventSignalsAndTimesOut()
    {
        SynchEvent auto = new SynchEvent();
        Assert.True(auto.Create(false, false, TestEnvironment.UniqueName("evt")));
        // An auto-reset event starts unsignalled, and one SetEvent lets exactly one wait through
        // before it resets again.
        Assert.False(auto.WaitOne(50));
        auto.SetEvent();
        Assert.True(auto.WaitOne(0));
        Assert.False(auto.WaitOne(0));
        auto.Close();

        SynchEvent manual = new SynchEvent();
        // A manual-reset event created signalled stays signalled for every wait until ResetEvent
        // is called.
        manual.Create(true, true, null);
        Assert.True(manual.WaitOne(0));
        Assert.True(manual.WaitOne(0));
        manual.ResetEvent();
        Assert.False(manual.WaitOne(20));
        manual.Close();

        // Opening a name that nobody created fails.
        Assert.False(new SynchEvent().Open(TestEnvironment.UniqueName("missing")));
    }

    [Fact]
    public void EventCreatedTwiceIsOneObject()
    {
        string name = TestEnvironment.UniqueName("evt");
        SynchEvent a = new SynchEvent(), b = new SynchEvent(), c = new SynchEvent();
        a.Create(false, false, name);
        // Creating a name that already exists joins the existing event, so a set through c wakes
        // a.
        b.Create(false, false, name);
        Assert.True(c.Open(name));
        c.SetEvent();
        Assert.True(a.WaitOne(0));
        a.Close();
        b.Close();
        c.Close();
    }

    [Fact]
    public void EventIsSetByAnotherProcess()
    {
        string name = TestEnvironment.UniqueName("evt");
        SynchEvent e = new SynchEvent();
        e.Create(false, false, name);
        using (Process peer = Peer.Start("set-event", name))
        {
            Assert.True(e.WaitOne(10000));
            peer.WaitForExit();
            Assert.Equal(0, peer.ExitCode);
        }
        e.Close();
    }

    [Fact]
    public void MutexBelongsToItsThreadAndTimesOutWhileHeld()
    {
        SynchMutex mutex = new SynchMutex();
        Assert.True(mutex.Create(true, TestEnvironment.UniqueName("mtx")));
        bool otherGot = true, otherReleased = true;
        // The mutex is created owned by the test thread. Another thread can neither release it nor
        // take it within 50 ms.
        Thread other = new Thread(() => { otherReleased = mutex.Release(); otherGot = mutex.WaitOne(50); });
        other.Start();
        other.Join();
        Assert.False(otherReleased);
        Assert.False(otherGot);
        // The owner can take the mutex again, raising the count to two, so two releases succeed
        // and a third fails.
        Assert.True(mutex.WaitOne(0));
        Assert.True(mutex.Release());
        Assert.True(mutex.Release());
        Assert.False(mutex.Release());
        mutex.Close();
    }

    [Fact]
    public void MutexIsHeldByAnotherProcess()
    {
        string name = TestEnvironment.UniqueName("mtx"), held = TestEnvironment.UniqueName("evt");
        SynchMutex mutex = new SynchMutex();
        SynchEvent heldEvent = new SynchEvent();
        mutex.Create(false, name);
        heldEvent.Create(false, false, held);
        using (Process peer = Peer.Start("hold-mutex", name, held, "1000"))
        {
            // The peer signals the second event once it holds the mutex. With 1000 passed along, a
            // 100 ms wait fails, while a 10 s wait gets the mutex after the peer lets go.
            Assert.True(heldEvent.WaitOne(10000));
            Assert.False(mutex.WaitOne(100));
            Assert.True(mutex.WaitOne(10000));
            peer.WaitForExit();
            Assert.Equal(0, peer.ExitCode);
        }
        Assert.True(mutex.Release());
        mutex.Close();
        heldEvent.Close();
    }

    [Fact]
    public void MutexLeftByAnEndedProcessIsTaken()
    {
        string name = TestEnvironment.UniqueName("mtx"), held = TestEnvironment.UniqueName("evt");
        SynchMutex mutex = new SynchMutex();
        SynchEvent heldEvent = new SynchEvent();
        mutex.Create(false, name);
        heldEvent.Create(false, false, held);
        using (Process peer = Peer.Start("abandon-mutex", name, held))
        {
            Assert.True(heldEvent.WaitOne(10000));
            Assert.True(peer.WaitForExit(10000));
            Assert.Equal(0, peer.ExitCode);
        }
        // The peer ended while owning the mutex. The wait still reports success and leaves this
        // thread as the owner, which the release that follows confirms.
        Assert.True(mutex.WaitOne(5000));
        Assert.True(mutex.Release());
        mutex.Close();
        heldEvent.Close();
    }

    [Fact]
    public void SemaphoreCountsWithinItsMaximum()
    {
        string name = TestEnvironment.UniqueName("sem");
        SynchSemaphore semaphore = new SynchSemaphore();
        // The initial count is 1 with a maximum of 2. One wait takes it to 0 and the next fails;
        // two releases bring it to 2, and a third would pass the maximum.
        Assert.True(semaphore.Create(1, 2, name));
        Assert.True(semaphore.WaitOne(0));
        Assert.False(semaphore.WaitOne(30));
        Assert.True(semaphore.Release());
        Assert.True(semaphore.Release());
        Assert.False(semaphore.Release());

        SynchSemaphore again = new SynchSemaphore();
        // Creating an existing name opens it with its current count of 2 instead of the 0 asked
        // for, so the wait succeeds.
        Assert.True(again.Create(0, 5, name));
        Assert.True(again.WaitOne(0));
        again.Close();
        semaphore.Close();
    }

    [Fact]
    public void SemaphoreIsReleasedByAnotherProcess()
    {
        string name = TestEnvironment.UniqueName("sem");
        SynchSemaphore semaphore = new SynchSemaphore();
        semaphore.Create(0, 1, name);
        using (Process peer = Peer.Start("release-semaphore", name))
        {
            Assert.True(semaphore.WaitOne(10000));
            peer.WaitForExit();
            Assert.Equal(0, peer.ExitCode);
        }
        semaphore.Close();
    }
}

public class CommandTests
{
    static string Handler
    {
        // The handler shared object is expected beside the test assembly.
        get { return Path.Combine(Path.GetDirectoryName(typeof(CommandTests).Assembly.Location), "libtestcommand.so"); }
    }

    [Fact]
    public void ServerInAnotherProcessAnswersTheClient()
    {
        string name = TestEnvironment.UniqueName("cmd");
        using (Process peer = Peer.Start("command-server", name))
        {
            try
            {
                CommandClient client = new CommandClient();
                client.Open(name);
                // Echo answers with the number after # raised by one. Hello is unknown until the
                // handler is loaded, and after that it is answered with an exclamation mark.
                Assert.Equal("echo=abc#2", client.Command("echo=abc#1"));
                Assert.Equal("info=Process:" + peer.Id, client.Command("info=1"));
                Assert.Equal("Hello=unknown", client.Command("Hello=you"));
                Assert.Equal("load=done", client.Command("load=" + Handler));
                Assert.Equal("Hello=you!", client.Command("Hello=you"));
                Assert.Equal("exit=done", client.Command("exit=1"));
                Assert.True(peer.WaitForExit(10000));
            }
            finally
            {
                // The peer is killed if it has not exited, so a failed assert leaves no server
                // running.
                if (!peer.HasExited)
                    peer.Kill();
            }
        }
    }

    [Fact]
    public void ServerInTheSameProcessAnswersTheClient()
    {
        string name = TestEnvironment.UniqueName("cmd");
        CommandServer server = new CommandServer();
        Assert.True(server.Create(name, 4096));
        // The client's server field is set to the server object created in this process.
        CommandClient client = new CommandClient { server = server };
        client.Open(name);
        Assert.Equal("echo=x#6", client.Command("echo=x#5"));
        // An empty command is answered as an unknown empty key, and a library that cannot be
        // loaded is answered as an error.
        Assert.Equal("=unknown", client.Command(""));
        Assert.Equal("load=error", client.Command("load=/no/such.so"));
        Assert.Equal("load=done", client.Command("load=" + Handler));
        Assert.Equal("Hello=me!", client.Command("Hello=me"));
    }

    [Fact]
    public void MailboxChannelOfAMultiServer()
    {
        string name = TestEnvironment.UniqueName("mbx");
        MailboxServerOld server = new MailboxServerOld();
        // The callback answers each message in upper case, with the sending channel number
        // appended.
        server.CallbackText = (sender, text) => text.ToUpper() + "@" + sender.Channel;
        Assert.True(server.CreateMulti(name, 8192));
        server.Start();
        try
        {
            MailboxClientOld client = new MailboxClientOld();
            Assert.True(client.Check(name));
            Assert.False(client.Check(TestEnvironment.UniqueName("missing")));
            Assert.True(client.OpenChannel(name));
            // The first channel is named after the server plus .Channel#1, and it reports the size
            // the server was created with.
            Assert.Equal(name + ".Channel#1", client.GetName());
            Assert.Equal(8192, client.GetSize());
            Assert.Equal("HELLO@1", client.Command("hello"));
            // An empty message, then one as long as the channel, are answered too.
            Assert.Equal("@1", client.Command(""));
            // 8192 / 2 - 2 gives 4094 characters.
            string longest = new string('a', 8192 / 2 - 2);
            Assert.Equal(longest.ToUpper() + "@1", client.Command(longest));
            client.Close();
        }
        finally
        {
            server.Close();
        }
    }
}

public class TimerXTests
{
    [Fact]
    public void PeriodicTimerCallsBackOnTheCreatingThreadUntilStop()
    {
        TimerX timer = new TimerX();
        timer.Create(1);
        int ticks = 0, thread = -1;
        // The callback records how often it ran and on which thread.
        timer.callback = id => { ticks++; thread = Thread.CurrentThread.ManagedThreadId; };
        Assert.NotEqual(0, timer.Start(20));
        Assert.True(timer.IsRunning());
        // At 20 ms intervals, a 300 ms wait gives about 15 ticks; the range 3 to 30 leaves room
        // for scheduling.
        UI.Pump(300);
        timer.Stop();
        UI.Pump(60);
        // The count is taken 60 ms after Stop and must not grow during the next 200 ms.
        int stopped = ticks;
        UI.Pump(200);
        timer.Exit();

        Assert.InRange(stopped, 3, 30);
        Assert.Equal(stopped, ticks);
        Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
    }

    [Fact]
    public void SingleTimerCallsBackOnceAndElapsedMeasures()
    {
        TimerX timer = new TimerX();
        timer.Create(1);
        int ticks = 0;
        timer.callback = id => ticks++;
        timer.StartSingle(20);
        // A single-shot timer does not count as running.
        Assert.False(timer.IsRunning());
        UI.Pump(250);
        timer.Exit();
        Assert.Equal(1, ticks);

        // A new TimerX starts measuring at construction.
        TimerX watch = new TimerX();
        Thread.Sleep(60);
        Assert.InRange(watch.Elapsed(), 50, 5000);
        // Elapsed with a limit answers whether that much time has passed. A true answer restarts
        // the measurement, which the last assert shows by reading under 40 ms right after more
        // than 60 ms had passed.
        Assert.False(watch.Elapsed(5000));
        Assert.True(watch.Elapsed(50));
        Assert.InRange(watch.Elapsed(), 0, 40);
    }
}

public class EnumSerialTests
{
    static int[] MachinePorts()
    {
        // Serial devices that exist have a device entry under /sys/class/tty, and the port number
        // is the part of the name after ttyS.
        return Directory.GetFileSystemEntries("/sys/class/tty", "ttyS*")
            .Where(d => File.Exists(Path.Combine(d, "device")) || Directory.Exists(Path.Combine(d, "device")))
            .Select(d => int.Parse(Path.GetFileName(d).Substring(4))).OrderBy(n => n).ToArray();
    }

    [Fact]
    public void ListsThisMachinesPortsSortedByNumber()
    {
        EnumSerial.SerialPortInfo[] ports = EnumSerial.EnumPorts(true);
        // Port numbers are one above the tty number, so ttyS0 becomes COM1 at /dev/ttyS0.
        Assert.Equal(MachinePorts().Select(n => "COM" + (n + 1)), ports.Select(p => p.PortName));
        foreach (EnumSerial.SerialPortInfo p in ports)
        {
            Assert.Equal(string.Format("Communications Port ({0})", p.PortName), p.FriendlyName);
            Assert.Equal("/dev/ttyS" + (p.PortNumber - 1), p.DevicePath);
        }
    }

    [Fact]
    public void FixedListAlwaysStartsWithCom1ToCom8()
    {
        EnumSerial.SerialPortInfo[] ports = EnumSerial.EnumPortsFixed();
        // COM1 to COM8 always come first, whatever exists, and anything else found follows them
        // with a higher number.
        Assert.Equal(Enumerable.Range(1, 8).Select(n => "COM" + n), ports.Take(8).Select(p => p.PortName));
        Assert.All(ports.Skip(8), p => Assert.True(p.PortNumber > 8));
    }
}
