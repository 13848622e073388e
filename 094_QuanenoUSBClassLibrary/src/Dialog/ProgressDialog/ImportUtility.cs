/*
 * Declares the user32 functions and window-style constants the progress dialogs use to read and
 * rewrite a window's style and extended style, reposition it with SetWindowPos and change items of
 * its system menu. GWL is typed to match the index parameter, so it is passed directly, while the
 * style flags are uint and must be cast to int before they go through SetWindowLong.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaneno.USBClassLibrary.Dialog.ProgressDialog
{
    /// <summary>
    /// The user32 calls the dialogs use to change their window frame and system menu.
    /// </summary>
    internal static class ImportUtility
    {
        /// <summary>
        /// Only this import sets SetLastError, so Marshal.GetLastWin32Error reports a meaningful
        /// code only after GetWindowLong, not after the other calls.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int GetWindowLong(IntPtr hWnd, GWL nIndex);

        [DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hWnd, GWL nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        internal static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int width, int height, uint flags);

        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern bool EnableMenuItem(IntPtr hMenu, uint uIdEnableItem, int uEnable);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetSystemMenu([In] IntPtr hWnd, [In] bool bRevert);
    }

    /// <summary>
    /// Window long indexes for GetWindowLong and SetWindowLong.
    /// </summary>
    internal enum GWL
    {
        GWL_EXSTYLE = -20,
        GWL_STYLE = -16,
    }

    [Flags]
    internal enum WindowStyles : uint
    {
        /// <summary>
        /// Declared as uint, so it needs a cast before it can be combined with the int that
        /// GetWindowLong returns.
        /// </summary>
        WS_SYSMENU = 0x00080000,
    }

    [Flags]
    internal enum WindowStylesEx : uint
    {
        WS_EX_DLGMODALFRAME = 0x00000001,
    }
}
