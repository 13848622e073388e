/*
 * A tool strip container that fills its parent, with every panel painted in the system control
 * colour, plus a separator with 3-pixel left and right margins.
 */
using System.Windows.Forms;
using System.Drawing;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Component
{
    class ToolStripConatinerMain : ToolStripContainer
    {
        internal ToolStripConatinerMain()
        {
            this.Dock = DockStyle.Fill;
            this.Name = "ToolStripConatinerMain";
            this.TopToolStripPanel.BackColor = SystemColors.Control;
            this.BottomToolStripPanel.BackColor = SystemColors.Control;
            this.LeftToolStripPanel.BackColor = SystemColors.Control;
            this.RightToolStripPanel.BackColor = SystemColors.Control;
            this.ContentPanel.BackColor = SystemColors.Control;
        }
    }

    class ToolStripSeparatorComponent : ToolStripSeparator
    {
        /// <summary>
        /// The vertical margin is zero so the separator spans the strip height without extra gaps.
        /// </summary>
        public ToolStripSeparatorComponent() :base(){ this.Margin = new Padding(3, 0, 3, 0);}
    }
}
