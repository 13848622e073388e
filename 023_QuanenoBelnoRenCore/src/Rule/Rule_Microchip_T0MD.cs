/*
 * Emits T0MD with the source operands and no save or restore code. It then attaches warning W0000
 * to element 0 of QuanenoInstructions, which is the T0MD itself only when the list started empty.
 */
using Quaneno.Core;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule {
    class Rule_Microchip_T0MD : Abstract_ConvertRule {

        internal Rule_Microchip_T0MD(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config) { }

        public override bool Excuse(Instruction instruction) {
            instruction.QuanenoInstructions.Add(IrType.T0MD, instruction.Register, instruction.Constant, instruction.Bit, true);
            instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0000));
            return true;
        }
    }
}
