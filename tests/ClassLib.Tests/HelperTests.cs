/*
 * Unit tests for the helper layer of ClassLib: number and text conversion, CSV reading and
 * writing, template files, maps with default values, DataTable to SQL and XML round trips, plugin
 * and resource loading, and building paths and session addresses. Several tests switch the thread
 * culture to de-DE inside try/finally. This checks the dot-based formats, and the finally block
 * always puts the previous culture back. Where a call is expected to fail, the test also checks
 * how many messages were collected around it, usually exactly one. Files are written only under
 * folders from TestEnvironment.NewFolder.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ClassLib;
using ClassLib.Utils;
using Microsoft.CSharp;
using Xunit;

public class ConvertTests
{
    [Fact]
    public void ShortToIntWidens()
    {
        // Each short widens to int without loss, -32768 included. An empty array maps to an empty
        // one, and null passes through as null.
        Assert.Equal(new[] { 1, -32768 }, ArrayX.ShortToInt(new short[] { 1, -32768 }));
        Assert.Empty(ArrayX.ShortToInt(new short[0]));
        Assert.Null(ArrayX.ShortToInt(null));
    }

    [Fact]
    public void EmptyAndDBNullGiveZeroAndBadTextShowsTheError()
    {
        // Empty text, DBNull, null and whitespace all convert to the type's zero or false. A null
        // string becomes an empty string rather than null.
        Assert.Equal(0, ConvertX.Int32(""));
        Assert.Equal(0, ConvertX.Int16(DBNull.Value));
        Assert.False(ConvertX.Boolean(null));
        Assert.Equal(0f, ConvertX.Single(" "));
        Assert.Equal(-12, ConvertX.Int32("-12"));
        Assert.True(ConvertX.Boolean("True"));
        Assert.Equal("", ConvertX.String(null));
        // With the second argument false, unparsable text returns 0 and collects no message. With
        // the default overload the same text still returns 0, but one message is collected and
        // answered with Retry.
        Assert.Equal(0, ConvertX.Int32("abc", false));
        List<string> messages = UI.Modal(() => Assert.Equal(0, ConvertX.Int32("abc")), UI.Close(DialogResult.Retry));
        Assert.Single(messages);
    }

    [Fact]
    public void DecimalsUseADotWhateverTheCulture()
    {
        // The culture is saved here and restored in finally, so a failing assertion cannot leave
        // de-DE, which uses a comma decimal separator, set for later tests.
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // Under de-DE, float parsing and formatting still use a dot. Whole floats keep one
            // decimal (2 gives "2.0"), while ints get none.
            Assert.Equal(1.5f, ConvertX.Single("1.5"));
            Assert.Equal("1.5", ConvertX.String(1.5f, false));
            Assert.Equal("2.0", ConvertX.String(2f, false));
            Assert.Equal("7", ConvertX.String(7, false));
            // Unlike the float overloads, a string value is reformatted with the current culture,
            // so "1.25" comes back as "1,25" here.
            Assert.Equal("1,25", ConvertX.ValueToString("1.25", 2));
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
        // ValueToString rounds to the requested number of decimals. 1.5 with 0 gives "2" and 3
        // pads to "1.500", but 9 comes back as "1.50" rather than nine places.
        Assert.Equal("2", ConvertX.ValueToString(1.5f, 0));
        Assert.Equal("1.5", ConvertX.ValueToString(1.5f, 1));
        Assert.Equal("1.500", ConvertX.ValueToString(1.5f, 3));
        Assert.Equal("1.50", ConvertX.ValueToString(1.5f, 9));
        Assert.Equal("3.14", ConvertX.String(3.14159f, "F2"));
    }

    [Fact]
    public void VersionTextIsBetaOrServiceRelease()
    {
        Assert.Equal("1.2.3 Beta", ConvertX.GetVersionText(new Version(1, 2, 3, 0)));
        Assert.Equal("1.2 SR4", ConvertX.GetVersionText(new Version(1, 2, 3, 4)));
        Assert.EndsWith("Beta", ConvertX.GetVersionText());
    }
}

public class CsvTests
{
    /// <summary>
    /// Reads CSV's private static delString by reflection, so the inputs and expected texts below
    /// are built with whatever delimiter the class uses.
    /// </summary>
    static string D
    {
        get { return (string)typeof(CSV).GetField("delString", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
    }

    [Fact]
    public void ReadFileParsesQuotesAndEmptyFields()
    {
        string file = Path.Combine(TestEnvironment.NewFolder(), "a.csv");
        // The first line holds a; then "b D c" in quotes; then "d""e" with a doubled quote; then
        // an empty field; then f; and ends with a trailing delimiter. The next assertions expect
        // six fields from it, the last one empty because of that trailing delimiter.
        File.WriteAllLines(file, new[] { "a" + D + "\"b" + D + "c\"" + D + "\"d\"\"e\"" + D + D + "f" + D, "x" });
        CSV csv = new CSV();
        Assert.True(csv.ReadFile(file));
        Assert.Equal(new[] { "a", "b" + D + "c", "d\"e", "", "f", "" }, csv.Fields[0]);
        Assert.Equal(new[] { "x" }, csv.Fields[1]);

        // A missing file makes ReadFile return false and collect one message, which is answered
        // with Ignore.
        List<string> messages = UI.Modal(() => Assert.False(csv.ReadFile(file + ".missing")), UI.Close(DialogResult.Ignore));
        Assert.Single(messages);
    }

    [Fact]
    public void WritesATableAndLeavesAnUnchangedFileAlone()
    {
        DataTable table = new DataTable("t");
        table.Columns.Add("name");
        table.Columns.Add("value", typeof(int));
        table.Rows.Add("plain", 1);
        table.Rows.Add("with" + D + "delimiter", 2);
        table.Rows.Add("say \"hi\"", 3);
        CSV csv = new CSV();
        string text = csv.WriteToString(table);
        // The header row comes first and every line ends in CRLF. A field holding the delimiter or
        // a quote is wrapped in quotes with inner quotes doubled, while the int column is written
        // bare.
        Assert.Equal("name" + D + "value\r\nplain" + D + "1\r\n\"with" + D + "delimiter\"" + D + "2\r\n\"say \"\"hi\"\"\"" + D + "3\r\n", text);

        string file = Path.Combine(TestEnvironment.NewFolder(), "t.csv");
        Assert.True(csv.WriteFile(file, table));
        Assert.Equal(text, File.ReadAllText(file));
        // The write time is set to an old value so the test can show that writing identical
        // content leaves the file untouched. Only after a row is added does the time change.
        DateTime old = new DateTime(2001, 1, 1);
        File.SetLastWriteTime(file, old);
        Assert.True(csv.WriteFile(file, table));
        Assert.Equal(old, File.GetLastWriteTime(file));
        table.Rows.Add("new", 4);
        Assert.True(csv.WriteFile(file, table));
        Assert.NotEqual(old, File.GetLastWriteTime(file));
    }

    [Fact]
    public void WriteListContentWritesTheLinesAsCsv()
    {
        string folder = TestEnvironment.NewFolder();
        // The .txt extension is replaced by .csv, and the items are joined with a bare \n. The
        // file ends with Environment.NewLine, and the semicolon inside an item is kept as it is.
        CSV.WriteListContentToCSV(Path.Combine(folder, "list.txt"), new List<string> { "a;b", "c" });
        Assert.Equal("a;b\nc" + Environment.NewLine, File.ReadAllText(Path.Combine(folder, "list.csv")));
    }
}

public class TemplateTests
{
    [Fact]
    public void SaveReportsWhatItDidAndWritesCrLf()
    {
        string file = Path.Combine(TestEnvironment.NewFolder(), "t.txt");
        // Save converts \n to \r\n, so saving the CRLF text again reports unchanged. Passing true
        // as the third argument reports modified even for the same text.
        Assert.Equal(Template.SaveResult.created, Template.Save(file, "a\nb", false));
        Assert.Equal("a\r\nb", Template.Load(file));
        Assert.Equal(Template.SaveResult.unchanged, Template.Save(file, "a\r\nb", false));
        Assert.Equal(Template.SaveResult.modified, Template.Save(file, "a\r\nb", true));
        Assert.Equal(Template.SaveResult.modified, Template.Save(file, "c", false));
        Assert.Equal("c", Template.Load(file));
        Assert.Equal(Template.SaveResult.modified, Template.Save(file, "d", false, true));

        string missing = file + ".missing";
        Assert.Single(UI.Modal(() => Assert.Equal("", Template.Load(missing)), UI.Close(DialogResult.Ignore)));
        Template.SaveResult result = Template.SaveResult.created;
        // The target lies below a path that is a file name, not a folder, so Save returns error
        // and one message is collected.
        Assert.Single(UI.Modal(() => result = Template.Save(Path.Combine(missing, "x.txt"), "x", false), UI.Close(DialogResult.Ignore)));
        Assert.Equal(Template.SaveResult.error, result);
    }

    [Fact]
    public void ExtractAndInsertWorkBetweenTheDelimiters()
    {
        string template = "head <!--B-->old<!--E--> tail";
        // Extract returns the text between the first and second marker. With the markers swapped,
        // or with one of them absent, it returns null.
        Assert.Equal("old", Template.Extract(template, "<!--B-->", "<!--E-->"));
        Assert.Null(Template.Extract(template, "<!--E-->", "<!--B-->"));
        Assert.Null(Template.Extract(template, "<x>", "<!--E-->"));

        string kept = template;
        Assert.True(Template.Insert(ref kept, "<!--B-->", "<!--E-->", "new", false));
        Assert.Equal("head <!--B-->new<!--E--> tail", kept);
        string removed = template;
        // With the last argument true, the markers themselves are replaced along with the old
        // text. A later Insert then finds no markers, returns false and leaves the string as it
        // was.
        Assert.True(Template.Insert(ref removed, "<!--B-->", "<!--E-->", "new", true));
        Assert.Equal("head new tail", removed);
        Assert.False(Template.Insert(ref removed, "<!--B-->", "<!--E-->", "x", true));
        Assert.Equal("head new tail", removed);
    }

    [Fact]
    public void FilesEqualComparesTheTexts()
    {
        string folder = TestEnvironment.NewFolder();
        string a = Path.Combine(folder, "a"), b = Path.Combine(folder, "b"), c = Path.Combine(folder, "c");
        File.WriteAllText(a, "same");
        File.WriteAllText(b, "same");
        File.WriteAllText(c, "other");
        Assert.True(Template.FilesEqual(a, b));
        Assert.False(Template.FilesEqual(a, c));
        // A missing second file makes the comparison false and collects one message instead of
        // throwing.
        Assert.Single(UI.Modal(() => Assert.False(Template.FilesEqual(a, Path.Combine(folder, "missing"))), UI.Close(DialogResult.Ignore)));
    }
}

public class MapTests
{
    [Fact]
    public void MissingKeysGiveTheDefault()
    {
        // An absent key reads back as each map's default: -1 for int values, empty for strings and
        // null for objects. Value lets the caller pass a different default, and setting
        // valueDefault changes it for the whole map.
        Assert.Equal(-1, new MapIntToInt()[3]);
        Assert.Equal("", new MapIntToString()[3]);
        Assert.Equal(-1, new MapStringToInt()["x"]);
        Assert.Null(new MapStringToObject()["x"]);
        Assert.Equal("", new MapStringToString()["x"]);
        Assert.Equal("d", new MapStringToString().Value("x", "d"));
        Assert.Equal(4, new MapStringToInt().Value("x", 4));
        MapIntToInt ints = new MapIntToInt { valueDefault = 0 };
        ints.Add(1, 2);
        Assert.Equal(2, ints[1]);
        Assert.Equal(0, ints[9]);
    }

    [Fact]
    public void AddReplacesAndNoCaseFoldsTheKeys()
    {
        // With bNoCase set, adding "KEY" replaces the value stored under "Key", leaving a single
        // entry. Without it lookups are exact, so "key" misses and gives -1.
        MapStringToInt ints = new MapStringToInt { bNoCase = true };
        ints.Add("Key", 1);
        ints.Add("KEY", 2);
        Assert.Single(ints);
        Assert.Equal(2, ints["key"]);
        MapStringToInt exact = new MapStringToInt();
        exact.Add("Key", 1);
        Assert.Equal(-1, exact["key"]);

        MapStringToObject objects = new MapStringToObject { bNoCase = true };
        objects.Add("A", 1);
        objects.Add("a", "one");
        Assert.Equal("one", objects["A"]);
        Assert.Equal(5, objects.Value("b", 5));
    }

    [Fact]
    public void StringMapParsesPairs()
    {
        MapStringToString map = new MapStringToString { bNoCase = true };
        // The text is split on ';' into pairs, and each pair is split on its first '=' only. The
        // empty pair between ";;" yields a null key, and "flag" has no '=' so it maps to an empty
        // value. "Name=a=b" keeps "a=b", and the later port=5 replaces Port=4 in lookups.
        map.Add("Command=AddLine;Port=4;;flag;Name=a=b;port=5", ';', '=');
        Assert.Equal("AddLine", map["command"]);
        Assert.Equal("5", map["PORT"]);
        Assert.Equal("", map["flag"]);
        Assert.Equal("a=b", map["name"]);
        // The keys list keeps every parsed entry in order, lower-cased under bNoCase, including
        // the null and the duplicate port. values holds the matching values at the same indexes.
        Assert.Equal(new[] { "command", "port", null, "flag", "name", "port" }, map.keys);
        Assert.Equal("AddLine", map.values[0]);
    }

    [Fact]
    public void SettingsAndSectionsAreKeyedByName()
    {
        Sections sections = new Sections();
        sections.Add("General");
        sections["General"].Settings.Add("Language", "en");
        Setting setting = sections["General"].Settings["Language"];
        Assert.Equal("Language", setting.Name);
        Assert.Equal("en", setting.DefaultValue);
        // Adding a section name a second time throws ArgumentException rather than replacing the
        // section.
        Assert.Throws<ArgumentException>(() => sections.Add("General"));
    }

    [Fact]
    public void PropertyArrayReportsOnlyChanges()
    {
        PropertyArray<int> values = new PropertyArray<int>(3);
        List<int> changed = new List<int>();
        // DataChanged receives the index of each slot whose value actually changes. Setting 5
        // again at index 1 is skipped, and SetAll(5) reports 0 and 2 but not 1, giving 1, 0, 2.
        values.DataChanged = changed.Add;
        values[1] = 5;
        values[1] = 5;
        values.SetAll(5);
        Assert.Equal(new[] { 1, 0, 2 }, changed);
        PropertyArray<string> texts = new PropertyArray<string>(1);
        int nulls = 0;
        texts.DataChanged = i => nulls++;
        // For a string array, assigning null to a slot that already holds the default null still
        // fires the callback once.
        texts[0] = null;
        Assert.Equal(1, nulls);
    }
}

public class DataTests
{
    static DataTableX Table()
    {
        // Each call builds a fresh two-row table, with an apostrophe in one name, a DBNull name,
        // and float and bool columns. Because each copy is new, the comparisons below can change
        // one copy without touching the other.
        DataTableX table = new DataTableX { TableName = "item" };
        table.Columns.Add("id", typeof(int));
        table.Columns.Add("name", typeof(string));
        table.Columns.Add("value", typeof(float));
        table.Columns.Add("on", typeof(bool));
        table.Rows.Add(1, "it's", 1.5f, true);
        table.Rows.Add(2, DBNull.Value, 2f, false);
        return table;
    }

    [Fact]
    public void TableTurnsIntoSqlWithDotDecimalsWhateverTheCulture()
    {
        DataTableX table = Table();
        // Column types map as int to INTEGER, string to CHAR(255), float to SINGLE and bool to
        // BIT, with column names in square brackets.
        Assert.Equal("CREATE TABLE item ([id] INTEGER, [name] CHAR(255), [value] SINGLE, [on] BIT)", table.SchemaToSql());
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // Values are written for SQL: an apostrophe is doubled, DBNull becomes null, true is
            // -1 and false is 0. Floats use a dot and no trailing zeros, even under de-DE.
            Assert.Equal(new[]
            {
                "INSERT INTO item ([id], [name], [value], [on]) VALUES (1, 'it''s', 1.5, -1)",
                "INSERT INTO item ([id], [name], [value], [on]) VALUES (2, null, 2, 0)",
            }, table.DataToSql());
            table.Rows[1]["value"] = 2.25f;
            // AddDataToSql yields the INSERT for the last row only, here the edited second row
            // with 2.25.
            Assert.Equal("INSERT INTO item ([id], [name], [value], [on]) VALUES (2, null, 2.25, 0)", table.AddDataToSql());
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void CsvImportChecksTheHeaderBeforeDeletingAndExportNeedsTheTable()
    {
        string folder = TestEnvironment.NewFolder();
        DataTableX table = Table();
        string other = Path.Combine(folder, "other.csv");
        File.WriteAllText(other, "id\r\n1\r\n");
        // Refused at the header: no delete is tried (without a connection it would show an error).
        Assert.Empty(UI.Modal(() => Assert.False(table.ImportCsv(other))));
        Assert.Equal(2, table.Rows.Count);

        // Without a connection the table can't be read: no file and false, not an empty export.
        string export = Path.Combine(folder, "item.csv");
        Assert.Single(UI.Modal(() => Assert.False(table.ExportCsv(export)), UI.Close(DialogResult.Ignore)));
        Assert.False(File.Exists(export));
    }

    [Fact]
    public void LookupFindsByPrimaryKeyAndContentsCompare()
    {
        DataTableX table = Table();
        // Column 0 becomes the primary key, which Lookup uses to find the row from the key text
        // "1". An unknown key gives an empty string.
        table.SetPrimaryKey(0);
        Assert.Equal("it's", DataTableX.Lookup(table, "1", "name"));
        Assert.Equal("", DataTableX.Lookup(table, "9", "name"));
        // ContentsIsEqual is true for two separately built tables holding the same data. It is
        // false after one value changes, and still false once the row counts differ.
        Assert.True(table.ContentsIsEqual(Table()));
        DataTableX other = Table();
        other.Rows[1]["value"] = 3f;
        Assert.False(table.ContentsIsEqual(other));
        other.Rows.RemoveAt(1);
        Assert.False(table.ContentsIsEqual(other));
    }

    [Fact]
    public void DataSetRoundTripsThroughXml()
    {
        DataSet set = new DataSet("store");
        set.Tables.Add(Table());
        // The set is written to XML text and read back. The float column keeps its type, so the
        // value compares equal to 1.5f, and null XML gives a null set.
        string xml = Database.DataSetToXml(set);
        Assert.Contains("it's", xml);
        DataSet back = Database.XmlToDataSet(xml);
        Assert.Equal(2, back.Tables["item"].Rows.Count);
        Assert.Equal(1.5f, back.Tables["item"].Rows[0]["value"]);
        Assert.Null(Database.XmlToDataSet(null));
    }
}

public class PluginTests
{
    /// <summary>
    /// Compiles a one-class plugin assembly into the folder of the library under test, referencing
    /// ClassLib.dll there, so the loader can find it by name. The generated Call returns the create
    /// expression for "Create" and echoes any other name back. Any compile error fails the test.
    /// </summary>
    static void Build(string name, string create)
    {
        string folder = Path.GetDirectoryName(typeof(RennedorPlugin).Assembly.Location);
        CompilerParameters options = new CompilerParameters { OutputAssembly = Path.Combine(folder, name + ".dll") };
        options.ReferencedAssemblies.Add(Path.Combine(folder, "ClassLib.dll"));
        string source = "namespace " + name + " { public class ClassMain : ClassLib.IRennedorPlugin {"
            + " public object Call(string name, params object[] args) { return name == \"Create\" ? " + create + " : name; }"
            + " public bool Check(string name) { return name == \"Create\"; } } }";
        Assert.Empty(new CSharpCodeProvider().CompileAssemblyFromSource(options, source).Errors);
    }

    [Fact]
    public void LoadsAPluginAndDropsOneWhoseCreateFails()
    {
        Build("GoodPlugin", "(object)\"made\"");
        Build("NullPlugin", "null");
        // GoodPlugin's Check accepts "Create", and its Call echoes other names. The next
        // assertions check both through the interface.
        IRennedorPlugin plugin = RennedorPlugin.LoadPlugin("GoodPlugin");
        Assert.NotNull(plugin);
        Assert.True(plugin.Check("Create"));
        Assert.Equal("Run", plugin.Call("Run"));
        // NullPlugin differs only in returning null for Create. Load still returns an instance of
        // it, but LoadPlugin returns null, just as it does for a plugin that does not exist.
        Assert.NotNull(RennedorPlugin.Load("NullPlugin.dll", "NullPlugin.ClassMain"));
        Assert.Null(RennedorPlugin.LoadPlugin("NullPlugin"));
        Assert.Null(RennedorPlugin.LoadPlugin("MissingPlugin"));
        IRennedorPlugin wrong = null;
        // ArrayX is a real type but does not implement IRennedorPlugin, so Load returns null and
        // one message is collected.
        Assert.Single(UI.Modal(() => wrong = RennedorPlugin.Load("ClassLib.dll", "ClassLib.ArrayX"), UI.Close(DialogResult.Ignore)));
        Assert.Null(wrong);
    }

    [Fact]
    public void ResourceReadsAnAssemblysResources()
    {
        Resource resource = new Resource();
        // Before Load, Get returns null and one message is collected. After the library's own
        // Resource1 table is loaded, a known name resolves and an unknown one returns null.
        Assert.Single(UI.Modal(() => Assert.Null(resource.Get("IDS_MENU_FILE")), UI.Close(DialogResult.Retry)));
        Assert.False(resource.Load(PathX.ExePath("missing.dll"), "ClassLib.Resource1"));
        Assert.True(resource.Load(PathX.ExePath("ClassLib.dll"), "ClassLib.Resource1"));
        Assert.Equal("File", resource.Get("IDS_MENU_FILE"));
        Assert.Null(resource.Get("NO_SUCH_NAME"));
    }
}

public class PathAndSessionTests
{
    [Fact]
    public void PathsAreUnderTheirFolders()
    {
        string bin = Path.GetDirectoryName(typeof(PathAndSessionTests).Assembly.Location);
        // ExePath is the folder of the test assembly. AppDataPath lies under LocalApplicationData,
        // then the company and product names, and AppDataVersionPath starts with AppDataPath.
        Assert.Equal(bin, PathX.ExePath());
        Assert.Equal(Path.Combine(bin, "a.txt"), PathX.ExePath("a.txt"));
        string data = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        Assert.Equal(Path.Combine(data, Application.CompanyName, Application.ProductName, "x.ini"), PathX.AppDataPath("x.ini"));
        Assert.StartsWith(PathX.AppDataPath(), PathX.AppDataVersionPath("y"));
        Assert.Equal(Path.Combine(Path.GetTempPath(), "t"), PathX.TempPath("t"));
        Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "p"), PathX.PersonalPath("p"));
    }

    [Fact]
    public void SessionPathsFollowTheAddressAndTheDeviceFolder()
    {
        UserSession session = new UserSession("127.0.0.1:2121", "user", "pw", "Oven");
        Assert.Equal("ftp://127.0.0.1:2121/", session.DeviceFTPConnectionAddress);
        Assert.Equal("ftp://127.0.0.1:2121/Logger/", session.DeviceFTPLoggerDirectory);
        Assert.Equal(TestEnvironment.Root + "\\TrendViewer\\data\\Oven\\", session.LocalDevicePath);
        Assert.True(session.ShowDevice);
    }

    /// <summary>
    /// Invokes a public static method of ClassLib.Utils.Validation, found by name. The argument is
    /// read back from args after Invoke because the method rewrites its ref parameter. The result
    /// is returned as the bool, a space and the rewritten text.
    /// </summary>
    static string Validate(string method, string address)
    {
        object[] args = { address };
        Type validation = typeof(UserSession).Assembly.GetType("ClassLib.Utils.Validation");
        bool ok = (bool)validation.GetMethod(method, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
        return ok + " " + args[0];
    }

    [Fact]
    public void AddressesAreCleanedUp()
    {
        // Comma separators become dots, and leading zeros are dropped from each part. A host name
        // is rejected but left as it was. The localhost check accepts 15 digits and rejects 16.
        Assert.Equal("True 192.168.1.10", Validate("IsIPv4Address", "192,168,001,010"));
        Assert.Equal("False logger007.example.com", Validate("IsIPv4Address", "logger007.example.com"));
        Assert.Equal("True 123456789012345", Validate("IsLocalhostAddress", "123456789012345"));
        Assert.Equal("False 1234567890123456", Validate("IsLocalhostAddress", "1234567890123456"));
    }

    [Fact]
    public void ErrorBoxReturnsOnRetry()
    {
        // DisplayError returns once its box is answered with Retry. The text starts with the
        // context, a blank line, the exception type, another blank line and then the exception
        // message.
        List<string> messages = UI.Modal(() => ExceptionX.DisplayError(new InvalidOperationException("broken"), "while testing"), UI.Close(DialogResult.Retry));
        Assert.Single(messages);
        Assert.StartsWith("while testing\n\nSystem.InvalidOperationException\n\nbroken", messages[0]);
    }
}
