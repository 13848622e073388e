/*
 * Handles instructions on register 15 and treats bit 7 specially. A BCR becomes an ANDIA with a
 * one-bit-clear pattern followed by a main MOVAR to register 15. Other bit instructions on bit 7
 * become a NOP carrying message E0016. Everything else goes to WriteMaskRRegister. Unlike the
 * sibling rules, there is no try/catch here.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 周辺:RFレジスタに関わる処理
    /// </summary>
    internal class Rule_Alpha_RF : Abstract_Rule_INTF
    {
        protected byte Mask { get; }
        protected bool ComplementSet { get; }
        public Rule_Alpha_RF(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 255, bool complementSet = false) : base(registerStatus, config)
        {
            Mask = mask;
            ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            // RF3 BCR RFレジスタ
            if (instruction.IsInstruction(IrType.BCR))
            {
                if (!Config.OneToOneConvert)
                {
                    // A missing bit maps to -1, so it falls into the out-of-range check below and
                    // gives false.
                    int bit = (int)(Abstract_ConvertRule.GetBit(instruction) ?? -1);
                    if (bit < 0 || bit > 7) return false;
                    // Bit 7 is redirected to bit 3. The pattern is ~(1 << bit), truncated to a
                    // byte: bit 2 gives 0xFB, and bit 7 (mapped to 3) gives 0xF7.
                    if (bit == 7) bit = 3;
                    byte pattaern = (byte)~(0x01 << bit);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: pattaern);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 15, isMainInstruction: true);
                    // The SetComment note is skipped only when the instruction is a bit
                    // instruction on bit 7.
                    if (!IsBitInstruction(instruction) || Abstract_ConvertRule.GetBit(instruction) != 7)
                    {
                        SetComment(Mask, ComplementSet, instruction, Abstract_ConvertRule.GetBit(instruction), true);
                    }
                    return true;
                }
                else
                {
                    instruction.QuanenoInstructions.Add(IrType.NOP, isMainInstruction: true, showOriginalInstruction: Config.OneToOneConvert);
                    // The E0016 message is attached to the first entry of QuanenoInstructions.
                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
                    return true;
                }
            }

            if (IsBitInstruction(instruction) && Abstract_ConvertRule.GetBit(instruction) == 7)
            {
                instruction.QuanenoInstructions.Add(IrType.NOP, isMainInstruction: true, showOriginalInstruction: Config.OneToOneConvert);
                instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
                return true;
            }
            // Non-BCR instructions that are not bit-7 bit instructions take the generic masked
            // path for register 15.
            return WriteMaskRRegister(instruction, newRegister: 15, Mask, ComplementSet);
        }
    }
}
