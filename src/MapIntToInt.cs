/*
 * An int-to-int dictionary whose indexer returns valueDefault (-1 unless changed) for a missing
 * key instead of throwing.
 */
using System.Collections.Generic;

namespace ClassLib
{
	public class MapIntToInt : Dictionary<int,int>
	{
		public int valueDefault = -1;
		public int this[int key]
		{
			get
			{
				int valueFind = valueDefault;
				if (!this.TryGetValue(key, out valueFind))
					valueFind = valueDefault;
				return valueFind;
			}
		}
	}
}
