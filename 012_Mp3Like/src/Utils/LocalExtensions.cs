using System;
using System.Windows;
using System.Windows.Interop;

namespace Mp3Like.Utils
{
    /// <summary>
    /// Helpers for the handlers of the window template (Styles/WindowStyle).
    /// </summary>
    internal static class LocalExtensions
    {
        /// <summary>
        /// Runs the action on the window whose template holds the element; an element outside a
        /// window template does nothing.
        /// </summary>
        public static void ForWindowFromTemplate(this object templateFrameworkElement, Action<Window> action)
        {
            if ((templateFrameworkElement as FrameworkElement)?.TemplatedParent is Window window)
            {
                action(window);
            }
        }

        public static IntPtr GetWindowHandle(this Window window)
        {
            return new WindowInteropHelper(window).Handle;
        }
    }
}
