/*
 * Shows a small, fixed, centred dialog with no control box, titled with the product name and
 * holding one auto-sized label under a wait cursor; LabelText reads and replaces that label's
 * text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Gui.Forms
{
    /// <summary>
    /// 執行程序的對話盒 
    /// </summary>
    public sealed class ProcessDialog : Form
    {
        private readonly Label _msg;
        public ProcessDialog()
        {
            MaximizeBox = false;
            MinimizeBox = false;
            ControlBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowInTaskbar = false;
            Size = new Size(200, 75);
            Font = new Font("Arial", 9, FontStyle.Regular);
            Text = Application.ProductName;

            _msg = new Label
            {
                AutoSize = true,
                Text = "Executing..."
            };

            Controls.Add(_msg);

            // The label is centred once, after auto-sizing, using the form's outer Width; a Width
            // of 200 and a 70-pixel label give X = 65. Later LabelText changes keep this X.
            _msg.Location = new Point((Width - _msg.Width) / 2, 10);
            Cursor = Cursors.WaitCursor;
        }
        public string LabelText
        {
            get { return _msg.Text; }
            set { _msg.Text = value; }
        }
    }
}
