/*
 * Subclasses DataGrid without adding any behaviour.
 */
using System.Windows.Forms;

namespace ClassLib
{
	public class DataGridX : DataGrid
	{
		public DataGridX()
		{
		}
	}
}
