/*
 * Turns WinForms or WPF mouse wheel deltas into a number of lines to scroll, keeping leftover
 * delta between calls.
 */
using System;
using System.Windows.Forms;

namespace Quaneno.Gui.Wpf.Dialog.AutoComplete
{
	internal class MouseWheelHandler
	{
		private const int WHEEL_DELTA = 120;

		int mouseWheelDelta;

		public int GetScrollAmount(MouseEventArgs e)
		{
			mouseWheelDelta += e.Delta;
			int scrollLines = Math.Max(SystemInformation.MouseWheelScrollLines, 1);
			// With 3 lines per notch, a 120 delta gives 3; a 30 delta gives 0, and the 30 is kept
			// for the next call.
			int scrollAmount = mouseWheelDelta * scrollLines / WHEEL_DELTA;
			mouseWheelDelta %= Math.Max(1, WHEEL_DELTA / scrollLines);
			return scrollAmount;
		}

		public int GetScrollAmount(System.Windows.Input.MouseWheelEventArgs e)
		{
			mouseWheelDelta += e.Delta;
			int scrollLines = Math.Max(SystemInformation.MouseWheelScrollLines, 1);
			int scrollAmount = mouseWheelDelta * scrollLines / WHEEL_DELTA;
			mouseWheelDelta %= Math.Max(1, WHEEL_DELTA / scrollLines);
			return scrollAmount;
		}
	}
}
