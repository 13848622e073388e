/*
 * Menu command whose Run does nothing and which is always enabled and never checked. It paints its
 * own background as a vertical gradient from a pale to a deeper yellow with a red outline, then
 * calls the base painting.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Quaneno.NorriTec.Gui;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class OptionsCommand : AbstractMenuCommand
	{
		public override void Run()
		{
		}

		public override void Paint(PaintEventArgs e)
		{
			// Width and height shrink by one because DrawRectangle covers one pixel past its size:
			// a 100 by 20 clip gives a 99 by 19 rectangle whose outline spans pixels 0 to 99.
			LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(e.ClipRectangle.Location, new Size(e.ClipRectangle.Width - 1, e.ClipRectangle.Height - 1)),
				Color.FromArgb(255, 244, 205), Color.FromArgb(255, 214, 153), LinearGradientMode.Vertical);
			e.Graphics.FillRectangle(brush, new Rectangle(e.ClipRectangle.Location, new Size(e.ClipRectangle.Width - 1, e.ClipRectangle.Height - 1)));
			e.Graphics.DrawRectangle(Pens.Red, new Rectangle(e.ClipRectangle.Location, new Size(e.ClipRectangle.Width - 1, e.ClipRectangle.Height - 1)));
			base.Paint(e);
		}

		public override bool IsEnabled
		{
			get
			{
				return true;
			}
		}

		public override bool IsChecked
		{
			get
			{
				return false;
			}
		}
	}
}
