/*
 * Converts a goto into a single main LGOTO that carries the instruction's register, constant and
 * bit unchanged, and it always succeeds.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 祝福:Gotoに関わる処理
    /// </summary>
    class Rule_Feeling_GOTO : IConvertRule
    {
        public bool Excuse(Instruction instruction)
        {
            instruction.QuanenoInstructions.Add(IrType.LGOTO, instruction.Register, instruction.Constant, instruction.Bit, isMainInstruction: true);
            return true;
        }
    }
}
