using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Dialog
{
    /// <summary>
    /// Dialog around one settings panel. OK runs the panel's Excute and closes with OK only when it
    /// succeeds; Cancel closes without running it. With ButtonLayout.None the dialog has no buttons
    /// and only shows the panel.
    /// </summary>
    internal class SettingDialog : Form
    {
        public enum ButtonLayout { OKCancel, None }

        private const int Spacing = 10;

        private readonly AbstractSettingPanel panel;
        private readonly Button ok = new Button();
        private readonly Button cancel = new Button();

        public SettingDialog(Form owner, AbstractSettingPanel panel)
            : this(owner, panel, FormBorderStyle.FixedDialog, ButtonLayout.OKCancel)
        {
        }

        public SettingDialog(Form owner, AbstractSettingPanel panel, FormBorderStyle borderStyle, ButtonLayout layout)
        {
            this.panel = panel;

            this.SuspendLayout();
            this.Font = PropertyService.RegularFont;
            this.FormBorderStyle = borderStyle;
            this.MaximizeBox = borderStyle == FormBorderStyle.Sizable;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Owner = owner;
            if (owner != null)
            {
                this.Icon = owner.Icon;
            }

            panel.Location = new Point(Spacing, Spacing);
            this.Controls.Add(panel);

            int height = panel.Height + Spacing * 2;
            if (layout == ButtonLayout.OKCancel)
            {
                ok.Text = "OK";
                ok.Font = PropertyService.RegularFont;
                ok.Size = new Size(80, 28);
                ok.Click += ok_Click;

                cancel.Text = "Cancel";
                cancel.Font = PropertyService.RegularFont;
                cancel.Size = new Size(80, 28);
                cancel.DialogResult = DialogResult.Cancel;

                // The buttons sit under the panel, right-aligned with it.
                cancel.Location = new Point(panel.Right - cancel.Width, height);
                ok.Location = new Point(cancel.Left - ok.Width - 6, height);
                ok.Anchor = cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                this.Controls.AddRange(new Control[] { ok, cancel });

                this.AcceptButton = ok;
                this.CancelButton = cancel;
                height += ok.Height + Spacing;
            }

            this.ClientSize = new Size(panel.Width + Spacing * 2, height);
            if (borderStyle == FormBorderStyle.Sizable)
            {
                this.MinimumSize = this.Size;
            }
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ok_Click(object sender, EventArgs e)
        {
            // The panel checks and stores its values; a refused value keeps the dialog open.
            if (panel.Excute())
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
    }
}
