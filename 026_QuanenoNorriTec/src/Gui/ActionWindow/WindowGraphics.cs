using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// Graphics that draws straight onto a control's window, outside its Paint event; what is
    /// drawn stays until the next repaint.
    /// </summary>
    class WindowGraphics : IDisposable
    {
        public Graphics Graphics { get; private set; }

        public WindowGraphics(Control control)
        {
            Graphics = control.CreateGraphics();
        }

        public void Dispose()
        {
            Graphics.Dispose();
        }
    }
}
