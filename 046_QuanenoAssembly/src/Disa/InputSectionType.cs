/*
 * Kinds of disassembler input: ELF object or final, RiffBin binary, or raw data.
 */
namespace Quaneno.Assembly.Disa
{
    internal enum InputSectionType
    {
        ElfObject,
        ElfFinal,
        RiffBin,
        RawData
    }
}
