namespace Quaneno.Assembly.Chips
{
    /// <summary>
    /// TELTENIX instruction with its length in bytes, opcode and addressing mode.
    /// </summary>
    internal interface ITelteNixInstruction : IInstruction
    {
        int InstructionLength { get; }

        int OpCode { get; }

        TelteNixAddressingMode AddressingMode { get; }
    }
}
