using System;
using System.Runtime.InteropServices;

namespace Quaneno.MIDIConverter.Utils
{

    internal static class Struct
    {
        /// <summary>
        /// Size and layout follow the marshaling rules, not the managed layout, and obj must be a
        /// type that can be marshaled.
        /// </summary>
        internal static Byte[] ToByteArray(this object obj)
        {
            var size = Marshal.SizeOf(obj);
            var target = new byte[size];
            var structPtr = Marshal.AllocHGlobal(size);
            // Passing false leaves the block's contents unfreed, since this block has only just
            // been allocated.
            Marshal.StructureToPtr(obj, structPtr, false);
            Marshal.Copy(structPtr, target, 0, size);
            Marshal.FreeHGlobal(structPtr);
            return target;
        }
    }
}
