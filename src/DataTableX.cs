/*
 * Extends DataTable with an OLE DB adapter so a query result can be loaded, edited and written
 * back over the same connection. Open fills the rows, takes TableName from the SQL text, and has a
 * command builder generate the update, insert and delete commands. Update then pushes row changes
 * through that adapter, and Close clears the rows and disposes the adapter and builder. The CSV
 * import and export use TableName to re-read or empty the whole stored table. The static helpers
 * turn any DataTable's schema or rows into CREATE TABLE and INSERT text. The connection is passed
 * in and is never explicitly opened or closed here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ClassLib
{
    public class DataTableX : DataTable
    {
        /// <summary>
        /// Set by Open and released by Close; Update depends on the commands Open attached to it.
        /// </summary>
        OleDbDataAdapter dataAdapter;
        OleDbCommandBuilder commandBuilder;
        /// <summary>
        /// Belongs to the caller, for example a Database's connect field; this class never disposes
        /// it, and ExportCsv hands it to the temporary tables it creates.
        /// </summary>
        OleDbConnection connection;

        public DataTableX()
        {
        }

        public DataTableX(Database database)
        {
            // Takes the connection object that is current at construction; a later Database.Open
            // replaces connect without updating this table.
            connection = database.connect;
        }

        public DataTableX(OleDbConnection connection)
        {
            this.connection = connection;
        }

        public bool Open(string sqlCommand, params object[] args)
        {
            // Close removes earlier rows and disposes the old adapter and builder. Existing
            // columns stay, so Fill maps the new result onto them by name and adds any columns
            // that are missing.
            Close();

            try
            {
                // args are spliced in with string.Format, so literal braces in the SQL must be
                // doubled even when no args are given.
                sqlCommand = string.Format(sqlCommand, args);

                bool bTable = false;
                TableName = "";
                // TableName becomes the word after the first standalone "from", compared
                // case-insensitively. Example: "SELECT * FROM Orders WHERE Id=3" gives "Orders".
                // Splitting on single spaces means a double space after FROM yields "", and a
                // query with no FROM leaves TableName empty.
                foreach (string s in sqlCommand.Split(' '))
                {
                    if (bTable)
                    {
                        TableName = s;
                        break;
                    }
                    if (s.ToLower() == "from")
                        bTable = true;
                }

                dataAdapter = new OleDbDataAdapter(sqlCommand, connection);
                // Fill opens a closed connection for the call and returns it to its earlier state
                // afterwards.
                dataAdapter.Fill(this);
            }
            catch (Exception e)
            {
                string s = string.Format("Open: {0}", sqlCommand);
                ExceptionX.DisplayError(e, s);

                return false;
            }

            // The builder derives UPDATE, INSERT and DELETE from the select. The select must
            // return key column information, or GetUpdateCommand and GetDeleteCommand throw; Open
            // then returns false even though the rows are already loaded.
            commandBuilder = new OleDbCommandBuilder(dataAdapter);

            try
            {
                // Each generated command is bound to the same connection. A failure stops Open at
                // that step, so the commands after it stay unset.
                dataAdapter.UpdateCommand = commandBuilder.GetUpdateCommand();
                dataAdapter.UpdateCommand.Connection = connection;
            }
            catch (Exception e)
            {
                string s = string.Format("UpdateCommand.Connection: {0}", sqlCommand);
                ExceptionX.DisplayError(e, s);

                return false;
            }

            try
            {
                dataAdapter.InsertCommand = commandBuilder.GetInsertCommand();
                dataAdapter.InsertCommand.Connection = connection;
            }
            catch (Exception e)
            {
                string s = string.Format("InsertCommand.Connection: {0}", sqlCommand);
                ExceptionX.DisplayError(e, s);

                return false;
            }

            try
            {
                dataAdapter.DeleteCommand = commandBuilder.GetDeleteCommand();
                dataAdapter.DeleteCommand.Connection = connection;
            }
            catch (Exception e)
            {
                string s = string.Format("DeleteCommand.Connection: {0}", sqlCommand);
                ExceptionX.DisplayError(e, s);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Makes the column at index the sole primary key and replaces any existing key; Lookup's
        /// Rows.Find depends on a key being set.
        /// </summary>
        public void SetPrimaryKey(int index)
        {
            SetPrimaryKey(this, index);
        }

        public static void SetPrimaryKey(DataTable table, int index)
        {
            DataColumn[] primaryKey = new DataColumn[1];
            primaryKey[0] = table.Columns[index];
            table.PrimaryKey = primaryKey;
        }

        public bool Close()
        {
            // Clear removes rows only; the columns and TableName survive Close.
            Clear();

            if (dataAdapter != null)
            {
                dataAdapter.Dispose();
                dataAdapter = null;
            }


            if (commandBuilder != null)
            {
                commandBuilder.Dispose();
                commandBuilder = null;
            }

            return true;
        }

        public bool Update()
        {
            try
            {
                // Sends every added, modified and deleted row through the generated commands and
                // accepts the changes. Without a successful Open the adapter or its commands are
                // missing, and the resulting exception is reported and returned as false.
                dataAdapter.Update(this);
            }
            catch (Exception e)
            {
                ExceptionX.DisplayError(e, "dataAdapter.Update");

                return false;
            }

            return true;
        }

        public bool ExportCsv(string filename)
        {
            try
            {
                // A separate table reads the complete stored table. The output therefore holds
                // every row of TableName, not this instance's query result or its unsaved edits.
                DataTableX table = new DataTableX(connection);
                if (!table.Open("SELECT * FROM {0}", TableName))
                    return false;

                CSV csv = new CSV();
                bool bReturn = csv.WriteFile(filename, table);
                table.Close();

                return bReturn;
            }
            catch (Exception e)
            {
                string err = string.Format("ExportCsv 1: {0}", filename);
                ExceptionX.DisplayError(e, err);

                return false;
            }
        }

        /// <summary>
        /// Works like the file overload but returns the CSV text, or null when the read or the
        /// conversion fails.
        /// </summary>
        public string ExportCsv()
        {
            try
            {
                DataTableX table = new DataTableX(connection);
                if (!table.Open("SELECT * FROM {0}", TableName))
                    return null;

                CSV csv = new CSV();
                string stBuffer = csv.WriteToString(table);
                table.Close();

                return stBuffer;
            }
            catch (Exception e)
            {
                ExceptionX.DisplayError(e, "ExportCsv 2");

                return null;
            }
        }

        public bool ContentsIsEqual(DataTable table)
        {
            // Compares cells in row order and uses this table's column count for both tables.
            // Values match by ToString, so 1 and "1" count as equal, while the same rows in a
            // different order do not.
            if (Rows.Count != table.Rows.Count)
                return false;

            for (int r = 0; r < Rows.Count; r++)
                for (int c = 0; c < Columns.Count; c++)
                    if (Rows[r][c].ToString() != table.Rows[r][c].ToString())
                        return false;
            return true;
        }

        public bool ImportCsv(string filename)
        {
            if (!File.Exists(filename))
                return false;

            CSV csv = new CSV();
            if (!csv.ReadFile(filename))
                return false;

            // The header must name the table's columns; it is checked before any row is deleted.
            if (csv.Fields.Count > 0)
            {
                // Only the first record is treated as a header. With no records at all the check
                // is skipped and the table is still emptied.
                List<string> header = csv.Fields[0];
                if (header.Count != Columns.Count)
                    return false;

                for (int i = 0; i < Columns.Count; i++)
                    if (Columns[i].ColumnName.ToLower() != header[i].ToLower())
                        return false;
            }

            // Every stored row is deleted before anything is imported; DELETE * FROM is Access SQL
            // syntax.
            string sql = string.Format("DELETE * FROM {0}", TableName);
            try
            {
                // ExecuteNonQuery needs the connection to be open already, whereas Fill opens a
                // closed connection itself.
                OleDbCommand importCmd = new OleDbCommand(sql, connection);
                importCmd.ExecuteNonQuery();

                // Reopening reloads the now-empty table and rebuilds the adapter, so the rows
                // added below are inserted through it.
                Open("SELECT * FROM {0}", TableName);
            }
            catch (Exception e)
            {
                string err = string.Format("ImportCsv: {0}", filename);
                ExceptionX.DisplayError(e, err);

                return false;
            }

            // The first record is the header and is skipped; the other fields are matched to
            // columns by position.
            bool bFirst = true;
            foreach (List<string> fields in csv.Fields)
            {
                if (bFirst)
                    bFirst = false;
                else
                {
                    DataRow row = NewRow();
                    for (int i = 0; i < Columns.Count; i++)
                    {
                        // The conversion is chosen by the column type's name. Strings are stored
                        // as read, and booleans go through Convert.ToBoolean, which accepts "True"
                        // or "False" in any case. Other types go through Convert.ChangeType in the
                        // current culture, and a blank field becomes 0; for example, "  " in an
                        // Int32 column stores 0.
                        string stName = Columns[i].DataType.Name;
                        if (stName == "String")
                            row[i] = fields[i];
                        else if (stName == "Boolean")
                            row[i] = Convert.ToBoolean(fields[i]);
                        else
                        {
                            if (fields[i].Trim().Length == 0)
                                row[i] = 0;
                            else
                                row[i] = Convert.ChangeType(fields[i], Columns[i].DataType);
                        }
                    }
                    Rows.Add(row);
                }
                // Update runs after every record, the header included, so each row is written to
                // the database as soon as it is added. A failure stops the import, and the rows
                // already written stay.
                if (!Update())
                    return false;
            }

            return true;
        }

        public string SchemaToSql()
        {
            return SchemaToSql(this);
        }

        /// <summary>
        /// Builds a CREATE TABLE statement. int becomes INTEGER, float SINGLE, string CHAR(255) and
        /// bool BIT, while any other type gets no type word. Example: Id as int and Name as string
        /// give "CREATE TABLE T ([Id] INTEGER, [Name] CHAR(255))".
        /// </summary>
        public static string SchemaToSql(DataTable table)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DataColumn c in table.Columns)
            {
                if (sb.Length > 0)
                    sb.Append(", ");
                sb.AppendFormat("[{0}]", c.ColumnName);

                Type type = c.DataType;
                if (type == typeof(int))
                    sb.Append(" INTEGER");
                else if (type == typeof(float))
                    sb.Append(" SINGLE");
                else if (type == typeof(string))
                    sb.Append(" CHAR(255)");
                else if (type == typeof(bool))
                    sb.Append(" BIT");
            }

            // Column names are bracketed, but the table name is inserted as it is.
            return string.Format("CREATE TABLE {0} ({1})", table.TableName, sb.ToString());
        }

        public string[] DataToSql()
        {
            return DataToSql(this);
        }

        /// <summary>
        /// Produces one INSERT per row, each naming every column in table order.
        /// </summary>
        public static string[] DataToSql(DataTable table)
        {
            StringBuilder columns = new StringBuilder();
            foreach (DataColumn c in table.Columns)
            {
                if (columns.Length > 0)
                    columns.Append(", ");
                columns.AppendFormat("[{0}]", c.ColumnName);
            }

            string[] values = new string[table.Rows.Count];

            for (int row = 0; row < table.Rows.Count; row++)
            {
                DataRow datarow = table.Rows[row];

                StringBuilder sb = new StringBuilder();
                for (int col = 0; col < datarow.ItemArray.Length; col++)
                {
                    if (sb.Length > 0)
                        sb.Append(", ");
                    // Each value is rendered by its runtime type. DBNull becomes null, and strings
                    // are quoted with embedded quotes doubled. Booleans become -1 when
                    // ConvertX.Boolean gives true and 0 otherwise, and anything else uses the
                    // invariant culture, so decimals use a dot. Example: 7, O'Hara, true, 2.5
                    // gives VALUES (7, 'O''Hara', -1, 2.5).
                    Type type = datarow.ItemArray[col].GetType();
                    if (type == DBNull.Value.GetType())
                        sb.Append("null");
                    else if (type == typeof(string))
                        sb.AppendFormat("'{0}'", datarow.ItemArray[col].ToString().Replace("'", "''"));
                    else if (type == typeof(bool))
                        sb.AppendFormat("{0}", ConvertX.Boolean(datarow.ItemArray[col]) ? -1 : 0);
                    else
                        sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", datarow.ItemArray[col]);
                }

                values[row] = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", table.TableName, columns.ToString(), sb.ToString());
            }

            return values;
        }

        public string AddDataToSql()
        {
            return AddDataToSql(this);
        }

        /// <summary>
        /// Builds the INSERT for the last row only. The table must hold at least one row, because
        /// index rowCount - 1 is out of range on an empty one.
        /// </summary>
        public static string AddDataToSql(DataTable table)
        {
            StringBuilder columns = new StringBuilder();
            foreach (DataColumn c in table.Columns)
            {
                if (columns.Length > 0)
                    columns.Append(", ");
                columns.AppendFormat("[{0}]", c.ColumnName);
            }

            int rowCount = table.Rows.Count;
            DataRow datarow = table.Rows[rowCount - 1];

            StringBuilder sb = new StringBuilder();
            string stValues = "";

            for (int col = 0; col < datarow.ItemArray.Length; col++)
            {
                if (sb.Length > 0)
                    sb.Append(", ");
                Type type = datarow.ItemArray[col].GetType();
                if (type == DBNull.Value.GetType())
                    sb.Append("null");
                else if (type == typeof(string))
                    sb.AppendFormat("'{0}'", datarow.ItemArray[col].ToString().Replace("'", "''"));
                else if (type == typeof(bool))
                    sb.AppendFormat("{0}", ConvertX.Boolean(datarow.ItemArray[col]) ? -1 : 0);
                else
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", datarow.ItemArray[col]);

                // The statement is rebuilt after each column, so after the loop it holds all the
                // values. With no columns the result is an empty string.
                stValues = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", table.TableName, columns.ToString(), sb.ToString());
            }

            return stValues;
        }

        /// <summary>
        /// Finds the row whose primary key equals key and returns its column named value as text.
        /// The table needs a primary key, for example from SetPrimaryKey, or Find throws. An
        /// unknown key gives an empty string, and a DBNull cell also gives an empty string through
        /// ToString.
        /// </summary>
        public static string Lookup(DataTable table, string key, string value)
        {
            DataRow row = table.Rows.Find(key);
            if (row == null)
                return string.Empty;
            object obj = row[value];
            if (obj == null)
                return string.Empty;
            return obj.ToString();
        }

    }
}
