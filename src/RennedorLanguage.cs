using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace ClassLib
{
    /// <summary>
    /// Exports a copy of a logger file whose header is in the language of the user interface.
    /// </summary>
    public class RennedorLanguage
    {
        /// <summary>
        /// Resource names of the logger's own terms: the time column's title and the words of the
        /// default channel names.
        /// </summary>
        static readonly string[] loggerTerms = { "LoggerTime", "LoggerAnalog", "LoggerDigital" };

        /// <summary>
        /// Writes the copy beside the file, the two-letter name of the current UI culture added to
        /// its name (log.csv gives log.de.csv). The header is the first line whose first column is
        /// the time column's title; each term in it is replaced by its text in that language. A
        /// missing file, or one whose content is not text, exports nothing.
        /// </summary>
        public static void TranslateAndExportFile(string file)
        {
            if (!File.Exists(file))
                return;
            if (Array.IndexOf(File.ReadAllBytes(file), (byte)0) >= 0)
                return;

            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            Dictionary<string, string> translation = new Dictionary<string, string>();
            List<string> pattern = new List<string>();
            foreach (string term in loggerTerms)
            {
                string english = Resource1.ResourceManager.GetString(term, CultureInfo.InvariantCulture);
                translation[english] = Resource1.ResourceManager.GetString(term, culture);
                pattern.Add(Regex.Escape(english));
            }
            string time = Resource1.ResourceManager.GetString(loggerTerms[0], CultureInfo.InvariantCulture);
            Regex words = new Regex(@"\b(" + string.Join("|", pattern.ToArray()) + @")\b");

            List<string> lines = new List<string>(File.ReadAllLines(file));
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i].Split(';')[0] == time)
                {
                    lines[i] = words.Replace(lines[i], m => translation[m.Value]);
                    break;
                }
            }

            string copy = Path.Combine(Path.GetDirectoryName(file),
                Path.GetFileNameWithoutExtension(file) + "." + culture.TwoLetterISOLanguageName + Path.GetExtension(file));
            CSV.WriteListContentToCSV(copy, lines);
        }
    }
}
