/*
 * Converts a call into a single main LCALL that carries the instruction's register, constant and
 * bit unchanged, and it always succeeds.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 祝福:Callに関わる処理
    /// </summary>
    class Rule_Feeling_CALL:IConvertRule
    {
        public bool Excuse(Instruction instruction)
        {
            instruction.QuanenoInstructions.Add(IrType.LCALL, instruction.Register, instruction.Constant, instruction.Bit,true);
            return true;
        }
    }
}
