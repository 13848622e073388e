/*
 * Combo boxes in the shared regular font; the integer variant rejects typed characters other than
 * digits and backspace.
 */
using System.Resources;
using System.Windows.Forms;
using Quaneno.QSound.Gui;
using System.Text.RegularExpressions;
using Quaneno.QSound.Properties;
using System.Drawing;
using Quaneno.QSound.Service;
using Quaneno.SpiEncoder.Domain;

namespace Quaneno.QSound.Gui.Component
{
    class Component_Combox : ComboBox
    {
        public Component_Combox()
        {
            this.SuspendLayout();
            FormattingEnabled = true;
            Font = PropertyService.RegularFont;
            ResumeLayout();
        }
    }

    class Component_INTCombox : Component_Combox 
    {
        Regex regex = new Regex(@"[0-9]");

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Backspace always passes so editing still works; any other character that is not a
            // digit is marked handled and is not inserted.
            if (e.KeyChar != (char)8)
            {
                if (!regex.IsMatch(e.KeyChar.ToString()))
                {
                    e.Handled = true;
                }
            }
            base.OnKeyPress(e);
        }
    }


}
