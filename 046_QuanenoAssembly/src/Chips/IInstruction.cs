/*
 * Instruction contract: a mnemonic, a Validate check reporting through an error collector, opcode
 * bytes built from integer parameters, and per-operand relocation info.
 */
namespace Quaneno.Assembly.Chips
{
    using Asm;

    internal interface IInstruction
    {
        string Mnemonic { get; }

        bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation);

        byte[] CombineOpCode(params int[] parameters);

        IRelocInfo GetRelocInfo(int operandIndex);
    }
}
