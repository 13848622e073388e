/*
 * Chip instruction that checks operand values, packs them into opcode bytes, and gives relocation
 * data for each operand.
 */
namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    internal interface IInstruction
    {
        string Mnemonic { get; }

        bool Validate(params int[] parameters);

        byte[] CombineOpCode(params int[] parameters);

        IRelocInfo GetRelocInfo(int operandIndex);
    }
}
