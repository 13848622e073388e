using System;
using System.Runtime.InteropServices;

namespace Quaneno.Audio.Encode.Util
{
    internal static class Struct
    {
        internal static byte[] ToByteArray(this object obj)
        {
            // Marshal.SizeOf throws for types that have no marshalable layout.
            var len = Marshal.SizeOf(obj);
            var bytes = new byte[len];
            IntPtr ptr = Marshal.AllocHGlobal(len);
            // Passing false leaves the freshly allocated memory untouched before the copy.
            Marshal.StructureToPtr(obj, ptr, false);
            Marshal.Copy(ptr, bytes, 0, len);
            Marshal.FreeHGlobal(ptr);
            return bytes;
        }
    }
}
