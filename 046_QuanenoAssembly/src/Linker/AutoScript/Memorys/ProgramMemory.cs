/*
 * Program memory for the ROM after the reserved block. Start is (end word + 1) * 2, clamped to 0,
 * and Size is the rest. For example, end word 0x3F and 4096 words give Start 0x80 and Size 0x1F80.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class ProgramMemory : AbstractScriptMemory
    {
        public ProgramMemory(IMicronMaskRom micron, int pageSize)
            : base(micron, AutoSectionName.Program)
        {
            PageSize = pageSize;
            Start = (micron.ReservedRomEndAddress + 1) * 2;
            if (Start < 0)
            {
                Start = 0;
            }
            Size = micron.RomSizeInWord * 2 - Start;
            Define = false;
            Omission = true;
        }
    }
}
