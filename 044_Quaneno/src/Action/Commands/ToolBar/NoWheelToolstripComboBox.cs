/*
 * Toolbar combo box that swallows mouse-wheel scrolling while its list is closed, so the wheel
 * cannot change the selection by accident.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Quaneno.Action.Commands.ToolBar
{
    public class NoWheelToolstripComboBox : ToolStripComboBox
    {
        private IContainer components;
        public NoWheelToolstripComboBox()
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.ComboBox.MouseWheel += ComboBox_MouseWheel;
        }
        /// <summary>
        /// Marking the event handled stops the combo box from stepping its selection; with the list
        /// open, the wheel still scrolls it.
        /// </summary>
        private void ComboBox_MouseWheel(object sender, MouseEventArgs e)
        {
            if (!DroppedDown)
                ((HandledMouseEventArgs)e).Handled = true;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
