using System.Windows.Forms;

namespace Quaneno.Md2FileConverter.Gui {
	/// <summary>
	/// A horizontal separator: an etched line across the middle of the control; its text is not
	/// shown.
	/// </summary>
	internal class SplitLine : Control {
		public SplitLine() {
			this.SetStyle(ControlStyles.ResizeRedraw, true);
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			ControlPaint.DrawBorder3D(e.Graphics, 0, this.Height / 2 - 1, this.Width, 2, Border3DStyle.Etched, Border3DSide.Top);
		}
	}
}
