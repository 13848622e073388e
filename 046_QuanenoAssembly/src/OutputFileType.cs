using System;

namespace Quaneno.Assembly
{
    /// <summary>
    /// Flags enum, so kinds combine with bitwise OR; value 16 is not used, so Map is 8 and List is
    /// 32.
    /// </summary>
    [Flags]
    public enum OutputFileType
    {
        Elf = 1,
        RiffBin = 2,
        Fpga = 4,
        Map = 8,
        List = 32,
        Disassemble = 64
    }
}
