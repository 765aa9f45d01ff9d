/*
 * Widens each short into a new int array of equal length; a null source gives null.
 */
using System.Windows.Forms;

namespace ClassLib
{
	public class ArrayX
	{
		public static int[] ShortToInt(short[] source)
		{
			if(source == null) return null;
			int[] d = new int[source.Length];
			for(int q=0; q<source.Length; q++) 
			{
				d[q] = source[q];
			}
			return d;
		}


	} // ArrayX
} // ClassLib
