using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;


namespace ClassLib
{
	public class PrintDocumentX : PrintDocument
	{	Font font = new Font ("Arial", 10f);
		int heightPercentage = 100;
		float heightLine;
		SizeF size;

		public void SetLineHeight (int heightPercentage)
		{	this.heightPercentage = heightPercentage;
		}

		/// <summary>
		/// Returns the number of lines that can be accommodated on a page.
		/// </summary>

		int heightPage;
		/// <summary>
		/// Line height is the measured height of one character scaled by the percentage; at 120
		/// percent and a 16-unit line, a 960-unit margin area holds 50 lines.
		/// </summary>
		public int GetLineCount (PrintPageEventArgs e, Font font, StringFormat format)
		{	size = e.Graphics.MeasureString ("#", font, 1, format);
			heightLine = size.Height * heightPercentage / 100f;
			heightPage = e.MarginBounds.Bottom - e.MarginBounds.Top;
			// The cast truncates, so a partial line at the bottom is never counted.
			return (int) (heightPage / heightLine);
		}

		/// <summary>
		/// Determines position and height of a line on the page and prints the
		/// text into it.
		/// </summary>
		/// <param name="line">Line number (from 0)</param>

		public void DrawString (PrintPageEventArgs e, int line, int percentageLeft, int percentageRight, string text, Font font, StringFormat format)
		{	SizeF size = e.Graphics.MeasureString ("#", font, 1, format);
			// The height is recomputed for each call so lines printed in another font are placed
			// by that font's height.
			heightLine = size.Height * heightPercentage / 100F;
			int top = e.MarginBounds.Top + (int) (line * heightLine);
			int bottom = top + (int) (heightLine);
			int width = e.MarginBounds.Width;
			// Left and right are percentages of the margin width; 10 and 60 on an 800-wide area
			// give a 400-wide box starting 80 from the margin.
			int left = e.MarginBounds.Left + (width * percentageLeft / 100);
			int right = e.MarginBounds.Left + (width * percentageRight / 100);
			Rectangle rect = new Rectangle (left, top, right - left, bottom - top);

		// In case text == null, we print a simple line through the center of the
		// rectangle in which the text is to be printed
			if (text == null)
			{	int center = top;
				// With null text the rule follows the vertical alignment: top for Near, middle for
				// Center, bottom for Far.
				if (format.LineAlignment == StringAlignment.Center)
					center = center + (bottom - top) / 2;
				else
				if (format.LineAlignment == StringAlignment.Far)
					center = bottom;
				e.Graphics.DrawLine (Pens.Black, left, center, right, center);
				return;
			}

			e.Graphics.DrawString (text, font, Brushes.Black, rect, format);
		}

		/// <summary>
		/// Splits the text into the lines that fit between percentageLeft and percentageRight of the
		/// margin width, as DrawString places them, measured in that font; lines break between words,
		/// and a word longer than a line stands on its own line.
		/// </summary>
		public string[] SplitLines (PrintPageEventArgs e, int percentageLeft, int percentageRight, string text, Font font)
		{	List<string> lines = new List<string> ();
			if (text == null)
				return lines.ToArray ();
			int width = e.MarginBounds.Width;
			float widthLine = (width * percentageRight / 100) - (width * percentageLeft / 100);
			foreach (string paragraph in text.Replace ("\r\n", "\n").Split ('\n'))
			{	string line = string.Empty;
				foreach (string word in paragraph.Split (new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{	string candidate = line.Length == 0 ? word : line + " " + word;
					if (line.Length > 0 && e.Graphics.MeasureString (candidate, font).Width > widthLine)
					{	lines.Add (line);
						line = word;
					}
					else
						line = candidate;
				}
				lines.Add (line);
			}
			return lines.ToArray ();
		}
	} // class
} // namespace
