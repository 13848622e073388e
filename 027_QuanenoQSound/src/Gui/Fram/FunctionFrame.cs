using System.Drawing;
using System.Windows.Forms;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Fram
{
	/// <summary>
	/// Group frame of one function of the Auto Process panel: a caption, either a text or a control
	/// such as a check box that switches the function on, above the function's own panel. The
	/// frame sizes itself to the panel.
	/// </summary>
	internal class FunctionFrame : GroupBox
	{
		private readonly Control content;

		public FunctionFrame(string text, Control content)
		{
			this.Font = PropertyService.RegularFont;
			this.Text = text;
			this.content = content;
			Initialize();
		}

		/// <summary>
		/// The header control takes the place of the caption text, on the frame's top edge.
		/// </summary>
		public FunctionFrame(Control header, Control content)
		{
			this.Font = PropertyService.RegularFont;
			this.Text = string.Empty;
			this.content = content;
			Initialize();
			header.Location = new Point(6, 0);
			this.Controls.Add(header);
			header.BringToFront();
		}

		private void Initialize()
		{
			// Height of one text line, to clear the caption at the top of the frame.
			var fontHeight = TextRenderer.MeasureText("_", this.Font).Height;

			this.SuspendLayout();
			content.Location = new Point(3, fontHeight + 1);
			this.ClientSize = new Size(content.Width + 6, content.Height + fontHeight + 4);
			this.Controls.Add(content);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
