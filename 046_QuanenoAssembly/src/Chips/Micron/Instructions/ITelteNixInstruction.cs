/*
 * Instruction form that carries its instruction length, opcode and addressing mode.
 */
namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    internal interface ITelteNixInstruction : IInstruction
    {
        int InstructionLength { get; }

        int OpCode { get; }

        TelteNixAddressingMode AddressingMode { get; }
    }
}
