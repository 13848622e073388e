using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
    /// <summary>
    /// A normal dialog with a mouse cursor when the state of some components 
    /// are blocked without responding to user's actions.
    /// It is used in any possible time-consuming operation.
    /// </summary>
    public class ProcessDialog : Form
    {
        /// <summary>
        /// The constructor of <c>ProcessDialog</c> class. Initialize default settings.
        /// </summary>
        public ProcessDialog()
        {
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            // Without a control box the window has no close button, so the code that shows it has
            // to close it.
            this.ControlBox = false;
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ShowInTaskbar = false;
            this.Size = new Size(200, 75);
            this.Font = new Font("Arial", 9F);
            this.Text = Application.ProductName;
            Label processLabel = new Label
            {
                AutoSize = true,
                Text = "Executing..."
            };
            this.Controls.Add(processLabel);
            // Centred on the outer form width of 200. For example, a label 70 pixels wide is
            // placed at x = (200 - 70) / 2 = 65.
            processLabel.Location = new Point((this.Width - processLabel.Width) / 2, 10);
            // The wait cursor applies only while the pointer is over this form.
            this.Cursor = Cursors.WaitCursor;
        }
    }
}
