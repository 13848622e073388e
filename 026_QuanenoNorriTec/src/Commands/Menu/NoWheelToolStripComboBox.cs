/*
 * Stops the mouse wheel from changing a closed toolbar combo box's selection: the inner ComboBox's
 * MouseWheel event is marked handled unless the list is dropped down.
 */
using System.Windows.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class NoWheelToolstripComboBox : ToolStripComboBox
    {
        private System.ComponentModel.IContainer components;

        public NoWheelToolstripComboBox()
            : base()
        {
            InitializeComponent();
            base.ComboBox.MouseWheel += new System.Windows.Forms.MouseEventHandler(ComboBox_MouseWheel);
        }

        void ComboBox_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // WinForms raises MouseWheel with HandledMouseEventArgs, so the cast holds, and
            // setting Handled skips the default scroll that would move the selection.
            if (!DroppedDown) { ((HandledMouseEventArgs)e).Handled = true; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            { components.Dispose(); }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
