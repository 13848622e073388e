using System;

namespace Quaneno.Assembly
{
    /// <summary>
    /// Flags enum, so kinds combine with bitwise OR; Log (16) is the front end's request for the
    /// build log.
    /// </summary>
    [Flags]
    public enum OutputFileType
    {
        Elf = 1,
        RiffBin = 2,
        Fpga = 4,
        Map = 8,
        Log = 16,
        List = 32,
        Disassemble = 64
    }
}
