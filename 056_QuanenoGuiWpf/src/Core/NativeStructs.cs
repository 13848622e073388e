/*
 * Declares a hook callback delegate and int-only structs for keyboard and mouse hook data; field
 * order fixes each struct's sequential memory layout.
 */
using System;

namespace Quaneno.Gui.Wpf.Core
{
    internal static class NativeStructs
    {
        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        public struct KEYBOARDLLHookStruct
        {
            public int VirtualKeyCode;
            public int ScanCode;
            public int Flags;
            public int Time;
            public int ExtraInfo;
        }

        public struct MOUSELLHookStruct
        {
            /// <summary>
            /// Point sits inline first, so X and Y lead the mouse struct.
            /// </summary>
            public Point Point;
            public int MouseData;
            public int Flags;
            public int Time;
            public int ExtraInfo;
        }

        public struct Point
        {
            public int X;
            public int Y;
        }
    }
}
