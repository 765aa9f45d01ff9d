/*
 * Wraps native functions from ClassLibWin32.dll that work on one database handle and one current
 * statement handle per instance. Calls follow a fixed order: Open or Create sets handle, and
 * Execute runs complete statements. Prepare sets statement, after which Bind calls, repeated Step
 * calls and Column reads use it, and Reset or Finalize ends its use. Close releases the database
 * handle. CopySchema and CopyData pass this instance's handle together with another instance's, so
 * a table can move between two open databases.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ClassLib
{
    public class DatabaseSqlite
    {
        /// <summary>
        /// Native database handle returned by SqliteOpen; zero means the open failed.
        /// </summary>
        IntPtr handle;
        /// <summary>
        /// The single current statement used by Step, the Bind and Column calls, Reset and
        /// Finalize; only one prepared statement is active per instance.
        /// </summary>
        IntPtr statement;

        /// <summary>
        /// CharSet.Ansi marshals every string in the system code page, so characters outside it
        /// cannot pass through intact.
        /// </summary>
        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern IntPtr SqliteOpen(string filename);

        /// <summary>
        /// A bool return is marshaled as a 4-byte Win32 BOOL by default.
        /// </summary>
        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern bool SqliteClose(IntPtr handle);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int SqliteExecute(IntPtr handle, string sql);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern IntPtr SqlitePrepare(IntPtr handle, string sql);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern void SqliteReset(IntPtr statement);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern void SqliteFinalize(IntPtr statement);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int SqliteStep(IntPtr statement);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern int SqliteColumnInt(IntPtr statement, int index);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern long SqliteColumnInt64(IntPtr statement, int index);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern double SqliteColumnDouble(IntPtr statement, int index);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern string SqliteColumnText(IntPtr statement, int index);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern void SqliteBindInt(IntPtr statement, int index, int value);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern void SqliteBindInt64(IntPtr statement, int index, long value);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern void SqliteBindDouble(IntPtr statement, int index, double value);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern void SqliteBindText(IntPtr statement, int index, string value);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern bool SqliteCopySchema(IntPtr handleInp, IntPtr handleOut, string name);

        [DllImport("ClassLibWin32.dll", CharSet = CharSet.Ansi)]
        internal static extern bool SqliteCopyData(IntPtr handleInp, IntPtr handleOut, string name);

        /// <summary>
        /// Deletes any existing file so the database starts empty. File.Delete ignores a missing
        /// file but throws for a locked file or a missing directory, and in that case Create
        /// returns false without opening anything.
        /// </summary>
        public bool Create(string name)
        {
            try
            {
                File.Delete(name);
            }
            catch
            {
                return false;
            }

            handle = SqliteOpen(name);
            return handle != IntPtr.Zero;
        }

        /// <summary>
        /// Opens without deleting anything; the result only says whether a non-zero handle came
        /// back.
        /// </summary>
        public bool Open(string name)
        {
            handle = SqliteOpen(name);
            return handle != IntPtr.Zero;
        }

        public void Close()
        {
            SqliteClose(handle);
        }

        /// <summary>
        /// Returns the native result code unchanged; Execute(string[]) treats 0 as success.
        /// </summary>
        public int Execute(string sql)
        {
            return SqliteExecute(handle, sql);
        }

        /// <summary>
        /// Runs the statements in order and stops at the first non-zero code, leaving the earlier
        /// ones applied.
        /// </summary>
        public bool Execute(string[] sql)
        {
            foreach (string s in sql)
                if (SqliteExecute(handle, s) != 0)
                    return false;
            return true;
        }

        /// <summary>
        /// Replaces the stored statement handle, and this object keeps no other reference to the
        /// previous one, so Finalize that one first.
        /// </summary>
        public bool Prepare(string sql)
        {
            statement = SqlitePrepare(handle, sql);
            return statement != IntPtr.Zero;
        }

        /// <summary>
        /// Reset and Finalize both return true whatever the native call did.
        /// </summary>
        public bool Reset()
        {
            SqliteReset(statement);
            return true;
        }

        public bool Finalize()
        {
            SqliteFinalize(statement);
            return true;
        }

        // SqliteStep returns SQLITE_DONE or SQLITE_ROW
        public int Step()
        {
            return SqliteStep(statement);
        }

        /// <summary>
        /// Column readers return values from the current row, so call them only after Step has
        /// reported a row.
        /// </summary>
        public long ColumnInt64(int index)
        {
            return SqliteColumnInt64(statement, index);
        }

        public int ColumnInt(int index)
        {
            return SqliteColumnInt(statement, index);
        }

        public double ColumnDouble(int index)
        {
            return SqliteColumnDouble(statement, index);
        }

        public string ColumnText(int index)
        {
            return SqliteColumnText(statement, index);
        }

        /// <summary>
        /// Binds a value into the current statement; do this before the first Step or after Reset.
        /// </summary>
        public void BindInt(int index, int value)
        {
            SqliteBindInt(statement, index, value);
        }

        public void BindInt64(int index, long value)
        {
            SqliteBindInt64(statement, index, value);
        }

        public void BindDouble(int index, double value)
        {
            SqliteBindDouble(statement, index, value);
        }

        public void BindText(int index, string value)
        {
            SqliteBindText(statement, index, value);
        }

        /// <summary>
        /// Both databases must be open. table names the table that is copied from this database
        /// into dbOut; CopyData moves its rows.
        /// </summary>
        public bool CopySchema(DatabaseSqlite dbOut, string table)
        {
            return SqliteCopySchema(handle, dbOut.handle, table);
        }

        public bool CopyData(DatabaseSqlite dbOut, string table)
        {
            return SqliteCopyData(handle, dbOut.handle, table);
        }
    }
}
