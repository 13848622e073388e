/*
 * Rewrites one source instruction into a list of Quaneno IR instructions under the Sinomcu R4B
 * conversion rule, appending them to instruction.QuanenoInstructions. Excuse picks a branch by
 * instruction kind: MOVAR, CLRR or a SWAPR whose bit is 1, bit instructions on bit 0 or 1, and
 * every other instruction. Under Config.OneToOneConvert most branches emit a single NOP in place
 * of the expansion. Otherwise the expansion saves fixed register 3 and some operand values into
 * temporary registers, which ReadNewDynamicRegisters supplies by slot index, does the work on bit
 * 3 of fixed registers 15 and 14, then restores them. Success is judged by whether every slot
 * lookup produced a register, and every non-empty result gets warning W0009 on its first entry.
 */
using System.Linq;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Adds no state of its own; it uses the register status map and ConvertConfig passed to the
    /// Abstract_ConvertRule base.
    /// </summary>
    internal class Rule_Sinomcu_R4B : Abstract_ConvertRule
    {
        public Rule_Sinomcu_R4B(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config) { }

        /// <summary>
        /// Returns false if an exception is thrown or if any dynamic-register slot lookup yielded
        /// null; instructions already appended stay in the list in both cases.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // In one-to-one mode the expansion is replaced by a single NOP, and the branch
                    // returns true without looking up any dynamic registers.
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                    }
                    else
                    {
                        // Each branch creates its own slot dictionary and passes it to every
                        // ReadNewDynamicRegisters call, so all lookups in this sequence share one
                        // record that the final check inspects.
                        var dynamicRegisters = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null);
                        // The value of fixed register 3 is parked in slot 2 here and copied back
                        // near the end of the sequence, so the bit work in between does not leave
                        // it changed.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                        // Mask 1 keeps only bit 0; after the SWAPR and RRR steps on slot 1 it is
                        // ORed into register 15 after mask 247 (0b1111_0111) has cleared bit 3
                        // there.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 1);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 247);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                        // Mask 2 keeps only bit 1; after two RLR steps on slot 1 it is merged the
                        // same way into register 14, again under mask 247 so only bit 3 is
                        // replaced.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 2);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null);
                        instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 14, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 247);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0);
                        // This MOVAR into register 14 is the only entry in this sequence given the
                        // extra true argument.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 14, null, null, true);
                        // Restores register 3 from slot 2, then applies SWAPR to slot 0 twice, the
                        // first time with last argument 1 and the second time with 0.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                        // All returns true on an empty dictionary; with entries, a single null
                        // slot makes the conversion count as failed.
                        return dynamicRegisters.Values.All(value => value.HasValue);
                    }
                    return true;
                }
                else if ((instruction.IsInstruction(IrType.CLRR) || (instruction.IsInstruction(IrType.SWAPR) && GetBit(instruction) == 1)))
                {
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                    }
                    else
                    {
                        var dynamicRegisters = new Dictionary<int, byte?>();
                        // Register 3 is saved in slot 1 around the update and restored from it
                        // before the closing SWAPR pair on slot 0.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null);

                        // The constant 247 (every bit except bit 3) is applied to registers 15 and
                        // 14; for register 14 the ANDAR entry carries last argument 1 and the
                        // extra true flag.
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 247);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 247);
                        instruction.QuanenoInstructions.Add(IrType.ANDAR, 14, null, 1, true);

                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                        return dynamicRegisters.Values.All(value => value.HasValue);
                    }
                    return true;
                }
                else if (instruction.Bit != null && IsBitInstruction(instruction))
                {
                    // Only Bit values 0 and 1 are handled here; any other bit skips the switch and
                    // is handled by the NOP or LGOTO step after it.
                    switch (instruction.Bit)
                    {
                        case (0b_0000_0000):
                            // BCR on bit 0 becomes a NOP with message E0016 in one-to-one mode,
                            // otherwise a MOVIA 247 followed by MOVAR into register 15.
                            if (instruction.IsInstruction(IrType.BCR))
                            {
                                if (Config.OneToOneConvert)
                                {
                                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
                                }
                                else
                                {
                                    instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 247, null);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, true);
                                }
                                return true;
                            }
                            // For bit 0, an instruction for which IsSetRegister holds becomes a
                            // NOP tagged with E0016 whatever the mode, and Config.OneToOneConvert
                            // is still forwarded to Add.
                            if (IsSetRegister(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                                instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
                                return true;
                            }
                            // Bit 0 is remapped to bit 3 of register 15 while keeping the constant
                            // and the (possibly replaced) IR type; for example BSR on bit 0
                            // becomes BSR on register 15, bit 3.
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 15, instruction.Constant, 3, true);
                            return true;
                        case 0b_0000_0001:
                            // Bit 1 is remapped the same way, but to bit 3 of register 14.
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 14, instruction.Constant, 3, true);
                            return true;
                    }

                    // For bits other than 0 and 1, BSCR-type instructions and BTRSS become a NOP,
                    // and every other bit instruction becomes an LGOTO.
                    if (IsBSCRInstruction(instruction) || instruction.IsInstruction(IrType.BTRSS))
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true);
                    }
                    else
                    {
                        // The jump target is the source instruction's Index plus 2, cast to
                        // ushort; an instruction at index 40 jumps to 42.
                        instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true);
                    }
                    return true;
                }
                else if (Config.OneToOneConvert)
                {
                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                    return true;
                }
                else
                {
                    var dynamicRegisters = new Dictionary<int, byte?>();

                    // Slot 0 is only used when the instruction loads a register operand or the
                    // accumulator.
                    if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null);
                    }
                    // Register 3 is saved into slot 3 before the expansion changes it; the same
                    // slot is used for later restores and for the skip test at the end.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null);
                    // Bit 3 of register 15 (mask 8) goes into slot 1 and bit 3 of register 14 into
                    // slot 2; after the RLR/SWAPR and RRR shifts, slot 2 is ORed into slot 1.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 8);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null);
                    instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 14, null, 0);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 8);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null);
                    instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 0);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                    // When the instruction loads the status register, register 3 is restored from
                    // slot 3 before the converted instruction runs.
                    if (IsLoadStatusRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null);
                    }
                    if (IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                    }
                    // When the operand is a register, INCRSZ becomes INCR and DECRSZ becomes DECR,
                    // acting on slot 1; the skip is supplied later by the BTRSS on slot 3.
                    if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                    {
                        instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
                    }
                    else
                    {
                        // Otherwise the instruction keeps NewIrType and NewBit when set, falling
                        // back to IrType and Bit, with slot 1 as its register operand.
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
                    }
                    // For register-loading instructions, the result in slot 1 is written back into
                    // bit 3 of registers 15 and 14, one bit each, using mask 1, mask 8 and the 247
                    // clear-mask.
                    if (IsLoadRRegister(instruction))
                    {
                        // If IsChangeStatus holds, register 3 is captured again into slot 3, and
                        // that value is restored into register 3 below.
                        if (IsChangeStatus(instruction)) {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null);
                        }
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 1);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 247);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null);
                        instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 8);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 14, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 247);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 14, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null);
                        // When the accumulator was also loaded, the SWAPR with last argument 1 is
                        // left out here, since that pair was already emitted after the load; only
                        // the SWAPR with last argument 0 is added.
                        if (!IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1);
                        }
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                        // For INCRSZ and DECRSZ, a BTRSS testing bit 2 of slot 3 is added as the
                        // last entry.
                        if (IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null, 2);
                        }
                    }
                    // Same success rule as the other expansions: true only if every slot recorded
                    // in dynamicRegisters holds a value.
                    return dynamicRegisters.Values.All(value => value.HasValue);
                }
            }
            catch
            {
                // Any exception, including one from ReadNewDynamicRegisters or the Add calls, is
                // turned into a false result rather than propagated.
                return false;
            }
            finally
            {
                // Runs on every path, including the catch; W0009 is attached to entry 0 whenever
                // the list is non-empty, so NOP-only and partial results are tagged too.
                if (instruction.QuanenoInstructions.Count > 0)
                {
                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0009));
                }
            }
        }
    }
}
