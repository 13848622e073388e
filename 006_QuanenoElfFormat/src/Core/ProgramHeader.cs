/*
 * Holds the fields of one ELF program header as plain public fields, with no reading or writing of
 * its own.
 */
namespace Quaneno.ElfFormat.Core
{
    class ProgramHeader
    {
        public int p_align;
        public int p_filesz;
        public int p_flags;
        public int p_memsz;
        public int p_offset;
        public P_Type p_type;
        public int p_vaddr;
    }
}
