/*
 * RISC instruction with a numeric opcode and mask, a word length and an operand list. It also has
 * a check, per operand, for crossing a page.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Chips.Icprofile;
using Quaneno.Core;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    internal interface IRiscInstruction : IInstruction
    {
        long Opcode { get; }

        bool CheckCrossPage(int operandIdx);

        int GetWordLength();

        long GetOpcodeMask();

        IList<Operand> GetOperands();
    }
}
