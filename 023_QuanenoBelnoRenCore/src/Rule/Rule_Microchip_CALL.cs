/*
 * Emits one IR CALL carrying the source register, constant and NewBit rather than Bit, with a true
 * flag; never rejects.
 */
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.BelnoRen.Core.Rule {
    class Rule_Microchip_CALL : IConvertRule {
        public Rule_Microchip_CALL() { }

        public bool Excuse(Instruction instruction) {
            instruction.QuanenoInstructions.Add(IrType.CALL, instruction.Register, instruction.Constant, instruction.NewBit, true);
            return true;
        }

    }
}
