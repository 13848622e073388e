
/*
 * Appends a T0MDR entry from the instruction's register, constant and bit, puts warning W0000 on
 * entry 0 (the new entry only if the list began empty) and returns true.
 */
namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// NY8A Alpha Series TMOD -> T0MODE 轉換
    /// </summary>
    class Rule_Alpha_T0MODER : IConvertRule
    {
        public bool Excuse(Instruction instruction)
        {
            instruction.QuanenoInstructions.Add(IrType.T0MDR, instruction.Register, instruction.Constant, instruction.Bit);
            instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0000));

            return true;
        }
    }
}
