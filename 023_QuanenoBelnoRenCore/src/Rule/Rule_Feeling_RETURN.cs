/*
 * Converts a return instruction into a single main RET and always succeeds.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 祝福:Returnに関わる処理
    /// </summary>
    class Rule_Feeling_RETURN : IConvertRule
    {
        public bool Excuse(Instruction instruction)
        {
            instruction.QuanenoInstructions.Add(IrType.RET, isMainInstruction: true);
            return true;
        }
    }
}
