/*
 * A user control that stacks its given controls in one left-aligned column and sizes itself to fit
 * them. Nothing is laid out until Initailization is called, which should happen after the controls
 * and padding values are final.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Component
{
    class ContextPanel : UserControl
    {
        public int PaddingControl { get; set; } = 2;
        public int PaddingTop { get; set; } = 2;
        public int PaddingButton { get; set; } = 2;
        public int PaddingLeft { get; set; } = 3;
        public int PaddingRight { get; set; } = 3;

        readonly Control[] controls;
        public ContextPanel()
        {
            this.Font = PropertyService.RegularFont;
        }

        public ContextPanel(Control[] Controls) : this()
        {
            this.controls = Controls;
        }

        /// <summary>
        /// Each control goes below the previous one, separated by PaddingControl. With the default
        /// padding and two controls of heights 20 and 30 and widths 100 and 80, they sit at (3, 2)
        /// and (3, 24), and the panel becomes 106 by 56. Every control takes the panel's font. A
        /// null or empty array leaves the panel untouched.
        /// </summary>
        public void Initailization()
        {
            if (controls == null || controls.Length < 1)
                return;
            this.SuspendLayout();
            this.Controls.AddRange(controls);
            int height = 0, width = 0;
            for (int i = 0; i < this.controls.Length; i++)
            {
                if (i == 0)
                {
                    controls[0].Location = new Point(PaddingLeft, PaddingTop);
                }
                else
                {
                    controls[i].Location = new Point(PaddingLeft, controls[i - 1].Location.Y + controls[i - 1].Height + PaddingControl);
                }
                controls[i].Font = this.Font;
                width = controls[i].Width > width ? controls[i].Width : width;
                if (i == this.controls.Length - 1)
                {
                    height = controls[i].Location.Y + controls[i].Height + this.PaddingButton;
                }
            }
            this.Size = new Size(width + this.PaddingLeft + this.PaddingRight, height);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
