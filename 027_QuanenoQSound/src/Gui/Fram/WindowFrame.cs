/*
 * Draws a caption-style frame: the control is filled with the system active-caption colour and its
 * Text is drawn near the top-left, while an inner sunken MainPanel covers the rest. The
 * constructor runs the designer-style InitializeComponent first, then builds MainPanel from the
 * control's size at that moment and anchors it on all four sides so it follows later resizes.
 * Setting Text stores the string and repaints at once.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;


namespace Quaneno.QSound.Gui.Fram
{
	internal class WindowFrame : UserControl
	{
		protected Panel MainPanel;
		private IContainer components;


		#region Fields.

		private string _Text = "Window";

		#endregion

		#region Properties.

		public new string Text
		{
			get
			{
				return _Text;
			}
			set
			{
				_Text = value;
				this.Refresh();
			}
		}

		#endregion

		public WindowFrame()
		{
			InitializeComponent();
			InitailComponent();
		}


		#region Function.

		private void InitailComponent()
		{
			MainPanel = new Panel();
			this.SuspendLayout();
			MainPanel.BorderStyle = BorderStyle.Fixed3D;
			MainPanel.Dock = DockStyle.None;
			MainPanel.Location = new Point(3, 26);
			// Leaves 3 pixels at each side and bottom and a 26-pixel caption strip on top; a
			// 200×100 frame gives a 194×71 panel at (3, 26).
			MainPanel.Size = new System.Drawing.Size(this.Width - 6, this.Height - 29);
			MainPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.Paint += new PaintEventHandler(UserControl2_Paint);
			this.Controls.Add(MainPanel);
			this.ResumeLayout(false);
			this.PerformLayout();
		}


		#endregion

		#region UI Events.

		private void UserControl2_Paint(object sender, PaintEventArgs e)
		{
			// With Opaque set, the background is not erased before painting, which is why the
			// handler fills the whole client rectangle itself.
			this.SetStyle(ControlStyles.Opaque, true);


			Brush Brush_ValueS;
			Brush_ValueS = new SolidBrush(SystemColors.ActiveCaptionText);
			e.Graphics.FillRectangle(new SolidBrush(SystemColors.ActiveCaption), new Rectangle(0, 0, this.Width, this.Height));
			// Reads the Text property, so it shows the stored _Text rather than the base control
			// text.
			e.Graphics.DrawString(Text, SystemFonts.CaptionFont, Brush_ValueS, 7, 7);
		}
		#endregion

		#region Disposeable.

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
