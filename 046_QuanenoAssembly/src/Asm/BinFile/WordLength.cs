/*
 * Gives the size in bytes of each data unit: 1, 2 or 4.
 */
using System;

namespace Quaneno.Assembly.Asm.BinFile
{
    enum WordLength
    {
        Byte = 1,
        Word = 2,
        DoubleWord = 4
    }
}
