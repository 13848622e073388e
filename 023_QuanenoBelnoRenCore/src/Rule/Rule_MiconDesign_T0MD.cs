/*
 * Expands one T0MD into a sequence with three stages. First, the accumulator and register 0x03 are
 * saved into dynamic slots 0 and 1. Next, registers 0x09 and 0x0C are loaded with values derived
 * from the incoming accumulator, and T0MD is emitted with its original operands. Finally, the
 * saved values are restored. When the previous instruction is MOVIA, its constant is known and the
 * choices are made now; otherwise the same bit tests run at execution time.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;


namespace Quaneno.BelnoRen.Core.Rule {
    class Rule_MiconDesign_T0MD : Abstract_ConvertRule {
        
        internal Rule_MiconDesign_T0MD(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config) { }



        /// <returns>
        /// 判定結果
        ///     true 変換可能
        ///     false 変換不可
        /// </returns>
        public override bool Excuse(Instruction instruction) {
            //直前がmovia?
            Tuple<bool, UInt16?> instructionSw = new Tuple<bool, UInt16?>(false, 0);
            // Index 0 has no predecessor, so the first instruction always takes the run-time path.
            if (instruction.Index != 0) {
                int prev_instruction = instruction.Index - 1;
                if (instruction.Instructions[prev_instruction].IsInstruction(IrType.MOVIA)) {
                    instructionSw = new Tuple<bool, UInt16?>(true, instruction.Instructions[prev_instruction].Constant);
                }
            }

            // One map is shared by every ReadNewDynamicRegisters call here, so slots 0 and 1
            // resolve against the same table throughout.
            Dictionary<int, byte?> newAddress = new Dictionary<int, byte?>();
            instruction.QuanenoInstructions.Add(
                IrType.MOVAR,
                ReadNewDynamicRegisters(0, instruction, newAddress)
            );
            instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0);
            instruction.QuanenoInstructions.Add(
                IrType.MOVAR,
                ReadNewDynamicRegisters(1, instruction, newAddress)
            );
            // 0x09 gets 0x3F when bit 7 is clear, else the value after OR. 0x0C gets a fresh value
            // only when bit 6 differs from bit 7, otherwise it reuses what 0x09 got. Example 0x80:
            // OR goes to 0x09 and 0x3F to 0x0C, then A becomes (0x80^0x10)&0x3F = 0x10.
            if (instructionSw.Item1) {
                var sw = instructionSw.Item2;
                if ((sw & 0x80) == 0) instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0x3F);
                else instruction.QuanenoInstructions.Add(IrType.OR);

                instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x09);
                var isBit6Clear = ((sw & 0x40) == 0);
                if (isBit6Clear ^ ((sw & 0x80) == 0)) {
                    if (isBit6Clear) instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0x3F);
                    else instruction.QuanenoInstructions.Add(IrType.OR);
                }

                instruction.QuanenoInstructions.Add(
                    IrType.MOVAR,
                    0x0C
                );
                instruction.QuanenoInstructions.Add(
                    IrType.MOVIA,
                    null,
                    (byte)((instructionSw.Item2 ^ 0x10) & 0x3F).Value,
                    null
                );
            } else {
                instruction.QuanenoInstructions.Add(IrType.OR);
                // The BTRSS tests on bits 7 and 6 of the saved accumulator stand in for the
                // constant-bit tests of the static path, guarding each MOVIA 0x3F.
                instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(0, instruction, newAddress), null, 7);
                instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0x3F);
                instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x09);
                instruction.QuanenoInstructions.Add(IrType.OR);
                instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(0, instruction, newAddress), null, 6);
                instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0x3F);
                instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x0c);
                instruction.QuanenoInstructions.Add(
                    IrType.MOVR,
                    ReadNewDynamicRegisters(0, instruction, newAddress),
                    null,
                    0
                );
                // Same transform as the static path: XORing 0x10 and masking with 0x3F flips bit
                // 4 and keeps the low six bits of the saved value.
                instruction.QuanenoInstructions.Add(IrType.XORIA, null, 0x10);
                instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x3F);
            }
            // T0MD keeps the source register, constant and Bit, unlike CALL and GOTO, which pass
            // NewBit.
            instruction.QuanenoInstructions.Add(
                IrType.T0MD,
                instruction.Register,
                instruction.Constant,
                instruction.Bit,
                true
            );
            // The restore runs in reverse: slot 1 goes back into register 0x03, then slot 0 is
            // swapped twice, with argument 1 and then 0.
            instruction.QuanenoInstructions.Add(
                IrType.MOVR,
                ReadNewDynamicRegisters(1, instruction, newAddress),
                null,
                0
            );
            instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);
            instruction.QuanenoInstructions.Add(
                IrType.SWAPR,
                ReadNewDynamicRegisters(0, instruction, newAddress),
                null,
                1
            );
            instruction.QuanenoInstructions.Add(
                IrType.SWAPR,
                ReadNewDynamicRegisters(0, instruction, newAddress),
                null,
                0
            );
            return true;
        }
    }
}
