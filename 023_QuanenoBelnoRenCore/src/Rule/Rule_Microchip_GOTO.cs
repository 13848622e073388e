/*
 * Emits one IR GOTO carrying the source register, constant and NewBit rather than Bit, with a true
 * flag; never rejects.
 */
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.BelnoRen.Core.Rule {
    class Rule_Microchip_GOTO : IConvertRule {
        public Rule_Microchip_GOTO() { }
        public bool Excuse(Instruction instruction) {
            instruction.QuanenoInstructions.Add(IrType.GOTO, instruction.Register, instruction.Constant, instruction.NewBit, true);
            return true;
        }
    }
}
