/*
 * Tests for the parts that talk to devices and store their data: the Modbus client, the online
 * server client, the online value database and the plant simulation. The Modbus and online tests
 * start or connect to a server, open channels by port, write values and read them back through
 * different function codes and number formats. The database tests create a file, add lines,
 * devices, items and time-stamped values, reopen the file and export it as text. The plant test
 * drives the simulated motor cycle by cycle and traces its position and process value.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using ClassLib;
using Xunit;

public class ModbusTests
{
    [Fact]
    public void WritesAndReadsTheDeviceBanks()
    {
        // The server is started before Connect. Opening the same port twice returns the same
        // handle even with a different baud rate. The Ethernet open takes a zero-terminated ASCII
        // address and gets a handle of its own.
        Assert.True(ModbusClient.StartServer());
        ModbusClient client = new ModbusClient();
        Assert.True(client.Connect());
        int serial = client.Open(3, 9600, 0, 8, 1, 3, 1000);
        Assert.NotEqual(0, serial);
        Assert.Equal(serial, client.Open(3, 19200, 0, 8, 1, 3, 1000));
        int ethernet = client.OpenEthernet(Encoding.ASCII.GetBytes("127.0.0.1\0"), 502, 3, 1000, 0);
        Assert.NotEqual(0, ethernet);
        Assert.NotEqual(serial, ethernet);

        // Unit 1 holds the written registers, while unit 2 at the same address still reads zeros,
        // so each unit has its own bank. ReadIntFu with function 3 reads back the holding
        // registers just written.
        Assert.True(client.WriteInt(serial, 1, 100, new short[] { 12, -3 }));
        Assert.Equal(new short[] { 12, -3 }, client.ReadIntFu(serial, 1, 100, 2, false, 3));
        Assert.Equal(new short[] { 0, 0 }, client.ReadInt(serial, 2, 100, 2));

        // Floats round-trip when written and read with the same flags. With the first flag set,
        // address 5 reads the float written at 10. With the second flag set, the same registers
        // give a different value.
        Assert.True(client.WriteReal(ethernet, 1, 10, new[] { 1.5f, -2.25f }, false, false));
        Assert.Equal(new[] { 1.5f, -2.25f }, client.ReadReal(ethernet, 1, 10, 2, false, false));
        Assert.Equal(1.5f, client.ReadRealFu(ethernet, 1, 5, 1, true, false, 4)[0]);
        Assert.NotEqual(1.5f, client.ReadReal(ethernet, 1, 10, 1, false, true)[0]);
        Assert.True(client.WriteRealFu(ethernet, 1, 20, 3.75f, false, true, 16));
        Assert.Equal(3.75f, client.ReadReal(ethernet, 1, 20, 1, false, true)[0]);

        // Function code 15 writes coils, and function code 1 reads them back as one byte per coil.
        // Address 9 is the third coil written from address 7.
        Assert.True(client.WriteFu(serial, 1, 7, new byte[] { 1, 0, 1 }, 15));
        Assert.Equal(new byte[] { 1, 0, 1 }, client.ReadFu(serial, 1, 7, 3, 1));
        Assert.Equal(new byte[] { 1 }, client.Read(serial, 1, 9, 1));

        Assert.True(client.Close(serial));
        Assert.True(client.Close(ethernet));
        Assert.True(client.Disconnect());
        Assert.False(client.IsConnected());
    }

    [Fact]
    public void ClosedChannelsRangesAndFunctionCodesFail()
    {
        ModbusClient client = new ModbusClient();
        client.Connect();
        int channel = client.Open(5, 9600, 0, 8, 1, 3, 1000);
        // Reading two registers from 65535 runs past the last address, so the call returns null
        // and sets error. Function 3 is refused for a coil read, and function 5 is refused for a
        // register write.
        Assert.Null(client.ReadInt(channel, 1, 65535, 2));
        Assert.NotEqual(0, client.error);
        Assert.Null(client.ReadFu(channel, 1, 0, 1, 3));
        Assert.False(client.WriteIntFu(channel, 1, 0, 5, false, 5));
        Assert.True(client.Close(channel));

        // After Close the handle is gone: reads return null with an error, and a second Close or a
        // write fails.
        Assert.Null(client.ReadInt(channel, 1, 0, 1));
        Assert.NotEqual(0, client.error);
        Assert.False(client.Close(channel));
        Assert.False(client.Write(channel, 1, 0, new byte[] { 1 }));
        client.Disconnect();
    }
}

public class OnlineClientTests
{
    [Fact]
    public void ServesLinesDevicesItemsAndTheirData()
    {
        OnlineClient online = new OnlineClient();
        Assert.True(online.Connect());
        Assert.NotEqual(IntPtr.Zero, OnlineClient.FindServer());
        // RemoveAll clears whatever an earlier run left on the server. That way the first line,
        // device and item sit at index 0 for the Get calls.
        online.RemoveAll();
        int line = online.AddLine(4, 9600, 0, 8, 1, 3, 1000, "Line A");
        int device = online.AddDevice(line, 17, "Controller", "Oven");
        int item = online.AddItem(device, 20, "Register", 1.5f, 0.5f, 1000, "Temperature");
        Assert.True(line > 0 && device > 0 && item > 0);

        int ident, port, baudrate, parity, databits, stopbits, retries, timeout, identLine, number, address, cycle;
        string name, type;
        float offset, factor;
        Assert.True(online.GetLine(0, out ident, out port, out baudrate, out parity, out databits, out stopbits, out retries, out timeout, out name));
        // Only some of the out values are compared. Parity, stop bits and retries are read but not
        // checked.
        Assert.Equal(new object[] { line, 4, 9600, 8, 1000, "Line A" }, new object[] { ident, port, baudrate, databits, timeout, name });
        Assert.True(online.GetDevice(0, out ident, out identLine, out number, out type, out name));
        Assert.Equal(new object[] { device, line, 17, "Controller", "Oven" }, new object[] { ident, identLine, number, type, name });
        Assert.True(online.GetItem(0, out ident, out number, out address, out type, out offset, out factor, out cycle, out name));
        Assert.Equal(new object[] { item, device, 20, 1.5f, 0.5f, 1000, "Temperature" }, new object[] { ident, number, address, offset, factor, cycle, name });

        ModbusClient modbus = new ModbusClient();
        modbus.Connect();
        int channel = modbus.Open(4, 9600, 0, 8, 1, 3, 1000);
        // Register 20 of unit 17 on port 4 is set to 100 through a separate Modbus channel. While
        // the online client is stopped, the item reads -31500. After Start it reads 51.5, which
        // equals 100 × 0.5 + 1.5 from the item's factor and offset.
        modbus.WriteInt(channel, 17, 20, (short)100);
        online.Stop();
        Assert.Equal(-31500f, online.GetItemData(item));
        online.Start();
        Assert.Equal(51.5f, online.GetItemData(item));

        online.RemoveAll();
        // After RemoveAll, index 0 is empty again, so GetLine and GetItem return false.
        Assert.False(online.GetLine(0, out ident, out port, out baudrate, out parity, out databits, out stopbits, out retries, out timeout, out name));
        Assert.False(online.GetItem(0, out ident, out number, out address, out type, out offset, out factor, out cycle, out name));
        online.Stop();
        modbus.Close(channel);
        online.Disconnect();
    }

    [Fact]
    public void UnknownNamesIdentsAndCommaDecimals()
    {
        // A mailbox name that no server has registered cannot be connected, and FindServer returns
        // IntPtr.Zero for it.
        Assert.False(new MailboxClient().Connect("Other::Server", 4096, 50));
        Assert.Equal(IntPtr.Zero, MailboxClient.FindServer("MailboxServer::Other"));

        OnlineClient online = new OnlineClient();
        online.Connect();
        online.RemoveAll();
        // AddDevice and AddItem return 0 when the parent ident does not exist. GetItemData for an
        // unknown ident gives the same -31500 as a stopped client.
        Assert.Equal(0, online.AddDevice(999999, 1, "Controller", "No line"));
        Assert.Equal(0, online.AddItem(999999, 1, "Register", 0f, 1f, 1000, "No device"));
        online.Start();
        Assert.Equal(-31500f, online.GetItemData(999999));

        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // Under de-DE the offset 2.5 and factor 0.25 still come back exactly, so the current
            // culture does not change how these values are passed.
            int device = online.AddDevice(online.AddLine(6, 9600, 0, 8, 1, 3, 1000, "Line B"), 1, "Controller", "Dryer");
            online.AddItem(device, 0, "Register", 2.5f, 0.25f, 1000, "Humidity");
            int ident, number, address, cycle;
            string type, name;
            float offset, factor;
            Assert.True(online.GetItem(0, out ident, out number, out address, out type, out offset, out factor, out cycle, out name));
            Assert.Equal(2.5f, offset);
            Assert.Equal(0.25f, factor);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
            online.RemoveAll();
            online.Stop();
            online.Disconnect();
        }
    }
}

public class OnlineDatabaseTests
{
    /// <summary>
    /// A fixed timestamp in ticks. The values below are stored at it and at 10 and 20 seconds
    /// later.
    /// </summary>
    static readonly long Start = new DateTime(2026, 1, 2, 3, 4, 5).Ticks;

    [Fact]
    public void StoresItemsAndValuesInItsFile()
    {
        string folder = TestEnvironment.NewFolder();
        string file = Path.Combine(folder, "store.db");
        OnlineDatabaseWin32 db = new OnlineDatabaseWin32();
        Assert.True(db.Create(file));
        Assert.True(db.AddLine(1, 4, 9600, 0, 8, 1, 3, 1000, "Line"));
        Assert.True(db.AddDevice(2, 1, 17, "Oven"));
        // Items are kept in the order they were added, so GetItem(0) is Temperature and GetItem(1)
        // is Pressure. GetTimeRange spans the earliest and latest value times across all items.
        Assert.True(db.AddItem(3, 1, 17, 40001, 3, 0f, 1f, "Temperature"));
        Assert.True(db.AddItem(4, 1, 17, 40002, 3, 0f, 1f, "Pressure"));
        Assert.True(db.AddValue(3, Start, 20.5f));
        Assert.True(db.AddValue(4, Start + TimeSpan.TicksPerSecond * 10, 1.25f));
        Assert.True(db.AddValue(3, Start + TimeSpan.TicksPerSecond * 20, 21f));
        Assert.Equal("Temperature", db.GetItem(0));
        Assert.Equal("Pressure", db.GetItem(1));
        long min, max;
        db.GetTimeRange(out min, out max);
        Assert.Equal(Start, min);
        Assert.Equal(Start + TimeSpan.TicksPerSecond * 20, max);
        db.Close();

        // Reopening the file gives back the items and the time range, so both are kept in the file
        // and not only in memory.
        Assert.True(db.Open(file));
        Assert.Equal("Pressure", db.GetItem(1));
        db.GetTimeRange(out min, out max);
        Assert.Equal(Start + TimeSpan.TicksPerSecond * 20, max);
        db.Close();

        string text = Path.Combine(folder, "store.txt");
        Assert.True(OnlineDatabaseWin32.ExportAscii(file, text));
        // Each value becomes one line, in the order added: the time with milliseconds, the item
        // name and the value, separated by ';'. The value 21 is written without decimals.
        Assert.Equal(new[]
        {
            "2026-01-02 03:04:05.000;Temperature;20.5",
            "2026-01-02 03:04:15.000;Pressure;1.25",
            "2026-01-02 03:04:25.000;Temperature;21",
        }, File.ReadAllLines(text));
    }

    [Fact]
    public void ClosedUnknownAndMissingGiveNeutralResults()
    {
        string folder = TestEnvironment.NewFolder();
        string file = Path.Combine(folder, "store.db");
        OnlineDatabaseWin32 db = new OnlineDatabaseWin32();
        Assert.True(db.Create(file));
        db.AddItem(3, 1, 17, 40001, 3, 0f, 1f, "Temperature");
        // A value for an item ident that was never added is refused. GetItem for an index past the
        // last item returns null.
        Assert.False(db.AddValue(99, Start, 1f));
        Assert.Null(db.GetItem(1));
        db.Close();

        // Once the database is closed, adds fail, GetItem returns null and GetTimeRange reports 0
        // and 1.
        Assert.False(db.AddValue(3, Start, 1f));
        Assert.False(db.AddItem(5, 1, 17, 40003, 3, 0f, 1f, "Flow"));
        Assert.Null(db.GetItem(0));
        long min, max;
        db.GetTimeRange(out min, out max);
        Assert.Equal(0, min);
        Assert.Equal(1, max);

        // Open without a path reopens the last file. A missing file makes both Open and
        // ExportAscii return false.
        Assert.True(db.Open());
        Assert.Equal("Temperature", db.GetItem(0));
        db.Close();
        Assert.False(db.Open(Path.Combine(folder, "missing.db")));
        Assert.False(OnlineDatabaseWin32.ExportAscii(Path.Combine(folder, "missing.db"), Path.Combine(folder, "out.txt")));
    }
}

public class PlantTests
{
    static Plant.Output Output(Plant plant, int channel)
    {
        // Both fields start at -1, so a value read after Destroy can be compared against this
        // preset.
        Plant.Output output = new Plant.Output { dProcessOut = -1, dMotorPosition = -1 };
        plant.GetOutput(channel, ref output);
        return output;
    }

    static void Input(Plant plant, int channel, int y1, int y2)
    {
        Plant.Input input = new Plant.Input { iY1 = y1, iY2 = y2 };
        plant.SetInput(channel, ref input);
    }

    static void Cycles(Plant plant, int channel, int count)
    {
        for (int i = 0; i < count; i++)
            plant.Cycle(channel);
    }

    [Fact]
    public void MotorMovesTheProcessValueWithinItsLimits()
    {
        // Missing: SimPlntE.dll is loaded first here, so the check sees the missing file.
        Plant plant = new Plant();
        string dll = PathX.ExePath("SimPlntE.dll");
        File.Move(dll, dll + ".away");
        try
        {
            Assert.False(plant.Create(2, false));
        }
        finally
        {
            File.Move(dll + ".away", dll);
        }

        Assert.True(plant.Create(2, false));
        // With dTmotor 10 and dTcycle 1 the motor moves 10 percent per cycle. The process value
        // runs from dX0Input (50) at 0 percent to dX100Input (250) at 100 percent.
        Plant.Para para = new Plant.Para { dTmotor = 10, dTcycle = 1, dX0Input = 50, dX100Input = 250 };
        plant.SetPara(0, para);
        plant.SetPara(1, para);
        Input(plant, 0, 1, 0);
        Cycles(plant, 0, 3);
        plant.Cycle(1);
        // Three cycles with iY1 set give 30 percent, and 50 + 0.3 × 200 = 110. Channel 1, cycled
        // once with no input, stays at 0 percent and 50.
        Assert.Equal(30, Output(plant, 0).dMotorPosition, 6);
        Assert.Equal(110, Output(plant, 0).dProcessOut, 6);
        Assert.Equal(0, Output(plant, 1).dMotorPosition, 6);
        Assert.Equal(50, Output(plant, 1).dProcessOut, 6);

        // With iY2 set instead, one cycle moves the motor back by 10, to 20 percent.
        Input(plant, 0, 0, 1);
        plant.Cycle(0);
        Assert.Equal(20, Output(plant, 0).dMotorPosition, 6);

        // Limits: held within 0 and 100 percent.
        Cycles(plant, 0, 5);
        // Five more downward cycles would reach -30, but the position stops at 0. Fifteen upward
        // cycles would reach 150 but stop at 100, where the output is 250.
        Assert.Equal(0, Output(plant, 0).dMotorPosition, 6);
        Input(plant, 0, 1, 0);
        Cycles(plant, 0, 15);
        Assert.Equal(100, Output(plant, 0).dMotorPosition, 6);
        Assert.Equal(250, Output(plant, 0).dProcessOut, 6);

        // Reversal: iInvers turns the output around.
        para.iInvers = 1;
        plant.SetPara(0, para);
        // With iInvers set, channel 0 at 100 percent now gives 50 and channel 1 at 0 percent gives
        // 250. SetPara alone updates the output, without another cycle.
        Assert.Equal(50, Output(plant, 0).dProcessOut, 6);
        plant.SetPara(1, para);
        Assert.Equal(250, Output(plant, 1).dProcessOut, 6);

        // SettingsDialog with false returns true while the plant exists and false after Destroy.
        // After Destroy the output also reads -1, the value preset by Output.
        Assert.True(plant.SettingsDialog(new System.Windows.Forms.Form(), false));
        plant.Destroy();
        Assert.Equal(-1, Output(plant, 0).dMotorPosition);
        Assert.False(plant.SettingsDialog(new System.Windows.Forms.Form(), false));
    }
}
