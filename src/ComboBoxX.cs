/*
 * Combo box pairing each shown text with an integer: two maps kept in step with the item list let
 * the selection be read or set by value.
 */
using System.Windows.Forms;

namespace ClassLib
{
   public class ComboBoxX : ComboBox
   {
      private MapStringToInt mapValues = new MapStringToInt();
      private MapIntToString mapItems = new MapIntToString();

      public void Add(int value, string text)
      {
         mapValues.Add(text, value);
         mapItems.Add(value, text);
         Items.Add(text);
      }

      public int SelectedValue
      {
         get
         {
            int i = SelectedIndex;
            // With nothing selected SelectedIndex is -1, which is returned as the value.
            if (i < 0)
            {
               return -1;
            }
            string text = (string)(Items[i]);
            return mapValues[text];
         }
         set
         {
            // Setting maps the value back to its text, then selects that item.
            string text = mapItems[value];
            SelectedItem = text;
         }
      }

      public void Clear()
      {
         Items.Clear();
         mapValues.Clear();
         mapItems.Clear();
      }
   }
}
