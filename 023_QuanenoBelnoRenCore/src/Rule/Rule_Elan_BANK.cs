/*
 * Rejects every instruction: it emits one NOP with both flags set, records error E0017 at the
 * instruction's index and returns false.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Elan_BANK : IConvertRule
    {
        public bool Excuse(Instruction instruction)
        {
            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
            instruction.Message = new MessageInformation(MessageType.Error, ErrorCode.E0017, instruction.Index, "BACK");
            return false;
        }
    }
}
