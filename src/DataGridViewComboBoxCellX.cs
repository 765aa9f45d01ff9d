/*
 * Ties each text shown in a grid combo-box cell to an integer code. Items hold the texts, and two
 * maps translate code to text and text back to code, so SetValue selects by code and GetValue
 * reads the code of the current text. Clear empties Items and both maps together before a refill.
 */
using System;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ClassLib
{
	public class DataGridViewComboBoxCellX : DataGridViewComboBoxCell
	{
		private MapStringToInt mapValues = new MapStringToInt();
		private MapIntToString mapStrings = new MapIntToString();

		public void Clear()
		{
			Value = null;
			Items.Clear();
			mapValues.Clear();
			mapStrings.Clear();
			DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
		}
		/// <summary>
		/// Expects entries like "1~Red|2~Green". An entry with nothing after '~' is skipped. A
		/// non-numeric code throws inside Convert before anything is added, so that entry is only
		/// shown as an error.
		/// </summary>
		public void Add(string items)
		{
			string[] sItems = items.Split(new char[]{'|'});
			for (int xItem=0;xItem<sItems.Length;xItem++)
			{
				try
				{
					string[] pair = sItems[xItem].Split(new char[]{'~'});
					if (pair.Length > 1 && pair[1] != string.Empty)
					{
						mapValues.Add(pair[1], Convert.ToInt32(pair[0]));
						mapStrings.Add(Convert.ToInt32(pair[0]), pair[1]);
						Items.Add(pair[1]);
					}
				}
				catch (Exception exp)
				{
					ExceptionX.DisplayError(exp, "");
				}
			}
		}
		public void Add(int value, string text)
		{
			mapValues.Add(text, value);
			mapStrings.Add(value, text);
			Items.Add(text);
		}
		/// <summary>
		/// An unknown code reads as the map's empty default text, so this returns false and leaves
		/// Value unchanged.
		/// </summary>
		public bool SetValue(int value)
		{
			string text = mapStrings[value];
			if (text == null || text == string.Empty)
			{
				return false;
			}
			Value = text;
			return true;
		}
		/// <summary>
		/// Returns -1 when nothing is selected, and also when the text is not in the map, because
		/// that is the map's default.
		/// </summary>
		public int GetValue()
		{
			if (Value == null)
				return -1;
			string valueText = Value.ToString();
			return mapValues[valueText];
		}
		public string GetValueText()
		{
			if (Value == null)
				return string.Empty;
			return Value.ToString();
		}
	}
}
