/*
 * Converts instructions that touch register 0x0e, where bit 7 is mapped to a separate bit
 * operation rather than a plain register write. Bit-7 clear and set instructions become single
 * inverted bit instructions, and bit-7 tests are redirected to register 0x0f. Everything else goes
 * through WriteMaskRRegister, followed by extra bit instructions when a found value is loaded or
 * the register is cleared. In one-to-one mode an expanded result is discarded and rebuilt with the
 * helper's final flag set to true.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Sinomcu File Register
    /// </summary>
    internal class Rule_Sinomcu_RE : Abstract_ConvertRule
    {
        protected byte Mask { get;}

        public Rule_Sinomcu_RE(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0xff) : base(registerStatus, config)
        {
            Mask = mask;
        }

        public override bool Excuse(Instruction instruction)
        {

            try
            {
                if (instruction.Bit == 7)
                {
                    // Bit 7 is inverted: clearing it (BCR) emits SETB_13 and setting it (BSR)
                    // emits CLRB_12. Other bit-7 instructions that are not bit tests fall through
                    // to the general path below.
                    if (instruction.IsInstruction(IrType.BCR))
                    {
                        instruction.QuanenoInstructions.Add(IrType.SETB_13, null, null, null, true, false);
                        return true;
                    }
                    else if (instruction.IsInstruction(IrType.BSR))
                    {
                        instruction.QuanenoInstructions.Add(IrType.CLRB_12, null, null, null, true, false);
                        return true;
                    }
                    else if (IsBTRSSCInstruction(instruction))
                    {
                        // Bit-7 tests read register 0x0f with a full 0xff mask instead of register
                        // 0x0e.
                        return WriteMaskRFegister(instruction, 0x0f, 0xff, false);
                    }
                }

                if (WriteMaskRRegister(instruction, 0x0e, Mask, false, false))
                {
                    Search_MOVIA_RE(instruction);
                    Search_CLRR_RE(instruction);

                    if (!Config.OneToOneConvert)
                    {
                        return true;
                    }
                    else
                    {
                        // More than one emitted instruction breaks one-to-one conversion, so the
                        // list is cleared and regenerated.
                        if (instruction.QuanenoInstructions.Count > 1)
                        {
                            instruction.QuanenoInstructions.Clear();
                            return WriteMaskRRegister(instruction, 0x0e, Mask, false, true);
                        }
                        else
                        {
                            return true;
                        }
                    }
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
            var result = Search_MOVIA(instruction, IrType.MOVAR);
            if (result.Key == true)
            {
                // Bit 7 of the found value picks the inverted bit operation: for example, 0x7F
                // gives SETB_13 and 0x80 gives CLRB_12.
                instruction.QuanenoInstructions.Add((result.Value & 0x80) == 0 ? IrType.SETB_13 : IrType.CLRB_12, null, null, null, false, false);
            }
        }

        protected void Search_CLRR_RE(Instruction instruction)
        {
            if (instruction.IsInstruction(IrType.CLRR) && instruction.Register == 0x0e)
            {
                // Clearing 0x0e leaves bit 7 at zero, which maps to SETB_13, the same choice the
                // value search makes.
                instruction.QuanenoInstructions.Add(IrType.SETB_13, null, null, null, false, false);
            }
        }

    }
}
