/*
 * Label in the shared regular font; the text constructor also sizes the label to fit its text.
 */
using System.Windows.Forms;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Gui.Component
{
    class Component_Label : Label
    {
        public Component_Label()
        {
            this.Font = PropertyService.RegularFont;
        }

        /// <summary>
        /// Layout is suspended so that the font, text and AutoSize changes apply as a single
        /// update.
        /// </summary>
        public Component_Label(string text)
        {
            this.SuspendLayout();
            this.Font = PropertyService.RegularFont;
            this.Text = text;
            this.AutoSize = true;
            this.ResumeLayout();
        }
    }
}
