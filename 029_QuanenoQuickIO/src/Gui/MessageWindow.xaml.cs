/*
 * Removes the minimize button from the message window by clearing that bit in the native window
 * style through the user32 style calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    internal partial class MessageWindow : Window
    {
        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 65536;
        private const int WS_MINIMIZEBOX = 131072;

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern int GetWindowLong(nint hwnd, int index);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(nint hwnd, int index, int value);

        public MessageWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The native handle exists by this point, so the style can be read and rewritten here
        /// before the window is shown.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            nint hwnd = new WindowInteropHelper(this).Handle;
            int value = GetWindowLong(hwnd, GWL_STYLE);
            // Only the minimize bit is cleared, and every other style bit is kept.
            SetWindowLong(hwnd, GWL_STYLE, value & (~WS_MINIMIZEBOX));
            base.OnSourceInitialized(e);
        }
    }
}
