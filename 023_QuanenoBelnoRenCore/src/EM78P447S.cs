/*
 * Extends the EM78P156K converter with its own MaskRomId-to-definition table. It runs the
 * inherited instruction conversion and, on success, attaches info messages to the first, second
 * and ninth generated instructions. It also turns LGOTO jumps into several target instructions,
 * and counts 0x3f as a function register as well as 0–15.
 */
namespace Quaneno.BelnoRen.Core{
    using System.Collections.Generic;
    using Collection;
    using Quaneno.Core;
    using System.Linq;
    internal class EM78P447S:EM78P156K{
        /// <summary>
        /// Rebuilt on every read, so each lookup creates fresh definition objects that share this
        /// converter's MoveRegisterTable, RegisterStatus and Config. Several MaskRomIds map to the
        /// same definition type, and an id not listed has no entry.
        /// </summary>
        protected override Dictionary<MaskRomId,AbstractConversionDefinition> ConvertRegisterRuleCollections => new Dictionary<MaskRomId, AbstractConversionDefinition>(){
                {MaskRomId.OTPROM006,new EM78P447S_NY8A050D(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.OTPROM018,new EM78P447S_NY8A050D(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.OTPROM008,new EM78P447S_NY8A050D(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM000,new EM78P447S_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM004,new EM78P447S_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM006,new EM78P447S_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM013,new EM78P447S_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM019,new EM78P447S_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM020,new EM78P447S_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM026,new EM78P447S_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM037,new EM78P447S_NY8A051H(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM045,new EM78P447S_NY8A051H(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM046,new EM78P447S_NY8A051H(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM047,new EM78P447S_NY8A051H(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM048,new EM78P447S_NY8A051H(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM001,new EM78P447S_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM042,new EM78P447S_NY8A053E(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM005,new EM78P447S_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM014,new EM78P447S_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM021,new EM78P447S_NY8A053E(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM015,new EM78P447S_NY8A054A(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM017,new EM78P447S_NY8A054A(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM030,new EM78P447S_NY8A054E(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM051,new EM78P447S_NY8A054E(MoveRegisterTable,RegisterStatus,Config)},
                {MaskRomId.MASKROM002,new EM78P447S_NY8A056A(MoveRegisterTable,RegisterStatus,Config)},
                };
        protected override bool ConvertAction(Instructions instructions, bool isLongAddress, MaskRomId id) {
            // The base conversion fills each instruction's QuanenoInstructions, and messages are
            // added only when it reports success.
            var result = base.ConvertAction(instructions, isLongAddress, id);
            if (result) {
                // y counts generated instructions across all source instructions, not within each
                // one.
                int y=0;
                // Walks every instruction's QuanenoInstructions in order as one sequence. For
                // example, with four generated per source instruction, y=8 is the first generated
                // item of the third source instruction.
                foreach (var item in from i in instructions from item in i.QuanenoInstructions select item) {
                    switch (y) {
                        case 0:
                            item.Comment.Add(MessageFactory.GetMaessage(ErrorCode.I0005));
                            break;
                        case 1:
                            item.Comment.Add(MessageFactory.GetMaessage(ErrorCode.I0004));
                            break;
                        // Tagging the ninth item ends the walk at once. With fewer than nine items
                        // the loop simply runs out and the base result, true, is returned.
                        case 8:
                            item.Comment.Add(MessageFactory.GetMaessage(ErrorCode.I0000));
                            return true;
                    }
                    // y moves on after the switch, so items 2 to 7 pass through without a message.
                    y++;
                }
            }
            return result;
        }
        /// <summary>
        /// Appends the target form of a jump to instruction.QuanenoInstructions. Returns true when
        /// every step completes and false if any step throws.
        /// </summary>
        protected internal override bool JumpAddressChange(Instruction instruction) {
            try {
                if (instruction.IsInstruction(IrType.LGOTO)) {
                    if (Config.OneToOneConvert) {
                        // In one-to-one mode an LGOTO becomes a single NOP, so each source
                        // instruction still yields one target instruction.
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    } else {
                        // Otherwise three instructions are emitted: a BSR with register 3 and bit
                        // 5, then the converted jump twice.
                        instruction.QuanenoInstructions.Add(IrType.BSR, (byte)3, null, 5, true, false);
                        instruction.QuanenoInstructions.Add(instruction.NewIrType, instruction.Register, instruction.Constant, instruction.NewBit, false, false);
                        // The second copy's constant is offset by 1024, so 10 becomes 1034. A null
                        // constant stays null through the lifted addition.
                        instruction.QuanenoInstructions.Add(instruction.NewIrType, instruction.Register, (ushort?)(instruction.Constant + 1024), instruction.NewBit, false, false);
                    }

                } else {
                    // Any other jump is copied as one instruction, and that newly added last entry
                    // gets warning W0001.
                    instruction.QuanenoInstructions.Add(instruction.NewIrType, instruction.Register, instruction.Constant, instruction.NewBit, true, false);
                    instruction.QuanenoInstructions[instruction.QuanenoInstructions.Count - 1].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0001));
                }
                return true;
            } catch {
                // Any exception, including one from Add or the message lookup, is turned into
                // false.
                return false;
            }
        }
        /// <summary>
        /// Registers 0 to 15 and 0x3f count as function registers. For example, 0x0F and 0x3f give
        /// true, while 0x10 and 0x40 give false.
        /// </summary>
        protected internal override bool IsFunctionRegister(byte register) => register < 16 || register == 0x3f;
    }
}
