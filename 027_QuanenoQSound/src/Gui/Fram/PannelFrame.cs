using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Fram
{
	/// <summary>
	/// Docked window of the main form: a caption strip shows TitleText, its close button hands the
	/// click to OnCencelButtonClick, and the controls given to AddRange fill the area below it.
	/// </summary>
	internal class PannelFrame : UserControl
	{
		private const int CaptionHeight = 22;

		private readonly Panel caption = new Panel();
		private readonly Label title = new Label();
		private readonly Button cancel = new Button();
		private readonly Panel content = new Panel();

		public PannelFrame()
		{
			this.SuspendLayout();

			title.Dock = DockStyle.Fill;
			title.TextAlign = ContentAlignment.MiddleLeft;
			title.Font = PropertyService.BoldFont;
			title.ForeColor = SystemColors.ActiveCaptionText;

			cancel.Dock = DockStyle.Right;
			cancel.Width = CaptionHeight;
			cancel.Text = "×";
			cancel.FlatStyle = FlatStyle.Flat;
			cancel.FlatAppearance.BorderSize = 0;
			cancel.TabStop = false;
			cancel.Click += (sender, e) => OnCencelButtonClick();

			caption.Dock = DockStyle.Top;
			caption.Height = CaptionHeight;
			caption.BackColor = SystemColors.ActiveCaption;
			// The button is added last so it docks first and the title fills what is left.
			caption.Controls.AddRange(new Control[] { title, cancel });

			content.Dock = DockStyle.Fill;
			content.AutoScroll = true;

			// The caption is added last so it docks to the top before the content fills the rest.
			this.Controls.AddRange(new Control[] { content, caption });
			this.ResumeLayout(false);
		}

		public string TitleText
		{
			get { return title.Text; }
			set { title.Text = value; }
		}

		/// <summary>
		/// Adds the controls to the area below the caption; docked controls dock there.
		/// </summary>
		public void AddRange(Control[] controls)
		{
			content.Controls.AddRange(controls);
		}

		/// <summary>
		/// Called when the caption's close button is clicked.
		/// </summary>
		protected virtual void OnCencelButtonClick()
		{
		}
	}
}
