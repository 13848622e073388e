/*
 * Builds a small, fixed-size modal form in code with a masked code box and OK and Cancel buttons.
 * OK only shows a warning or an error message and refocuses the box; Cancel alone sets a
 * DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.NorriTec.Utility;

namespace Quaneno.NorriTec.Gui.Dialog
{
    /// <summary>
    /// Asks for the code of the engineer mode. The code is not part of this source, so no input
    /// is accepted: an empty code asks for one, any other is refused, and the dialog only closes
    /// by Cancel.
    /// </summary>
    public class AdvanceDialog : Form
    {
        private Label codeLabel;
        private TextBox codeTextBox;
        private Button okButton;
        private Button cancelButton;

        public AdvanceDialog()
        {
            InitialComponent();
        }

        private void InitialComponent()
        {
            // Layout is suspended while the controls are added and placed, then a single layout
            // pass runs at the end.
            SuspendLayout();
            codeLabel = new Label();
            codeLabel.AutoSize = true;
            codeLabel.Location = new Point(10, 13);
            codeLabel.Text = "Code:";
            Controls.Add(codeLabel);

            codeTextBox = new TextBox();
            codeTextBox.Location = new Point(60, 10);
            codeTextBox.Width = 200;
            codeTextBox.UseSystemPasswordChar = true;
            Controls.Add(codeTextBox);

            okButton = new Button();
            okButton.Text = "OK";
            okButton.Location = new Point(104, 40);
            // OK has no DialogResult, so neither clicking it nor pressing Enter, which
            // AcceptButton routes to it, ever closes the form.
            okButton.Click += okButton_Click;
            Controls.Add(okButton);

            cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.Location = new Point(185, 40);
            // DialogResult.Cancel closes the modal form with that result, and as CancelButton this
            // button also answers the Escape key.
            cancelButton.DialogResult = DialogResult.Cancel;
            Controls.Add(cancelButton);

            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(272, 75);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Advance";
            ResumeLayout(false);
            PerformLayout();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (codeTextBox.Text.Length == 0)
            {
                MessageBoxEx.Show(this, MessageBook.GetMessage(4), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                MessageBoxEx.Show(this, MessageBook.GetMessage(5), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Selecting all the text and refocusing lets the user type over the refused entry
            // straight away.
            codeTextBox.SelectAll();
            codeTextBox.Focus();
        }
    }
}
