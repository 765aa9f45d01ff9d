/*
 * Maps a double range onto a fixed integer range of 1e9 scrollbar steps. The mapping is inverted,
 * so the top of the bar shows the highest value.
 */
using System;
using System.Windows.Forms;


namespace ClassLib{

	
	public class VScrollBarX : VScrollBar{
		private const int range = 1000000000;
		private double offset;
		private double scale = 1;
		
		public void SetRange(double min, double max, double page) {
			double input = max - min;
			offset = min;
			// E.g. min 0, max 100, page 10: scale 1e7, LargeChange 1e8, SmallChange 5e6.
			scale = range  / input;
			
			Minimum = 0;
			Maximum = range - 1;
			LargeChange = (int)Math.Min(page * scale, range);
			SmallChange = LargeChange / 20;
			
			
			Value = Math.Max(Value, Minimum);
			Value = Math.Min(Value, Maximum + 1 - LargeChange);
			
			
			Enabled = (LargeChange < Maximum);
		}
		
		
		public double GetValue() {
			return offset + (Maximum + 1 - LargeChange - Value) / scale;
		}
		
		public void SetValue(double value) {
			int input = (int)((value - offset) * scale);
			input = Math.Max(input, Minimum);
			input = Math.Min(input, Maximum + 1 - LargeChange);
			
			Value = Maximum + 1 - LargeChange - input;
		}
	}
	
	
}//ns
