/*
 * A program memory covering all of the ROM from address 0, with filling off and a fill value of
 * zero.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class Ny8ProgramMemory : ProgramMemory
    {
        public Ny8ProgramMemory(IMicronMaskRom micron, int pageSize)
            : base(micron, pageSize)
        {
            Fill = false;
            FillVal = 0;
            Start = 0;
            Size = micron.RomSizeInWord * 2;
        }
    }
}
