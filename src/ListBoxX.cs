using System.Windows.Forms;

namespace ClassLib
{
	/// <summary>
	/// A class derived from the ListBox control which allows to maintain a strict
	/// relationship between actual values and displayed text.
	/// </summary>

	public class ListBoxX : ListBox
	{
		/// <summary>
		/// Two maps are kept so text finds value and value finds text; both must be updated
		/// together with Items.
		/// </summary>
		MapStringToInt mapValues = new MapStringToInt ();
		MapIntToString mapItems = new MapIntToString ();
		public int index;

		/// <summary>
		/// Adds a value to the control.
		/// </summary>
		/// <param name="value">Value to be added</param>
		/// <param name="text">Text to be displayed</param>
		public void Add (int value, string text)
		{	mapValues.Add (text, value);
			// Adding a text or value already present depends on how the map types treat
			// duplicates; the displayed list would still gain a second entry.
			mapItems.Add (value, text);
			Items.Add (text);
		}

		/// <summary>
		/// To get or set the value at the current position.
		/// </summary>

		public int SelectedValue
		{	get
			{	// The control's own selection; -1 when nothing is selected.
				int index = SelectedIndex;
				if (index < 0)
					return -1;
				string s = (string)(Items[index]);
				return mapValues[s];
			}
			// Setting selects by display text, so two values sharing one text cannot be told
			// apart.
			set
			{	string s = mapItems[value];
				SelectedItem = s;
			}
		}

		/// <summary>
		/// Clears the list and all the internal mapping
		/// </summary>

		new public void Clear ()
		{	Items.Clear ();
			// Both maps are emptied with the items so stale entries cannot resolve old values.
			mapValues.Clear ();
			mapItems.Clear ();
		}

	} // class
} // namespace
