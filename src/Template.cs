using System;
using System.IO;
using System.Text;

namespace ClassLib
{ /// <summary>
/// Template handler
/// </summary>

public class Template
{
	public enum SaveResult { error, created, unchanged, modified };

	/// <summary>
	/// Loads the file to the supplied value and returns an empty string
	/// on error.
	/// </summary>
	/// <param name="filename">Template file to be loaded</param>
	/// <returns>Original text</returns>

	public static string Load (string filename)
	{	try
		{	string text;
			// Load returns an empty string on any error after showing it, so callers cannot tell a
			// failed read from an empty file.
			using (StreamReader sr = new StreamReader (filename))
				text = sr.ReadToEnd ();
			return text;
		}

		catch (Exception e)
		{	ExceptionX.DisplayError (e, "");
			return "";
		}
	}

	/// <summary>
	/// Saves a new version of the file, only if it differs from the old
	/// version.
	/// </summary>
	/// <param name="filename">Path of the file</param>
	/// <param name="template">Text to be compared</param>
	/// <param name="overwrite">File is written in any case</param>
	/// <returns>Result of the save operation</returns>

	public static Template.SaveResult Save (string filename, string template, bool overwrite, bool encodingDefault = false)
	{	try
		{
		// Make sure we will compare line feeds in Windows format
			template = template.Replace ("\r\n", "\n");
			// The first replace turns every CRLF into LF so this one yields CRLF everywhere
			// without doubling carriage returns.
			template = template.Replace ("\n", "\r\n");

		// Compare file with template; return if contents unchanged
			if (!overwrite && File.Exists (filename) && Load (filename).Replace ("\r\n", "\n").Replace ("\n", "\r\n") == template)
				return Template.SaveResult.unchanged;

		// Write template to file
			Template.SaveResult result;
			if (encodingDefault)
			{	result = File.Exists (filename) ? SaveResult.modified : SaveResult.created;
				using (StreamWriter writer = new StreamWriter (filename, false, Encoding.Default))
					writer.Write (template);
			}
			else
			{	result = File.Exists (filename) ? SaveResult.modified : SaveResult.created;
				// The existence check must happen before the writer opens the file, since opening
				// creates it.
				using (StreamWriter writer = new StreamWriter (filename))
					writer.Write (template);
			}
			return result;
		}

		catch (Exception e)
		{	ExceptionX.DisplayError (e, "");
			return Template.SaveResult.error;
		}
	}

	/// <summary>
	/// Extracts a section from a template
	/// </summary>

	public static string Extract (string template, string begin, string end)
	{	int beginPos = template.IndexOf (begin);
		// The end is the first one after the begin delimiter, so it never lies inside begin.
		int endPos = beginPos < 0 ? -1 : template.IndexOf (end, beginPos + begin.Length);

		if (beginPos < 0 || endPos < 0 || endPos < beginPos)
			return null;
		beginPos = beginPos + begin.Length;
		return template.Substring (beginPos, endPos - beginPos);
	}

	/// <summary>
	/// Inserts a new text between "begin" and "end" in a template.
	/// Where to insert is marked by the two delimiters "begin" and "end".
	/// If "begin" and "end" do not appear in order in the template,
	/// nothing is done, and "false" is returned.
	/// </summary>
	/// <param name="template">Template, to be worked on</param>
	/// <param name="begin">Beginning delimiter</param>
	/// <param name="end">End delimiter</param>
	/// <param name="insert">Text to be inserted</param>
	/// <param name="remove">True if the delimiters should be removed, too</param>
	/// <returns>True if successfull</returns>

	public static bool Insert (ref string template, string begin, string end, string insert, bool remove)
	{	int beginPos = template.IndexOf (begin);
		int endPos = beginPos < 0 ? -1 : template.IndexOf (end, beginPos + begin.Length);

		if (beginPos < 0 || endPos < 0 || endPos < beginPos)
			return false;

		// With remove the delimiters are dropped, otherwise they stay around the inserted text.
		string insertLeft = template.Substring (0, remove ? beginPos : beginPos + begin.Length);
		string insertRight = template.Substring (remove ? endPos + end.Length : endPos);
		template = insertLeft + insert + insertRight;
		return true;
	}

	/// <summary>
	/// Checks whether two files are equal
	/// </summary>

	public static bool FilesEqual (string file1, string file2)
	{	string text1 = "";
		try
		{	using (FileStream fs1 = new FileStream (file1, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
			{	using (StreamReader reader1 = new StreamReader (fs1))
					text1 = reader1.ReadToEnd ();
			}
		}
		catch (Exception e)
		{	ExceptionX.DisplayError (e, "");
			return false;
		}

		string text2 = "";
		try
		{	using (FileStream fs2 = new FileStream (file2, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
			{	using (StreamReader reader2 = new StreamReader (fs2))
					text2 = reader2.ReadToEnd ();
			}
		}
		catch (Exception e)
		{	ExceptionX.DisplayError (e, "");
			return false;
		}

		// The comparison is on decoded text, so files with different encodings but equal content
		// count as equal.
		return text1 == text2;
	}
} // class
} // namespace
