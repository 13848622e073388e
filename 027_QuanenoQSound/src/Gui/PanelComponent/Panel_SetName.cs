/*
 * Collects a short name. NameTextBox blocks every keystroke except letters, digits and backspace,
 * and stops input at 10 characters. Excute accepts the name only when it is not blank after
 * trimming.
 */
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Service;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.PanelComponent
{
    class Panel_SetName : AbstractSettingPanel
    {
        public string KeyInName
        {
            get
            {
                return keyIn.Text;
            }
            set
            {
                keyIn.Text = value;
            }
        }
        
        private readonly NameTextBox keyIn = new NameTextBox();

        public Panel_SetName()
        {
            SuspendLayout();
            
            this.Controls.Add(keyIn);
            keyIn.Location = new Point(10, 8);
            Size = new Size(150, 40);

            ResumeLayout();
        }

        public override bool Excute()
        {
            // An empty field, or one left holding only whitespace, returns false.
            return keyIn.Text.Trim() != string.Empty;
        }
    }

    class NameTextBox : TextBox
    {
        public NameTextBox()
        {
            SuspendLayout();
            Font = PropertyService.RegularFont;
            BackColor = Color.White;
            TextAlign = HorizontalAlignment.Left;
            Width = 130;

            ResumeLayout();
        }

        /// <summary>
        /// Backspace is always let through. Once the text holds 10 characters (Length &gt; 9),
        /// every other key is blocked. Char.IsLetter accepts letters from any script, not only A to
        /// Z.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b' && !Char.IsLetter(e.KeyChar) && !Char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }

            if (Text.Length > 9 && e.KeyChar != '\b')
            {
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }
    }
}
