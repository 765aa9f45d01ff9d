/*
 * An int-to-string dictionary whose indexer returns valueDefault (empty unless changed) for a
 * missing key instead of throwing.
 */
using System.Collections.Generic;

namespace ClassLib
{
	public class MapIntToString : Dictionary<int,string>
	{
		public string valueDefault = "";
		public string this[int key]
		{
			get
			{
				string valueFind = valueDefault;
				if (!this.TryGetValue(key, out valueFind))
					valueFind = valueDefault;
				return valueFind;
			}
		}
	}
}
