/*
 * A ROM position that can step forward and render itself as text.
 */
using System;

namespace Quaneno.Assembly.Asm
{
    interface IAddress
    {
        int RomAddress { get; }
        IAddress Advance(int step);
        String GetText();
    }
}
