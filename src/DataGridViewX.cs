using System;
using System.Drawing;
using System.Windows.Forms;

namespace ClassLib
{
	/// <summary>
	/// A DataGridView whose rows carry a name and whose cells are reached by row index and column
	/// name; a cell is a text box, a DataGridViewComboBoxCellX or a check box.
	/// </summary>
	public class DataGridViewX : DataGridView
	{
		public enum CellType
		{
			text,
			combo,
			check
		}

		public int[] ColumnWidthDefault { get; set; }
		public bool EnableDragDrop { get; set; }
		public bool SuppressDragSelection { get; set; }
		public bool SuppressSelectionColor { get; set; }

		/// <summary>
		/// Adds a row; name is its key for GetCellCombo.
		/// </summary>
		public DataGridViewRow AddRow(string name)
		{
			DataGridViewRow row = Rows[Rows.Add()];
			row.Tag = name;
			return row;
		}

		/// <summary>
		/// Replaces the cell by one of the given type, keeping its style and read-only state.
		/// </summary>
		public void SetCellType(int row, string column, CellType type)
		{
			DataGridViewCell cell = Rows[row].Cells[column];
			DataGridViewCell newCell;
			switch (type)
			{
				case CellType.combo:
					if (cell is DataGridViewComboBoxCellX) return;
					newCell = new DataGridViewComboBoxCellX();
					break;
				case CellType.check:
					if (cell is DataGridViewCheckBoxCell) return;
					newCell = new DataGridViewCheckBoxCell();
					break;
				default:
					if (cell is DataGridViewTextBoxCell) return;
					newCell = new DataGridViewTextBoxCell();
					break;
			}
			bool readOnly = cell.ReadOnly;
			newCell.Style = cell.Style;
			Rows[row].Cells[column] = newCell;
			newCell.ReadOnly = readOnly;
		}

		public void SetCellComboEntries(int row, string column, string values)
		{
			((DataGridViewComboBoxCellX)Rows[row].Cells[column]).Add(values);
		}

		public void SetCellCombo(int row, string column, int value)
		{
			((DataGridViewComboBoxCellX)Rows[row].Cells[column]).SetValue(value);
		}

		/// <summary>
		/// The selected value of the combo cell in the row named rowName, or -1 without such a row.
		/// </summary>
		public int GetCellCombo(string rowName, string column)
		{
			foreach (DataGridViewRow row in Rows)
			{
				if (rowName.Equals(row.Tag))
					return ((DataGridViewComboBoxCellX)row.Cells[column]).GetValue();
			}
			return -1;
		}

		public void SetCellText(int row, string column, string text)
		{
			Rows[row].Cells[column].Value = text;
			if (Rows[row].Cells[column].IsInEditMode) RefreshEdit();
		}

		public string GetCellText(int row, string column)
		{
			object value = Rows[row].Cells[column].Value;
			return value == null ? string.Empty : value.ToString();
		}

		public void SetCellCheck(int row, string column, bool check)
		{
			Rows[row].Cells[column].Value = check;
		}

		public bool GetCellCheck(int row, string column)
		{
			return ConvertX.Boolean(Rows[row].Cells[column].Value, false);
		}

		public void SetCellReadOnly(int row, string column, bool readOnly)
		{
			Rows[row].Cells[column].ReadOnly = readOnly;
		}

		public void SetCellBackColor(int row, string column, Color color)
		{
			Rows[row].Cells[column].Style.BackColor = color;
		}

		public void SetCellForeColor(int row, string column, Color color)
		{
			Rows[row].Cells[column].Style.ForeColor = color;
		}

		/// <summary>
		/// Whether a click on a column header sorts the rows.
		/// </summary>
		public void SetAutoSort(bool autoSort)
		{
			foreach (DataGridViewColumn column in Columns)
				column.SortMode = autoSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
		}
	}
}
