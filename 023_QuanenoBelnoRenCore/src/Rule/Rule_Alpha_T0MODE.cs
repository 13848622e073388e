
/*
 * Appends a T0MD entry with the instruction's register, constant and bit, puts warning W0000 on
 * the first entry, and returns true.
 */
namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Alpha_T0MODE : IConvertRule
    {
        public bool Excuse(Instruction instruction)
        {
            instruction.QuanenoInstructions.Add(IrType.T0MD, instruction.Register, instruction.Constant, instruction.Bit);
            instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0000));

            return true;
        }
    }
}
