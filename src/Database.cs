/*
 * Holds one Jet OLE DB connection to an Access-format file, which DataTableX instances borrow
 * through the public connect field. Create writes a fresh database by copying an embedded
 * empty-database resource chosen by version. Open builds the connection string and opens the
 * connection. Close writes back and disposes the tracked table entries before closing it. Execute
 * runs formatted non-query SQL, FillDictionary loads a key-to-text map, and the static XML helpers
 * turn a DataSet and its schema into a string and back.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Xml;

namespace ClassLib
{
    public class Database
    {
        /// <summary>
        /// Per-table state that Close saves and releases: dataAdapter writes back the table called
        /// name inside dataSet.
        /// </summary>
        class TableEntry
        {
            public OleDbCommandBuilder commandBuilder;
            public OleDbDataAdapter dataAdapter;
            public DataSet dataSet;
            public string name;
        }

        ArrayList arrTableEntries = new ArrayList();
        string conString;
        public OleDbConnection connect;

        // http://msdn.microsoft.com/en-us/library/system.resources.resourcewriter.aspx
        static void CopyStream(Stream input, Stream output)
        {
            // Copies in 32 KB chunks until Read reports no more bytes.
            byte[] buffer = new byte[32768];
            while (true)
            {
                int read = input.Read(buffer, 0, buffer.Length);
                if (read <= 0)
                    return;
                output.Write(buffer, 0, read);
            }
        }

        public static bool Create(string filename, int version)
        {
            try
            {
                // The existing file is deleted first so that FileMode.CreateNew can succeed.
                if (File.Exists(filename))
                    File.Delete(filename);

                // The resource name embeds version; for example, version 2 reads
                // "ClassLib.Empty.2.bin". A missing resource yields a null stream whose use
                // throws, so Create returns false.
                using (Stream input = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("ClassLib.Empty.{0}.bin", version)))
                using (Stream output = File.Open(filename, FileMode.CreateNew))
                    CopyStream(input, output);
            }
            catch (Exception e)
            {
                string stBuf = string.Format("Create: {0}", filename);
                ExceptionX.DisplayError(e, stBuf);
                return false;
            }

            return true;
        }

        public bool Open(string filename)
        {
            return Open(filename, "NULL");
        }

        public bool Open(string filename, string password)
        {
            // Uses the Jet 4.0 provider. The password clause is appended only when password is not
            // the literal "NULL", which Open(filename) passes to mean no password.
            conString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}", filename);
            if (password != "NULL")
                conString = string.Format("{0};Jet OLEDB:Database Password={1}", conString, password);

            try
            {
                // Any earlier connection is disposed before it is replaced, so tables still
                // holding it can no longer use it.
                if (connect != null)
                {
                    connect.Dispose();
                    connect = null;
                }

                connect = new OleDbConnection(conString);
                connect.Open();
            }
            catch (Exception e)
            {
                string stBuf = string.Format("Open: {0}", conString);
                ExceptionX.DisplayError(e, stBuf);
                return false;
            }

            return true;
        }

        public void Close()
        {
            try
            {
                // Writes each entry's pending changes before disposing its objects. An exception
                // stops the loop, but the connection below is still closed.
                foreach (TableEntry entry in arrTableEntries)
                {
                    entry.dataAdapter.Update(entry.dataSet.Tables[entry.name]);
                    entry.commandBuilder.Dispose();
                    entry.dataSet.Dispose();
                    entry.dataAdapter.Dispose();
                }
            }
            catch (Exception e)
            {
                ExceptionX.DisplayError(e, "Close");
            }

            if (connect != null)
            {
                connect.Close();
                connect.Dispose();
                connect = null;
            }
        }

        public MapIntToString FillDictionary(string table)
        {
            return FillDictionary(table, 0, 1);
        }

        /// <summary>
        /// Maps column indexKey of every row to column indexValue as text, defaulting to columns 0
        /// and 1; returns null if reading fails.
        /// </summary>
        public MapIntToString FillDictionary(string table, int indexKey, int indexValue)
        {
            try
            {
                MapIntToString map = new MapIntToString();
                DataTableX dataTable = new DataTableX(this);
                dataTable.Open("SELECT * FROM " + table);

                foreach (DataRow row in dataTable.Rows)
                    map.Add(ConvertX.Int32(row[indexKey]), ConvertX.String(row[indexValue]));
                dataTable.Close();
                return map;
            }
            catch (Exception e)
            {
                string s = string.Format("FillDictionary: {0}", table);
                ExceptionX.DisplayError(e, s);

                return null;
            }
        }

        public bool Execute(string sql, params object[] args)
        {
            try
            {
                // Formatting runs even without args, so braces in the SQL must be doubled.
                sql = string.Format(sql, args);
                OleDbCommand myCommand = new OleDbCommand(sql, connect);
                myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                string s = string.Format("Execute: {0}", sql);
                ExceptionX.DisplayError(e, s);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the statements in order and stops at the first failure. Statements already run stay
        /// applied, and each one still passes through string.Format.
        /// </summary>
        public bool Execute(string[] sql)
        {
            foreach (string s in sql)
                if (!Execute(s))
                    return false;
            return true;
        }

        /// <summary>
        /// Writes the schema along with the data so XmlToDataSet can rebuild column types. The same
        /// Windows-1252 code page encodes the bytes and decodes them back, so the text matches the
        /// encoding named in the XML declaration.
        /// </summary>
        public static string DataSetToXml(DataSet dataSet)
        {
            MemoryStream memoryBuffer = new MemoryStream();

            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Indent = true;
            writerSettings.Encoding = System.Text.Encoding.GetEncoding(1252);
            XmlWriter xmlWriter = XmlWriter.Create(memoryBuffer, writerSettings);

            dataSet.WriteXml(xmlWriter, XmlWriteMode.WriteSchema);
            xmlWriter.Close();

            byte[] buffer = memoryBuffer.ToArray();
            return System.Text.Encoding.GetEncoding(1252).GetString(buffer);
        }

        /// <summary>
        /// Returns null for null input; otherwise reads the schema and rows from the text.
        /// </summary>
        public static DataSet XmlToDataSet(string xml)
        {
            if (xml == null)
                return null;

            StringReader stringReader = new StringReader(xml);
            XmlReader xmlReader = XmlReader.Create(stringReader);

            DataSet dataSet = new DataSet();
            dataSet.ReadXml(xmlReader);
            xmlReader.Close();
            return dataSet;
        }
    }
}
