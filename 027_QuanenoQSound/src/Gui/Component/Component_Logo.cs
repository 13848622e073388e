/*
 * Panel that fills its parent with a white background and shows the logo resource centred and
 * unscaled.
 */
using System.Windows.Forms;
using Quaneno.QSound.Service;
using Quaneno.QSound.Properties;
using System.Drawing;

namespace Quaneno.QSound.Gui.Component
{
    class Component_Logo : Panel
    {
        public Component_Logo()
        {
            this.Dock = DockStyle.Fill;
            this.BackColor = Color.White;
            this.BackgroundImage = Properties.Resources.QuanenoLogo;
            this.BackgroundImageLayout = ImageLayout.Center;
        }
    }
}
