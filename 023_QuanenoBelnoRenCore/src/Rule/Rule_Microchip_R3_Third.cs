/*
 * Rewrites one instruction that involves register 3 into a sequence of QuanenoInstructions, picked
 * by instruction kind and by Config.OptimizationCodeSize. Outside code-size mode, a value written
 * to register 3 also has its bits 5 and 6 copied into bits 0 and 1 of register 10. A read of
 * register 3 instead works on a rebuilt copy: register 3 ANDed with Mask, with register 10's bits
 * 0 and 1 moved back into bits 5 and 6. Scratch registers are requested by slot number (0, 1, 2)
 * through ReadNewDynamicRegisters, which records them in a per-branch regIndex map.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Microchip_R3_Third : Abstract_ConvertRule
    {
        /// <summary>
        /// In the rebuild path, this is ANDed with register 3's value before register 10's bits are
        /// ORed in. For bit instructions, any bit that IsNotMask accepts for it keeps its original
        /// form.
        /// </summary>
        protected byte Mask { get; }

        public Rule_Microchip_R3_Third(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask) : base(registerStatus, config)
        {
            Mask = mask;
        }

        /// <summary>
        /// Returns true once a replacement sequence has been appended. Returns false if no branch
        /// applies, if a requested slot resolved to null, or if anything throws. Nothing here
        /// removes instructions already appended before a false result.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            bool result = false;
            try
            {
                // In code-size mode every instruction kind is handed to WriteMaskRRegister, so
                // none of the branches below run.
                if (Config.OptimizationCodeSize)
                {
                    result = WriteMaskRRegister(instruction, 3, Mask, false);
                }
                else if (instruction.IsInstruction(IrType.MOVAR))
                {
                    Dictionary<int, byte?> regIndex = new Dictionary<int, byte?>();
                    // Slot 0 keeps the value being written, so it can be reused after the
                    // accumulator is overwritten by the loads below.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, regIndex), null, null, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, regIndex), null, null, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 10, null, 0, false);
                    // Worked example: register 10 holds 0x07 and the written value is 0x20. 0x07
                    // AND 252 gives 0x04, bit 5 set gives 0x05, bit 6 clear leaves 0x05, and 0x05
                    // is stored to register 10.
                    instruction.QuanenoInstructions.Add(IrType.ANDLW, null, 252, null, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, regIndex), null, 5, false);
                    instruction.QuanenoInstructions.Add(IrType.IORLW, null, 1, null, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, regIndex), null, 6, false);
                    instruction.QuanenoInstructions.Add(IrType.IORLW, null, 2, null, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 10, null, null, true);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, regIndex), null, 0, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false);
                    // Swapping nibbles twice gives back the original byte, so this pair reloads
                    // slot 0's value without changing it.
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regIndex), null, 1, false);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regIndex), null, 0, false);
                    // Succeeds only if every slot requested above resolved to a register.
                    result = regIndex.Values.All(value => value != null);
                }
                else if (instruction.IsInstruction(IrType.CLRR))
                {
                    Dictionary<int, byte?> regIndex = new Dictionary<int, byte?>();
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, regIndex), null, null, false);
                    // ANDing 252 into register 10 clears its bits 0 and 1, mirroring the cleared
                    // bits 5 and 6 of register 3.
                    instruction.QuanenoInstructions.Add(IrType.MOVLW, null, 252, null, false);
                    instruction.QuanenoInstructions.Add(IrType.ANDAR, 10, null, 1, false);
                    instruction.QuanenoInstructions.Add(IrType.CLRR, 3, null, null, true);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regIndex), null, 1, false);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regIndex), null, 0, false);
                    result = regIndex.Values.All(value => value != null);
                }
                else if (instruction.Bit != null && IsBitInstruction(instruction))
                {
                    // NewBit takes precedence over Bit when it is set, here and in the appended
                    // instruction.
                    if (IsNotMask((instruction.NewBit != null) ? instruction.NewBit.Value : instruction.Bit.Value, Mask))
                    {
                        instruction.QuanenoInstructions.Add((instruction.NewIrType != null) ? instruction.NewIrType.Value : instruction.IrType, instruction.Register, instruction.Constant, (instruction.NewBit != null) ? instruction.NewBit.Value : instruction.Bit.Value, true);
                        result = true;
                    }
                    else if (instruction.Bit == 5)
                    {
                        instruction.QuanenoInstructions.Add((instruction.NewIrType != null) ? instruction.NewIrType.Value : instruction.IrType, 10, instruction.Constant, 0, true);
                        result = true;
                    }
                    else if (instruction.Bit == 6)
                    {
                        instruction.QuanenoInstructions.Add((instruction.NewIrType != null) ? instruction.NewIrType.Value : instruction.IrType, 10, instruction.Constant, 1, true);
                        result = true;
                    }
                    else if (Config.OptimizationCodeSize == false && (IsBSCRInstruction(instruction) || instruction.IsInstruction(IrType.BTRSS)))
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true);
                        result = true;
                    }
                    else if (Config.OptimizationCodeSize == false)
                    {
                        // Any other bit instruction on a masked bit becomes a jump two past its
                        // own index, e.g. index 40 gives LGOTO 42.
                        instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true);
                        result = true;
                    }
                }
                else
                {
                    Dictionary<int, byte?> regIndex = new Dictionary<int, byte?>();
                    if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                    {
                        // Slot 0 keeps the accumulator only when the instruction loads the R or
                        // ACC register, because only those cases restore it later.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, regIndex), null, null, false);
                    }
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false);
                    // Slot 2 keeps the raw register 3 value. Slot 1 receives the rebuilt copy:
                    // e.g. with Mask 0x9F, register 3 0xFF and register 10 bits 01, the result is
                    // 0x9F OR 0x20 = 0xBF.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, regIndex), null, null, false);
                    instruction.QuanenoInstructions.Add(IrType.ANDLW, null, Mask, null, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 10, null, 0, false);
                    instruction.QuanenoInstructions.Add(IrType.IORLW, null, 32, null, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 10, null, 1, false);
                    instruction.QuanenoInstructions.Add(IrType.IORLW, null, 64, null, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, regIndex), null, null, false);
                    if (IsLoadStatusRegister(instruction))
                    {
                        // Puts the raw value from slot 2 back into register 3, because the rebuild
                        // above went through the accumulator.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, regIndex), null, 0, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false);
                    }
                    if (IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regIndex), null, 1, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regIndex), null, 0, false);
                    }
                    if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                    {
                        // A skip instruction loading into the R register is replaced by its plain
                        // INCR/DECR form on slot 1. The skip is recreated by the BTRSS at the end
                        // of this branch.
                        instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, regIndex), instruction.Constant, (instruction.NewBit != null) ? instruction.NewBit : instruction.Bit, true);
                    }
                    else
                    {
                        // The original instruction, with NewIrType and NewBit preferred when set,
                        // now operates on slot 1 instead of register 3.
                        instruction.QuanenoInstructions.Add((instruction.NewIrType != null) ? instruction.NewIrType.Value : instruction.IrType, ReadNewDynamicRegisters(1, instruction, regIndex), instruction.Constant, (instruction.NewBit != null) ? instruction.NewBit : instruction.Bit, true);
                    }
                    if (IsLoadRRegister(instruction))
                    {
                        // When the instruction changes status, register 3 is read again into slot
                        // 2 after the operation.
                        if (IsChangeStatus(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, regIndex), null, null, false);
                        }
                        // Splits slot 1's result again: its bits 5 and 6 go to register 10 bits 0
                        // and 1 (same steps as the MOVAR branch), then the whole of slot 1 is
                        // written to register 3.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 10, null, 0, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDLW, null, 252, null, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, regIndex), null, 5, false);
                        instruction.QuanenoInstructions.Add(IrType.IORLW, null, 1, null, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, regIndex), null, 6, false);
                        instruction.QuanenoInstructions.Add(IrType.IORLW, null, 2, null, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, regIndex), null, 0, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false);
                        // If the accumulator was already reloaded above, only the final SWAPR is
                        // added here.
                        if (!IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regIndex), null, 1, false);
                        }
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regIndex), null, 0, false);
                        if (IsDECINCRSZInstruction(instruction))
                        {
                            // Tests bit 2 of the result in slot 1 to stand in for the skip removed
                            // when INCRSZ/DECRSZ became INCR/DECR.
                            instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(1, instruction, regIndex), null, 2, false);
                        }
                    }
                    result = regIndex.Values.All(value => value != null);
                }
            }
            catch
            {
                // Any exception, including one from ReadNewDynamicRegisters, turns into a false
                // result.
                result = false;
            }
            return result;
        }
    }
}
