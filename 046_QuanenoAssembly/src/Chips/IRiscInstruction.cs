/*
 * RISC instruction adding a skip flag, a per-operand cross-page check, the opcode with its mask,
 * the operand list and word length.
 */
namespace Quaneno.Assembly.Chips
{
    using System.Collections.Generic;

    internal interface IRiscInstruction : IInstruction
    {
        bool IsSkip { get; }

        bool CheckCrossPage(int operandIdx);

        long GetOpcodeMask();

        List<Operand> GetOperands();

        int GetWordLength();

        long Opcode { get; }
    }
}
