/*
 * Converts a DAS instruction in one of three ways. One-to-one mode emits a NOP. A target body that
 * reports the NoDasCommand hardware bug gets a plain main DAA. Otherwise a sequence moves values
 * through dynamic registers, runs DAA as the main instruction, and then fixes bit 0 of register 3
 * from bit 0 of the index-1 register. Only the last case can fail, when a dynamic register lookup
 * is null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    class Rule_Feeling_DAS:Abstract_ConvertRule
    {
        public Rule_Feeling_DAS(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }

        public override bool Excuse(Instruction instruction)
        {
            if(Config.OneToOneConvert)
            {
                instruction.QuanenoInstructions.Add(
                    irType: IrType.NOP,
                    isMainInstruction: true,
                    showOriginalInstruction: true);
            }
            else if((Quaneno.Core.MaskRomManager.GetBody(Config.TargetIcBody) as Quaneno.Core.MicronMaskRomBase)?.ContainsBug(Quaneno.Core.HardwareBug.NoDasCommand) == true)
            {
                instruction.QuanenoInstructions.Add(IrType.DAA, isMainInstruction: true);//DASにする
            }
            else
            {
                var dynamicRegisters = new Dictionary<int, byte?>();
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction,dynamicRegisters));//data to new acc
                // Register 3 is read between writes to the index-0 and index-1 registers, and the
                // two SWAPR on index 0 then exchange the values.
                instruction.QuanenoInstructions.Add(IrType.MOVR, register: 3, bit: 0);//本体acc退避
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters));//data to selected register
                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), bit: 1);//set to new acc
                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), bit: 0);//set to selected register

                instruction.QuanenoInstructions.Add(IrType.DAA, isMainInstruction: true);//DASにする
                // This clears bit 0 of register 3 first, then BTRSC tests bit 0 of the index-1
                // register, and that test decides whether the BSR sets it again.
                instruction.QuanenoInstructions.Add(IrType.BCR, register: 3, bit: 0);//本体accを選択レジスタにセットしない時は無効フラグはオフ
                instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), bit: 0);
                instruction.QuanenoInstructions.Add(IrType.BSR, register: 3, bit: 0);

                return dynamicRegisters.Values.All(value => value.HasValue);
            }

            return true;
        }
    }
}
