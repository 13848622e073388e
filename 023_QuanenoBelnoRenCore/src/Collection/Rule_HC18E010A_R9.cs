/*
 * Rewrites one intermediate instruction into a sequence of target instructions appended to its
 * QuanenoInstructions list. The sequence depends on the instruction kind (MOVAR, CLRR, bit
 * instructions, everything else) and on the config flags OneToOneConvert and OptimizationCodeSize.
 * Most sequences pass values through register 3 and register 9 and through up to three dynamic
 * register slots (0, 1, 2), each looked up with ReadNewDynamicRegisters. All lookups made during
 * one conversion share a single dictionary. Excuse returns true only when every slot it asked for
 * resolved to a non-null register, and it returns false if any exception is thrown.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Conversion rule whose single entry point is Excuse. Register state and config are handed to
    /// the base class, and the rule reads them from there as Config.
    /// </summary>
    internal class Rule_HC18E010A_R9 : Abstract_ConvertRule
    {
        /// <summary>
        /// Passes both arguments straight to Abstract_ConvertRule and adds no state of its own.
        /// </summary>
        public Rule_HC18E010A_R9(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }

        /// <summary>
        /// Appends the converted sequence for the instruction and returns whether it could be
        /// built. A false result can still leave entries in QuanenoInstructions, because
        /// instructions are added before the final slot check runs.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // The MOVAR branch never checks OneToOneConvert. Under OptimizationCodeSize it
                    // emits a single SMOVAR and reads no dynamic registers.
                    if (Config.OptimizationCodeSize)
                    {
                        instruction.QuanenoInstructions.Add(IrType.SMOVAR, null, null, null, true);
                    }
                    else
                    {
                        // The same dictionary is passed to every ReadNewDynamicRegisters call in
                        // this sequence. The All check at the end treats any null value in it as a
                        // failed conversion.
                        Dictionary<int, byte?> dict = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dict), null, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dict), null, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dict), null, 0);
                        // Loads 127, a value with every bit set except bit 7, before slot 1 is
                        // written.
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 127, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dict), null, null);
                        instruction.QuanenoInstructions.Add(IrType.SMOVR, null, null, null);
                        // 128 has only bit 7 set. The IORAR that follows ORs it into slot 1.
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 128, null);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dict), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.SMOVAR, null, null, null, true);
                        instruction.QuanenoInstructions.Add(IrType.CLRR, 9, null, null);
                        // Register 9 was just cleared. It only receives the complemented value
                        // when bit 7 of slot 0 is set, because BTRSC skips the COMR otherwise.
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, dict), null, 7);
                        instruction.QuanenoInstructions.Add(IrType.COMR, 9, null, 1);
                        // Register 3 is restored from slot 2, and then the two SWAPR steps on slot
                        // 0 close the sequence, matching the order used by the other templates.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, dict), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 0);
                        // Returns false if any of slots 0, 1 or 2 resolved to null. For example,
                        // if slot 2 could not be resolved, the caller sees false even though all
                        // fifteen entries were already appended.
                        return dict.Values.All(value => value != null);
                    }
                    // Reached only on the OptimizationCodeSize path, which reads no slots and so
                    // cannot fail the slot check.
                    return true;
                }
                else if (instruction.IsInstruction(IrType.CLRR))
                {
                    if (Config.OneToOneConvert)
                    {
                        // Under OneToOneConvert the whole CLRR becomes a single NOP, with both
                        // trailing flags set.
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    }
                    else
                    {
                        Dictionary<int, byte?> dict = new Dictionary<int, byte?>();
                        // Both CLRR variants save slot 0, move register 3 into slot 1, restore
                        // register 3 from slot 1 and finish with the SWAPR pair. The code-size
                        // variant uses CLRA where the other uses SMOVR, MOVIA 128 and a CLRR of
                        // register 9.
                        if (Config.OptimizationCodeSize)
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dict), null, null);
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dict), null, null);
                            instruction.QuanenoInstructions.Add(IrType.CLRA, null, null, null);
                            instruction.QuanenoInstructions.Add(IrType.SMOVAR, null, null, null, true);

                            // Register 3 is restored from slot 1 here, whereas the MOVAR template
                            // restores it from slot 2.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dict), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 0);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dict), null, null);
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dict), null, null);
                            instruction.QuanenoInstructions.Add(IrType.SMOVR, null, null, null);
                            instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 128, null);
                            instruction.QuanenoInstructions.Add(IrType.SMOVAR, null, null, null, true);
                            instruction.QuanenoInstructions.Add(IrType.CLRR, 9, null, null);

                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dict), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 0);
                        }
                        return dict.Values.All(value => value != null);
                    }
                    return true;
                }
                else if (instruction.Bit != null && IsBitInstruction(instruction))
                {
                    // Bit was already checked for null, so the -1 fallback cannot be reached here.
                    int bit = instruction.Bit ?? -1;
                    // Bits 0 to 6 take the expanded sequence. Any higher bit is redirected to
                    // register 9 below.
                    if (bit <= 6)
                    {
                        if (Config.OneToOneConvert)
                        {
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        }
                        else
                        {
                            Dictionary<int, byte?> dict = new Dictionary<int, byte?>();
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dict), null, null);
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dict), null, null);
                            instruction.QuanenoInstructions.Add(IrType.SMOVR, null, null, null);
                            instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 127, null);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dict), null, null);

                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, dict), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 0);
                            // The original operation, or NewIrType if one is set, runs on slot 0
                            // with the original bit. For example, Bit 3 becomes that operation on
                            // slot 0, bit 3.
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(0, instruction, dict), instruction.Constant, instruction.Bit, true);
                            return dict.Values.All(value => value != null);
                        }
                        return true;
                    }
                    // For Bit 7 or above, the operation targets bit 0 of register 9 instead. For
                    // example, Bit 7 becomes the operation on register 9, bit 0, which is where
                    // the other templates keep a copy of bit 7.
                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 9, instruction.Constant, 0, true);
                    return true;
                }
                else
                {
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    }
                    else
                    {
                        Dictionary<int, byte?> dict = new Dictionary<int, byte?>();
                        // Slot 0 is saved first only for instructions that load R or ACC. Other
                        // instructions start directly with the register 3 copy.
                        if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dict), null, null);
                        }
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dict), null, null);
                        instruction.QuanenoInstructions.Add(IrType.SMOVR, null, null, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 127, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dict), null, null);

                        // Bit 0 of register 9 is carried into bit 7 of slot 1 before the original
                        // operation runs on slot 1.
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, 9, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, dict), null, 7);
                        // For status-loading instructions, register 3 is restored from slot 2
                        // before the operation runs, not after it.
                        if (IsLoadStatusRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, dict), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null);
                        }
                        if (IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 0);
                        }
                        // For R loads, the skip forms are replaced by their plain form: INCRSZ
                        // becomes INCR, and any other DEC/INC skip instruction becomes DECR.
                        // NewBit takes precedence over Bit.
                        if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, dict), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
                        }
                        else
                        {
                            // NewIrType and NewBit override the original opcode and bit when they
                            // are set. The operation always targets slot 1.
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, dict), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
                        }
                        // After an R load, bit 7 of slot 1 is copied back into register 9 and then
                        // handled through the 127 mask and the 128 OR before the saved registers
                        // are restored.
                        if (IsLoadRRegister(instruction))
                        {
                            if (IsChangeStatus(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dict), null, null);
                            }
                            instruction.QuanenoInstructions.Add(IrType.CLRR, 9, null, null);
                            instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, dict), null, 7);
                            instruction.QuanenoInstructions.Add(IrType.COMR, 9, null, 1);
                            // The 127 mask clears only bit 7 of slot 1 in the ANDAR that follows,
                            // once that bit has been copied into register 9.
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 127, null);

                            instruction.QuanenoInstructions.Add(IrType.ANDAR, ReadNewDynamicRegisters(1, instruction, dict), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SMOVR, null, null, null);
                            instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 128, null);
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dict), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.SMOVAR, null, null, null);

                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, dict), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null);
                            // ACC loads already received both SWAPR steps before the operation, so
                            // only the final SWAPR is added for them here. Other R loads get both
                            // steps.
                            if (IsLoadACCRegister(instruction) != true)
                            {
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 1);
                            }
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 0);
                            // The skip forms converted to INCR/DECR end with a BTRSS on bit 2 of
                            // slot 2. It comes after every restore, so nothing follows it in this
                            // sequence.
                            if (IsDECINCRSZInstruction(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(2, instruction, dict), null, 2);
                            }
                        }
                        // This check covers every slot requested on whichever path was taken,
                        // including slot 0, which is read only for R or ACC loads.
                        return dict.Values.All(value => value != null);
                    }
                    // Reached only under OneToOneConvert, where a single NOP is emitted and no
                    // slots are looked up.
                    return true;
                }
            }
            catch
            {
                // Any exception while building the sequence is reported as failure rather than
                // thrown, so a partly filled QuanenoInstructions list may be left behind.
                return false;
            }
        }
    }
}
