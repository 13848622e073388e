/*
 * Kinds of operand an instruction can take, from immediate values to ports.
 */
namespace Quaneno.Assembly.Chips.Icprofile
{
    internal enum OperandType
    {
        Immediately,
        Sfr,
        Mem,
        Mempage,
        Rom,
        Register,
        Port,
    }
}
