/*
 * Scroll bar that maps a long range onto a fixed int range: SetRange stores offset and scale, and
 * GetValue and SetValue convert between bar positions and long values with them.
 */
using System;
using System.Windows.Forms;

namespace ClassLib
{
    public class HScrollBarX : HScrollBar
    {
        private const int range = 1000000000;
        private double scale = 1;
        private long offset;

        public bool IsRight
        {
            // True when the visible page reaches the end, allowing slack of 1/500 of the span.
            get { return (Value + LargeChange + (Maximum - Minimum) / 500) >= Maximum; }
        }

        public void SetRange(long min, long max, long page)
        {
            double x = max - min;
            offset = min;
            // Example: min 0 and max 2e9 give scale 0.5, so page 1e8 becomes LargeChange 5e7.
            scale = range / x;

            Minimum = 0;
            Maximum = range - 1;
            LargeChange = (int)Math.Min(page * scale, range);
            SmallChange = LargeChange / 20;
            Value = Math.Max(Value, Minimum);
            Value = Math.Min(Value, Maximum + 1 - LargeChange);
            Enabled = LargeChange < Maximum;
        }

        public long GetValue(int value)
        {
            return offset + (long)(value / scale);
        }

        public void SetValue(long value)
        {
            int x = (int)((value - offset) * scale);
            x = Math.Max(x, Minimum);
            x = Math.Min(x, Maximum - LargeChange + 1);
            Value = x;
        }
    }
 }
