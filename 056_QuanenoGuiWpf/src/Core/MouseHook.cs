using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Quaneno.Gui.Wpf.Core
{
    /// <summary>
    /// Process-wide low-level mouse hook: reports moves and button releases even outside the
    /// control or window that started a drag. Enabled installs and removes the hook.
    /// </summary>
    public static class MouseHook
    {
        private const int WH_MOUSE_LL = 14;
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_MBUTTONUP = 0x0208;

        private static int _hookHandle;

        /// <summary>
        /// Kept in a field so the delegate handed to native code is not collected.
        /// </summary>
        private static NativeStructs.HookProc _hookProc;

        public static event EventHandler<MouseEventArgs> GlobalMouseUp;

        public static event EventHandler<MouseEventArgs> GlobalMouseMove;

        public static bool Enabled
        {
            get => _hookHandle != 0;
            set
            {
                if (value && _hookHandle == 0)
                {
                    _hookProc = HookProc;
                    _hookHandle = SetWindowsHookEx(WH_MOUSE_LL, _hookProc, GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), 0);
                    if (_hookHandle == 0)
                    {
                        _hookProc = null;
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }
                }
                else if (!value && _hookHandle != 0)
                {
                    UnhookWindowsHookEx(_hookHandle);
                    _hookHandle = 0;
                    _hookProc = null;
                }
            }
        }

        private static int HookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                var data = (NativeStructs.MOUSELLHookStruct)Marshal.PtrToStructure(lParam, typeof(NativeStructs.MOUSELLHookStruct));
                switch (wParam.ToInt32())
                {
                    case WM_MOUSEMOVE:
                        GlobalMouseMove?.Invoke(null, new MouseEventArgs(Buttons.None, data.Point.X, data.Point.Y));
                        break;
                    case WM_LBUTTONUP:
                        GlobalMouseUp?.Invoke(null, new MouseEventArgs(Buttons.Left, data.Point.X, data.Point.Y));
                        break;
                    case WM_RBUTTONUP:
                        GlobalMouseUp?.Invoke(null, new MouseEventArgs(Buttons.Right, data.Point.X, data.Point.Y));
                        break;
                    case WM_MBUTTONUP:
                        GlobalMouseUp?.Invoke(null, new MouseEventArgs(Buttons.Middle, data.Point.X, data.Point.Y));
                        break;
                }
            }
            return CallNextHookEx(_hookHandle, nCode, wParam, lParam);
        }

        /// <summary>
        /// A mouse event of the hook: the button released (None for a move) and the pointer in
        /// screen coordinates.
        /// </summary>
        public class MouseEventArgs : EventArgs
        {
            public MouseEventArgs(Buttons button, int x, int y)
            {
                Button = button;
                X = x;
                Y = y;
            }

            public Buttons Button { get; }

            public int X { get; }

            public int Y { get; }
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int SetWindowsHookEx(int idHook, NativeStructs.HookProc lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetModuleHandle(string name);
    }
}
