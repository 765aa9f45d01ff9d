/*
 * A string-to-string dictionary with defaults for missing keys, optional lowercasing of keys, and
 * a parser that fills it from delimited text.
 */
using System;
using System.Collections.Generic;

namespace ClassLib
{
	public class MapStringToString : Dictionary<string,string>
	{
		public string valueDefault = "";
		public string[] keys;
		public string[] values;
		public bool bNoCase = false;
		public string this[string key]
		{
			get
			{
				string keyL = bNoCase ? key.ToLower() : key;
				string valueFind = valueDefault;
				if (!this.TryGetValue(keyL, out valueFind))
					valueFind = valueDefault;
				return valueFind;
			}
		}
		public string Value(string key, string valueDefault)
		{
			string keyL = bNoCase ? key.ToLower() : key;
			string valueFind = valueDefault;
			if (!this.TryGetValue(keyL, out valueFind))
				valueFind = valueDefault;
			return valueFind;
		}
		/// <summary>
		/// Splits on delPairs, then at the first delValues. With ';' and '=', the text
		/// "a=1;b;c=2=3" maps a to "1", b to "" and c to "2=3". Blank pieces are skipped and leave
		/// null slots in keys and values, which stay parallel to the pieces. Keys are not trimmed,
		/// and a later repeat of a key replaces the earlier one.
		/// </summary>
		public void Add(string text, char delPairs, char delValues)
		{
			string[] arg = text.Split(new char[]{delPairs});
			keys = new string[arg.Length];
			values = new string[arg.Length];
			for (int i = 0; i < arg.Length; i++)
			{
				if (arg[i].Trim() == string.Empty)
					continue;
				string key = string.Empty;
				int pos = arg[i].IndexOf(delValues);
				if (pos < 0)
				{
					key = arg[i];
					values[i] = string.Empty;
				}
				else
				{
					key = arg[i].Substring(0,pos);
					values[i] = arg[i].Substring(pos + 1);
				}
				string keyL = bNoCase ? key.ToLower() : key;
				keys[i] = keyL;
				try
				{
					if (this.ContainsKey(keyL))
						this.Remove(keyL);
					base.Add(keyL, values[i]);
				}
				catch (Exception exp)
				{
					ExceptionX.DisplayError(exp, "");
				}
			}
		}
	}
}
