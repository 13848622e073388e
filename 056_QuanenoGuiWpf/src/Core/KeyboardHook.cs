using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Input;

namespace Quaneno.Gui.Wpf.Core
{
    /// <summary>
    /// Process-wide low-level keyboard hook: reports key presses and releases with the key, the
    /// text it types and the state of Alt and Ctrl. Enabled installs and removes the hook.
    /// </summary>
    public static class KeyboardHook
    {
        private const int WH_KEYBOARD_LL = 13;
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSKEYUP = 0x0105;
        private const int VK_CONTROL = 0x11;
        private const int VK_MENU = 0x12;

        private static int _hookHandle;

        /// <summary>
        /// Kept in a field so the delegate handed to native code is not collected.
        /// </summary>
        private static NativeStructs.HookProc _hookProc;

        public static event EventHandler<KeyEventArgs> GlobalKeyDown;

        public static event EventHandler<KeyEventArgs> GlobalKeyUp;

        public static bool Enabled
        {
            get => _hookHandle != 0;
            set
            {
                if (value && _hookHandle == 0)
                {
                    _hookProc = HookProc;
                    _hookHandle = SetWindowsHookEx(WH_KEYBOARD_LL, _hookProc, GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), 0);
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
                var data = (NativeStructs.KEYBOARDLLHookStruct)Marshal.PtrToStructure(lParam, typeof(NativeStructs.KEYBOARDLLHookStruct));
                var message = wParam.ToInt32();
                if (message == WM_KEYDOWN || message == WM_SYSKEYDOWN)
                {
                    GlobalKeyDown?.Invoke(null, CreateEventArgs(data));
                }
                else if (message == WM_KEYUP || message == WM_SYSKEYUP)
                {
                    GlobalKeyUp?.Invoke(null, CreateEventArgs(data));
                }
            }
            return CallNextHookEx(_hookHandle, nCode, wParam, lParam);
        }

        private static KeyEventArgs CreateEventArgs(NativeStructs.KEYBOARDLLHookStruct data)
        {
            var alt = (GetKeyState(VK_MENU) & 0x8000) != 0;
            var control = (GetKeyState(VK_CONTROL) & 0x8000) != 0;
            // The text the key types with the current keyboard state (shift, caps lock); empty for
            // keys that type nothing.
            var state = new byte[256];
            var text = new StringBuilder(4);
            var keyCode = GetKeyboardState(state) && ToUnicode(data.VirtualKeyCode, data.ScanCode, state, text, text.Capacity, 0) > 0
                ? text.ToString()
                : string.Empty;
            return new KeyEventArgs(KeyInterop.KeyFromVirtualKey(data.VirtualKeyCode), keyCode, alt, control);
        }

        /// <summary>
        /// A key event of the hook. Direction is set for the arrow keys; KeyCode is the text the
        /// key types (empty for keys that type nothing).
        /// </summary>
        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(Key key, string keyCode, bool alt, bool control)
            {
                Key = key;
                KeyCode = keyCode;
                Alt = alt;
                Control = control;
            }

            public Key Key { get; }

            public string KeyCode { get; }

            public bool Alt { get; }

            public bool Control { get; }

            public bool Direction => Key >= Key.Left && Key <= Key.Down;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int SetWindowsHookEx(int idHook, NativeStructs.HookProc lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetModuleHandle(string name);

        [DllImport("user32.dll")]
        private static extern short GetKeyState(int nVirtKey);

        [DllImport("user32.dll")]
        private static extern bool GetKeyboardState(byte[] lpKeyState);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int ToUnicode(int wVirtKey, int wScanCode, byte[] lpKeyState, StringBuilder pwszBuff, int cchBuff, int wFlags);
    }
}
