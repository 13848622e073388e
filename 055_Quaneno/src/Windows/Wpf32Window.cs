using System;
using System.Windows.Interop;

namespace Quaneno.Windows
{
    /// <summary>
    /// A WPF window as the owner of a Windows Forms dialog.
    /// </summary>
    public class Wpf32Window : System.Windows.Forms.IWin32Window
    {
        private readonly System.Windows.Window window;

        public Wpf32Window(System.Windows.Window window)
        {
            this.window = window;
        }

        public IntPtr Handle => window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
    }
}
