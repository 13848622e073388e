/*
 * Converts a retfie instruction into a single main RETIE and always succeeds.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 祝福:retfieに関わる処理
    /// </summary>
    class Rule_Feeling_RETFIE : IConvertRule
    {
        public bool Excuse(Instruction instruction)
        {
            instruction.QuanenoInstructions.Add(IrType.RETIE, isMainInstruction: true);
            return true;
        }
    }
}
