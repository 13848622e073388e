/*
 * Converts a bank instruction into a sequence that rewrites register 4. It keeps the low six bits
 * of register 4 and ORs in bits derived from the instruction's constant, which have been swapped
 * and rotated in the index-1 dynamic register. Register 3 is read into the index-2 register first
 * and restored at the end, followed by two SWAPR on the index-0 register. This is the same framing
 * the F8 rule uses. Success requires every dynamic register lookup in the shared dictionary to be
 * non-null; one-to-one mode emits a single NOP instead.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// bank命令の変換
    /// </summary>
    class Rule_Feeling_BANK:Abstract_ConvertRule
    {
        public Rule_Feeling_BANK(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }

        public override bool Excuse(Instruction instruction)
        {
            //MOVAR spsrl
            //MOVR sp 3.1
            //MOVAR spsrh
            //ANDIA 03
            //MOVAR (spsrl)
            //SWAPR (spsrh) 1
            //RLR 1
            //RLR 1
            //MOVR sp 4
            //ANDIA 3F
            //IORAR spsrh
            //MOVAR sp 4
            //MOVR spsrh
            //MOVAR sp 3
            //SWAPR spsrl 1
            //SWAPR spsrl 0

            if(Config.OneToOneConvert)
            {
                instruction.QuanenoInstructions.Add(
                    irType: IrType.NOP,
                    isMainInstruction: true,
                    showOriginalInstruction: true);
            }
            else
            {
                // Collects every ReadNewDynamicRegisters result for this call. Indices 0, 1 and 2
                // are used, and each index is looked up several times.
                var dynamicRegisters = new Dictionary<int, byte?>();

                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters));//MOVAR spsrh
                // Register 3 is read here and parked in the index-2 register, and it is written
                // back near the end of the sequence.
                instruction.QuanenoInstructions.Add(IrType.MOVR, register: 3, bit: 0);//MOVR sp 3.1
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters));//MOVAR spsrl
                // The raw bank constant is loaded here and masked only when code size is not being
                // optimised.
                instruction.QuanenoInstructions.Add(IrType.MOVIA, constant: instruction.Constant);//MOVIA //命令のbit取得
                if(!Config.OptimizationCodeSize)
                {
                    // Keeps bits 0-1 of the constant, so for example a constant of 6 becomes 2.
                    // With OptimizationCodeSize set, the constant goes through unmasked.
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 3);//命令のbit取得
                }
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters));//MOVAR spsrh
                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), bit: 1);//SWAPR spsrl
                instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), bit: 1);//RLR
                instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), bit: 1);//RLR
                instruction.QuanenoInstructions.Add(IrType.MOVR, register: 4, bit: 0);//MOVR sp 4  ptrを取得
                // 0x3F keeps bits 0-5 of register 4's value, so the following IORAR only adds bits
                // from the index-1 register.
                instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 0x3F);//ANDIA 3F
                instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), bit: 0);//IORAR spsrh //新しいptr計算
                // This write of the new value back to register 4 is marked as the main
                // instruction.
                instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 4, isMainInstruction: true);//ptrに回す
                instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2,instruction, dynamicRegisters), bit: 0);//MOVR spsrl
                instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 3);//MOVAR sp 3
                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), bit: 1);//SWAPR spsrh 2
                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), bit: 0);//SWAPR spsrh 1

                // False if any lookup gave null. The rule reports success even though instructions
                // were already added either way.
                return dynamicRegisters.Values.All(value => value.HasValue);
            }

            // Only the one-to-one path reaches this line.
            return true;
        }
    }
}
