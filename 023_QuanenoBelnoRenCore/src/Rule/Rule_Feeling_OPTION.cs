/*
 * Converts an option instruction into a single main T0MD, attaches warning W0009 to the first
 * entry of QuanenoInstructions, and always succeeds.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 祝福:optionに関わる処理
    /// </summary>
    class Rule_Feeling_OPTION:IConvertRule
    {
        public bool Excuse(Instruction instruction)
        {
            instruction.QuanenoInstructions.Add(IrType.T0MD, isMainInstruction: true);
            instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0009));
            return true;
        }
    }
}
