/*
 * Emits a T0MDR with the source register, constant and bit, and attaches warning W0009 to entry 0
 * of the emitted list.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Elan_CONTR : IConvertRule
    {
        public bool Excuse(Instruction instruction)
        {
            instruction.QuanenoInstructions.Add(IrType.T0MDR, instruction.Register, instruction.Constant, instruction.Bit);
            instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0009));
            return true;
        }
    }
}
