using System.Drawing;
using System.Windows.Forms;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Dialog
{
    /// <summary>
    /// Modal wait box shown while a command works on a background thread; the worker closes it
    /// when it is done. It has no close button, so the user cannot dismiss it early.
    /// </summary>
    internal class ProcessDialog : Form
    {
        public ProcessDialog()
        {
            this.SuspendLayout();

            var picture = new PictureBox
            {
                Image = Properties.Resources.Processing,
                SizeMode = PictureBoxSizeMode.CenterImage,
                Location = new Point(12, 12),
                Size = new Size(48, 48)
            };
            var label = new Label
            {
                Text = "Processing...",
                Font = PropertyService.RegularFont,
                AutoSize = true,
                Location = new Point(72, 30)
            };

            this.Text = "Q-Sound";
            this.Font = PropertyService.RegularFont;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(220, 72);
            this.Controls.AddRange(new Control[] { picture, label });
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
