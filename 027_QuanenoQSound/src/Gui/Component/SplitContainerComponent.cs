/*
 * A split container that fills its parent, holds two given controls, and keeps Panel2 at a fixed
 * size when it is resized. Layout is suspended while the controls and size are set.
 */
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.Component
{
    class SplitContainerComponent : SplitContainer
    {
        /// <summary>
        /// Width minus Panel2MinSize, floored at 0; e.g. a width of 500 with Panel2MinSize 25 gives
        /// 475.
        /// </summary>
        public int MaxSplitDistance
        {
            get
            {
                var max = this.Width - this.Panel2MinSize;
                if (max > 0)
                    return max;
                return 0;
            }
        }
        public SplitContainerComponent(Control panel1Control, Control panel2Control)
        {
            this.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.Panel2.SuspendLayout();
            this.Dock = System.Windows.Forms.DockStyle.Fill;

            this.Panel1.Controls.Add(panel1Control);
            this.Panel2.Controls.Add(panel2Control);
            this.Size = new System.Drawing.Size(panel1Control.Width , panel1Control.Height + panel2Control.Height + SplitterWidth);
            this.FixedPanel = FixedPanel.Panel2;
            this.Panel2.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
