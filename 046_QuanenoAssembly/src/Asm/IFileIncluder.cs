/*
 * Loads a named file as raw bytes, and can be reset.
 */
using System;

namespace Quaneno.Assembly.Asm
{
    interface IFileIncluder
    {
        byte[] LoadFile(String filename);
        void Reset();
    }
}
