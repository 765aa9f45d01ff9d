/*
 * Reads delimited text files into lists of string fields and writes DataTable contents back out in
 * the same format, using the current culture's list separator as the delimiter. ReadFile passes
 * each line to ParseLine, which fills RowFields with a new list that is then appended to Fields.
 * For writing, BuildHeader and BuildRow load RowFields from column names or row values, and
 * BuildLine joins them with quoting where needed. WriteToString assembles the whole text, and
 * WriteFile writes it only when it differs from the file on disk.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace ClassLib
  {
  public class CSV
    {
    /// <summary>
    /// Every parse or build call replaces this with a fresh list, so a list already stored in
    /// Fields is never changed afterwards.
    /// </summary>
    public List<string> RowFields { get; private set; }

    public List<List<string>> Fields { get; private set; }

    /// <summary>
    /// Only parsing uses this flag. Fields that end at a delimiter or at the line end are trimmed,
    /// and empty fields are added as they are.
    /// </summary>
    public bool TrimColumns { get; set; }

    /// <summary>
    /// Splits one line with a small state machine. Outside a column, the first character decides
    /// whether a quoted or a plain field starts; inside a column, characters are collected until
    /// the closing quote or the next delimiter. For example, with ';' the line a;"b;c";;d gives a,
    /// b;c, an empty field and d.
    /// </summary>
    void ParseLine(string line)
      {
      RowFields = new List<string>();

      bool inColumn = false;
      bool inQuotes = false;

      // The builder is a field reused across lines, so leftovers from the previous call are
      // removed first.
      _columnBuilder.Remove(0, _columnBuilder.Length);

      for (int i = 0; i < line.Length; i++)
        {
        char c = line[i];
        if (!inColumn)
          {
          // The opening quote itself is not stored. From here on, delimiters are kept as text
          // until a quote that is followed by a delimiter or by the line end.
          if (c == '"')
            inQuotes = true;
          else
            {
            // A delimiter where a field would start means an empty field. The parser stays outside
            // a column, so the next character starts the following field.
            if (c == delChar)
              {
              RowFields.Add("");
              continue;
              }

            _columnBuilder.Append(c);
            }
          inColumn = true;
          continue;
          }

        if (inColumn)
          {
          // Inside quotes, a quote before a delimiter or the line end closes the field, and i++
          // skips that delimiter. A doubled quote skips the first quote and stores the second, so
          // "" becomes one quote character.
          if (inQuotes)
            {
            if (c == '"' && ((line.Length > i + 1 && line[i + 1] == delChar) || i + 1 == line.Length))
              {
              inQuotes = false;
              inColumn = false;
              i++;
              }
            else if (c == '"' && line.Length > i + 1 && line[i + 1] == '"')
              i++;
            }
          else if (c == delChar)
            inColumn = false;

          // A field has just ended, either at its closing quote or at an unquoted delimiter, so it
          // is stored and the builder is cleared for the next one.
          if (!inColumn)
            {
            RowFields.Add(TrimColumns ? _columnBuilder.ToString().Trim() : _columnBuilder.ToString());
            _columnBuilder.Remove(0, _columnBuilder.Length);
            }
          else
            _columnBuilder.Append(c);
          }
        }

      // A field still open at the end of the line, including a quoted one with no closing quote,
      // is stored as collected so far.
      if (inColumn)
        RowFields.Add(TrimColumns ? _columnBuilder.ToString().Trim() : _columnBuilder.ToString());
      // A trailing delimiter produces one more empty field, so a;b; gives three fields and a line
      // holding only ; gives two.
      if (line.EndsWith(delString))
        RowFields.Add("");
      }

    /// <summary>
    /// Build the header line from the column names.
    /// </summary>
    /// <param name="table"></param>
    /// <returns></returns>
    string BuildHeader(DataTable table)
      {
      RowFields = new List<string>();
      foreach (DataColumn column in table.Columns)
        RowFields.Add(column.ColumnName);

      return BuildLine();
      }

    string BuildRow(DataRow row)
      {
      RowFields = new List<string>();
      // Each value is written through ToString, so DBNull values become empty fields and numbers
      // and dates take the current culture's format.
      foreach (object col in row.ItemArray)
        RowFields.Add(col.ToString());

      return BuildLine();
      }

    /// <summary>
    /// Static helper that drops the given extension and always writes a .csv file beside it; for
    /// example, data/report.txt becomes data/report.csv, and an existing file is overwritten.
    /// </summary>
    public static void WriteListContentToCSV(string FilePath, List<string> list)
      {
      string FileName = Path.GetFileNameWithoutExtension(FilePath);
      string pathWithoutExtension = Path.Combine(Path.GetDirectoryName(FilePath), FileName);

      using (StreamWriter objSW = File.CreateText(pathWithoutExtension + ".csv"))
        {
        // Items are joined with bare line feeds and get no quoting, and WriteLine adds one more
        // line break at the end.
        string output = string.Join("\n", list.ToArray());
        // write data into a file
        objSW.WriteLine(output);
        }
      }

    /// <summary>
    /// Joins RowFields with the delimiter string. A field containing the delimiter or a quote is
    /// wrapped in quotes with its inner quotes doubled, so say "hi" becomes "say ""hi""".
    /// </summary>
    string BuildLine()
      {
      StringBuilder sb = new StringBuilder();
      bool first = true;
      foreach (string col in RowFields)
        {
        if (!first)
          sb.Append(delString);
        first = false;

        bool hasDelimiter = col.Contains(delString);
        bool hasQuotes = col.Contains("\"");

        string txt = hasQuotes ? col.Replace("\"", "\"\"") : col;

        if (hasDelimiter | hasQuotes)
          txt = '"' + txt + '"';

        sb.Append(txt);
        }

      return sb.ToString();
      }

    /// <summary>
    /// Replaces Fields with one list per line of the file. After reporting an error it returns
    /// false, and Fields then keeps only the lines read before the failure.
    /// </summary>
    public bool ReadFile(string filename)
      {
      try
        {
        Fields = new List<List<string>>();
        // Sharing read and write access lets the file be read while another process still has it
        // open for writing.
        using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
          {
          using (StreamReader sr = new StreamReader(fileStream))
            {
            string line;

            while ((line = sr.ReadLine()) != null)
              {
              ParseLine(line);
              Fields.Add(RowFields);
              }
            }
          }
        }
      catch (Exception e)
        {
        string msg = string.Format("ReadFile: {0}", filename);
        ExceptionX.DisplayError(e, msg);
        return false;
        }

      return true;
      }


    /// <summary>
    /// The header line comes first, then one line per row, each ending in CRLF, so the result
    /// always ends with a line break.
    /// </summary>
    public string WriteToString(DataTable table)
      {
      StringBuilder line = new StringBuilder();

      string txt = BuildHeader(table);
      line.Append(txt + "\r\n");

      foreach (DataRow row in table.Rows)
        {
        txt = BuildRow(row);
        line.Append(txt + "\r\n");
        }

      return line.ToString();
      }

    /// <summary>
    /// Writes the table as CSV only when the text differs from what the file already holds, leaving
    /// an unchanged file untouched. Returns false if reading the old file or writing the new one
    /// fails.
    /// </summary>
    public bool WriteFile(string filename, DataTable table)
      {
      try
        {
        string line = WriteToString(table);

        bool ignore = false;

        //
        // If the file already exist check if we need to change at all.
        //
        if (File.Exists(filename))
          {
          string old = "";

          try
            {
            using (StreamReader sr = new StreamReader(filename))
              old = sr.ReadToEnd();
            }
          catch (Exception e)
            {
            string msg = string.Format("WriteFile 1: {0}", filename);
            ExceptionX.DisplayError(e, msg);
            return false;
            }

          // This is an exact string comparison, so any difference, including line endings, causes
          // a rewrite.
          ignore = old == line;
          }
        //
        // Write the file if it is new or its content changed.
        //
        if (!ignore)
          {
          using (StreamWriter sw = new StreamWriter(filename))
            sw.Write(line);
          }
        }
      catch (Exception e)
        {
        string msg = string.Format("WriteFile 2: {0}", filename);
        ExceptionX.DisplayError(e, msg);
        return false;
        }

      return true;
      }


    private readonly StringBuilder _columnBuilder = new StringBuilder(100);

    /// <summary>
    /// Read once when the type is first used, so later culture changes do not change the delimiter.
    /// </summary>
    static string delString = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
    /// <summary>
    /// The parser needs a single character, so a list separator longer than one character falls
    /// back to ';'.
    /// </summary>
    static char delChar = delString.Length == 1 ? delString[0] : ';';
    }
  }
