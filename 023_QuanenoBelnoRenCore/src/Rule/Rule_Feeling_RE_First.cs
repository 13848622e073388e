/*
 * Converts instructions on register 0x0E. A clear or set of bit 7 is replaced outright by BPLW or
 * BMLW. Everything else goes through WriteMaskRRegister with the MASK_ACTION pairs, and on success
 * an extra non-main BPLW or BMLW is appended when the value comes from a preceding MOVIA constant
 * or from a CLRR of register 0x0E. Subclasses change the masks by overriding MASK_ACTION.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Feeling_RE_First : Abstract_ConvertRule
    {
        /// <summary>
        /// Built fresh on each access: 0x07 paired with false and 0x78 paired with true.
        /// </summary>
        protected virtual List<Tuple<byte, bool>> MASK_ACTION => new List<Tuple<byte, bool>>
        {
            Tuple.Create<byte, bool>(0x07, false),
            Tuple.Create<byte, bool>(0x78, true)
        };

        public Rule_Feeling_RE_First(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config)
        {
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // Bit 7 skips WriteMaskRRegister: BCR becomes BPLW and BSR becomes BMLW, each as
                // the main instruction. Other instructions on bit 7 fall through to the mask path.
                if (instruction.Bit == 0x07)
                {
                    if (instruction.IsInstruction(IrType.BCR))
                    {
                        instruction.QuanenoInstructions.Add(IrType.BPLW, null, null, null, isMainInstruction: true);
                        return true;
                    }
                    else if (instruction.IsInstruction(IrType.BSR))
                    {
                        instruction.QuanenoInstructions.Add(IrType.BMLW, null, null, null, isMainInstruction: true);
                        return true;
                    }
                }

                if (this.WriteMaskRRegister(instruction, 0x0E, this.MASK_ACTION, false))
                {
                    this.Search_MOVIA_RE(instruction);
                    this.Search_CLRR_RE(instruction);

                    // In one-to-one mode, any result with more than one instruction, including a
                    // BPLW or BMLW just appended, is discarded and rebuilt with the last argument
                    // true.
                    if (this.Config.OneToOneConvert)
                    {
                        if (instruction.QuanenoInstructions.Count > 1)
                        {
                            instruction.QuanenoInstructions.Clear();

                            return this.WriteMaskRRegister(instruction, 0x0E, this.MASK_ACTION, true);
                        }
                    }

                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        protected void Search_MOVIA_RE(Instruction instruction)
        {
            var findStatusValue = this.Search_MOVIA(instruction, IrType.MOVAR);

            // The opcode follows bit 7 of the found value: 0x85 gives BMLW and 0x05 gives BPLW.
            if (findStatusValue.Key)
            {
                instruction.QuanenoInstructions.Add(
                    (byte)(findStatusValue.Value & 0x80) == 0 ? IrType.BPLW : IrType.BMLW,
                    null, null, null, isMainInstruction: false);
            }
        }

        protected void Search_CLRR_RE(Instruction instruction)
        {
            if (instruction.IsInstruction(IrType.CLRR)
                && instruction.Register == 0x0E)
            {
                instruction.QuanenoInstructions.Add(IrType.BPLW, null, null, null, isMainInstruction: false);
            }
        }
    }
}
