/*
 * Win32 values that mirror the CreateFile share mode and creation disposition, plus the OVERLAPPED
 * structure used for asynchronous I/O.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaneno.USBClassLibrary.USBClassBase
{
    /// <summary>
    /// The values are bit flags and combine with OR. For example, FILE_SHARE_READ |
    /// FILE_SHARE_WRITE is 0x3.
    /// </summary>
    [Flags]
    internal enum NativeFileShare : uint
    {
        NONE = 0x00000000,
        FILE_SHARE_READ = 0x00000001,
        FILE_SHARE_WRITE = 0x00000002,
        FILE_SHARE_DEELETE = 0x00000004
    }

    internal enum NativeFileMode : uint
    {
        CREATE_NEW = 1,
        CREATE_ALWAYS = 2,
        OPEN_EXISTING = 3,
        OPEN_ALWAYS = 4,
        TRUNCATE_EXISTING = 5
    }

    [StructLayout(LayoutKind.Explicit, Size = 20)]
    internal struct OVERLAPPED
    {
        [FieldOffset(0)]
        public uint Internal;
        [FieldOffset(4)]
        public uint InternalHigh;
        [FieldOffset(8)]
        public uint Offset;
        [FieldOffset(12)]
        public uint OffsetHigh;
        /// <summary>
        /// Pointer sits at offset 8 with Offset, mirroring the native union, so writing one
        /// overwrites the other.
        /// </summary>
        [FieldOffset(8)]
        public IntPtr Pointer;
        [FieldOffset(16)]
        public IntPtr hEvent;
    }
}
