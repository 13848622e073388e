using System.Collections.Generic;

namespace Quaneno.Tools.DALSAFEN_NX1
{
    /// <summary>
    /// One program header (segment) of an NDS32 ELF file and the sections mapped into it.
    /// </summary>
    public sealed class NDS32ElfProgramHeader
    {
        public string Type;

        public int VirtAddr;

        public int PhysAddr;

        public readonly List<string> Sections = new List<string>();
    }

    /// <summary>
    /// The program headers of an ELF file, in file order, so an index is the segment number.
    /// </summary>
    public sealed class NDS32ElfProgramHeaderList : List<NDS32ElfProgramHeader>
    {
    }
}
