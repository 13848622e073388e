/*
 * Emits a fixed ADDAR on register 2 with bit 1, ignores the source operands and always succeeds.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Elan_TBL : IConvertRule
    {
        public bool Excuse(Instruction instruction)
        {
            instruction.QuanenoInstructions.Add(IrType.ADDAR, 2, null, 1);
            return true;
        }
    }
}
