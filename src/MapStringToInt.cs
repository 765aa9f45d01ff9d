/*
 * A string-to-int dictionary whose indexer and Value return a default for a missing key rather
 * than throwing, and whose Add replaces an existing key. When bNoCase is set, keys are lowercased
 * on both Add and lookup, so it must be set before entries are added.
 */
using System;
using System.Collections.Generic;

namespace ClassLib
{
	public class MapStringToInt : Dictionary<string,int>
	{
		public int valueDefault = -1;
		public bool bNoCase = false;
		public int this[string key]
		{
			get
			{
				string keyL = bNoCase ? key.ToLower() : key;
				int valueFind = valueDefault;
				if (!this.TryGetValue(keyL, out valueFind))
					valueFind = valueDefault;
				return valueFind;
			}
		}
		public object Value(string key, int valueDefault)
		{
			string keyL = bNoCase ? key.ToLower() : key;
			int valueFind = valueDefault;
			if (!this.TryGetValue(keyL, out valueFind))
				valueFind = valueDefault;
			return valueFind;
		}
		public new void Add(string key, int value)
		{
			try
			{
				string keyL = bNoCase ? key.ToLower() : key;
				if (this.ContainsKey(keyL))
					this.Remove(keyL);
				base.Add(keyL, value);
			}
			catch (Exception exp)
			{
				ExceptionX.DisplayError(exp, "");
			}
		}
	}
}
