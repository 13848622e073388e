/*
 * Rewrites one source Instruction into a sequence of target steps appended to its
 * QuanenoInstructions list. It tries four paths in turn: a MOVAR path, a CLRR path, a
 * bit-instruction path and a general path. When Config.OneToOneConvert is set, most paths emit a
 * single NOP that shows the original instruction instead of the expanded sequence. The expanded
 * paths get registers from ReadNewDynamicRegisters by slot index into a dictionary created for
 * each call, and they report success only if no value in that dictionary is null. Whatever path
 * runs, a finally block adds the W0009 message to the first list entry once anything has been
 * emitted.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.BelnoRen.Core.Rule;
using System;

namespace Quaneno.BelnoRen.Core.Rule
{
    // Rule : ﾊﾞﾝｸﾌﾚﾝｼﾞ処理のあるINDFR/INDW再処理
    //              通常時：2222　>>　3322 <INDFR>
    //              ｲﾍﾞﾝﾄ：2223　>>　3323 <INDFR>
    class Rule_Alpha_RD_Second : Abstract_ConvertRule
    {

        /// <summary>
        /// Keeps no state of its own; the register status map and config go to the base class, and
        /// the Config used below comes from there.
        /// </summary>
        public Rule_Alpha_RD_Second(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config)
        { }

        /// <summary>
        /// Ruleの実行
        /// </summary>
        /// <param name="instruction">変換対象の命令</param>
        /// <returns>変換に成功したか</returns>
        public override bool Excuse(Instruction instruction)
        {
            // Paths are tried in a fixed order: MOVAR, then CLRR, then bit instructions, then the
            // general case. Each path returns once it has emitted, so an instruction that is both
            // a MOVAR and a bit instruction only ever takes the MOVAR path.
            try
            {
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // In one-to-one mode no expansion is done: the single NOP carries the original
                    // instruction for display, and the call counts as success.
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, isMainInstruction: true, showOriginalInstruction: true);
                        return true;
                    }
                    else
                    {
                        // Slots 0, 1 and 2 are requested below, and the dictionary is new for each
                        // call, so nothing carries over between instructions.
                        var newDynamicRegisters = new Dictionary<int, byte?>();

                        // Steps are appended in sequence, so inserting, dropping or reordering one
                        // shifts every later step. The opening MOVR 3 here is matched by the MOVAR
                        // 3 near the end of the sequence.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, newDynamicRegisters), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 64, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, null, false, false);
                        // RRR on slot 1 with bit argument 1 is emitted twice in a row, right after
                        // the MOVIA 64 / MOVAR slot 1 pair; both copies belong to the sequence.
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 14, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 239, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 14, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 32, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 239, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, 0, false, false);
                        // This is the only step in the MOVAR expansion that passes true as the
                        // fifth argument; every other step passes false.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, true, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, newDynamicRegisters), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        // The two SWAPR steps on slot 0 use bit arguments 1 and then 0, and they
                        // close the sequence after the MOVAR 3 step just before them.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 0, false, false);
                        // Success requires that every slot lookup recorded in the dictionary
                        // produced a register; LINQ All on an empty dictionary would also return
                        // true.
                        return newDynamicRegisters.Values.All(value => value != null);
                    }

                }
                // CLRR follows the same pattern as MOVAR, with a shorter sequence that uses only
                // slots 0 and 1.
                if (instruction.IsInstruction(IrType.CLRR))
                {
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, isMainInstruction: true, showOriginalInstruction: true);
                        return true;
                    }
                    else
                    {
                        var newDynamicRegisters = new Dictionary<int, byte?>();

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 239, null, false, false);
                        // ANDAR on register 14 with bit argument 1 is the only step in this
                        // sequence that passes true as the fifth argument.
                        instruction.QuanenoInstructions.Add(IrType.ANDAR, 14, null, 1, true, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 0, false, false);
                        // Same null check as in the MOVAR path; if a slot comes back null, the
                        // steps already emitted still stay in the list.
                        return newDynamicRegisters.Values.All(value => value != null);
                    }
                }
                // Reached only for instructions that are neither MOVAR nor CLRR. A null Bit skips
                // this path even for bit instructions and sends them on to the general case.
                if (instruction.Bit != null && IsBitInstruction(instruction))
                {
                    // Bit 5 is remapped onto bit 4 of register 15, and bit 6 onto bit 4 of
                    // register 14. For example, a bit-6 instruction becomes the same IrType (or
                    // NewIrType if set) on register 14, bit 4, with the original Constant. Any
                    // other bit value breaks out of the switch.
                    switch (instruction.Bit)
                    {
                        case 5:
                            // A bit-5 BCR is handled before the IsSetRegister check. In one-to-one
                            // mode it becomes a NOP tagged with E0016; otherwise it becomes MOVIA
                            // 239 followed by MOVAR 15, with the second step marked true.
                            if (instruction.IsInstruction(IrType.BCR))
                            {
                                if (Config.OneToOneConvert)
                                {
                                    instruction.QuanenoInstructions.Add(IrType.NOP, isMainInstruction: true, showOriginalInstruction: Config.OneToOneConvert);
                                    // Index 0 is the first entry in the list; the finally block
                                    // later adds W0009 to the comments of that same entry.
                                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
                                }
                                else
                                {
                                    instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 239, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, true, false);
                                }
                                return true;
                            }
                            // Checked whatever OneToOneConvert is set to: any non-BCR bit-5
                            // instruction that IsSetRegister accepts becomes a NOP tagged E0016,
                            // and the original is shown only in one-to-one mode.
                            if (IsSetRegister(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.NOP, isMainInstruction: true, showOriginalInstruction: Config.OneToOneConvert);
                                instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
                                return true;
                            }

                            // Other bit-5 instructions keep their type, preferring NewIrType when
                            // set, but target register 15, bit 4. Apart from the BCR case, the
                            // bit-5 and bit-6 paths never consult OneToOneConvert.
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 15, instruction.Constant, 4, true, false);
                            return true;
                        case 6:
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 14, instruction.Constant, 4, true, false);
                            return true;
                        default:
                            break;
                    }

                    // Bit instructions with bits other than 5 and 6 end here. BSCR-type
                    // instructions and BTRSS become a NOP that does not show the original;
                    // everything else becomes an LGOTO.
                    if (IsBSCRInstruction(instruction) || instruction.IsInstruction(IrType.BTRSS))
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, isMainInstruction: true, showOriginalInstruction: false);
                    }
                    else
                    {
                        // The jump target is the instruction's Index plus 2, cast to ushort; for
                        // Index 10 the target is 12.
                        instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true, false);
                    }
                    return true;
                }
                // Only non-bit instructions, or bit instructions with a null Bit, get here.
                if (Config.OneToOneConvert)
                {
                    instruction.QuanenoInstructions.Add(IrType.NOP, isMainInstruction: true, showOriginalInstruction: true);
                }
                else
                {
                    // Slots 1, 2 and 3 are always requested below, while slot 0 is requested only
                    // for R or ACC loads.
                    var newRegisters = new Dictionary<int, byte?>();

                    if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newRegisters), null, null, false, false);
                    }
                    // Register 3 is paired with slot 3 here. The reverse pair, MOVR slot 3 then
                    // MOVAR 3, appears later for status loads and again at the end of the
                    // R-register block, so these steps must stay matched.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, newRegisters), null, null, false, false);
                    //  Rotate Function
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0, false, false);
                    // The two rotate blocks mirror each other. Register 15 and MOVIA 16 feed slot
                    // 1 with one RLR; register 14 and MOVIA 16 feed slot 2 with two RLRs (bit
                    // arguments 1 then 0). IORAR is then applied to slot 1 with bit argument 1.
                    instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 16, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newRegisters), null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, newRegisters), null, 1, false, false);
                    //  Rotate Function
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 14, null, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 16, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, newRegisters), null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(2, instruction, newRegisters), null, 1, false, false);
                    instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(2, instruction, newRegisters), null, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, newRegisters), null, 1, false, false);

                    // Status loads emit the reverse MOVR slot 3 / MOVAR 3 pair right after the
                    // rotate blocks, before the converted instruction itself is emitted.
                    if (IsLoadStatusRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, newRegisters), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                    }

                    // ACC loads emit the SWAPR pair on slot 0 (bit 1, then bit 0) before the main
                    // step.
                    if (IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newRegisters), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newRegisters), null, 0, false, false);
                    }

                    // For an R-register load that IsDECINCRSZInstruction accepts, INCRSZ becomes
                    // INCR and anything else becomes DECR, on slot 1. Otherwise the instruction
                    // keeps its type (NewIrType first) but is moved to slot 1. Both forms prefer
                    // NewBit over Bit and are the step marked true.
                    if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                    {
                        instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR,
                            ReadNewDynamicRegisters(1, instruction, newRegisters),
                            instruction.Constant, instruction.NewBit ?? instruction.Bit,
                            true, false);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType,
                            ReadNewDynamicRegisters(1, instruction, newRegisters),
                            instruction.Constant, instruction.NewBit ?? instruction.Bit,
                            true, false);
                    }
                    // R-register loads append a further sequence. It repeats the MOVIA 64 / double
                    // RRR block of the MOVAR path against register 14, then a MOVIA 16 block
                    // against register 15, and ends with the reverse MOVAR 3 pair.
                    if (IsLoadRRegister(instruction))
                    {
                        // If IsChangeStatus holds, register 3 is paired into slot 3 a second time,
                        // so the reverse pair at the end of this block works from this later copy.
                        if (IsChangeStatus(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, newRegisters), null, null, false, false);
                        }
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, newRegisters), null, 0, false, false);
                        //  Rotate Function
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 64, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, newRegisters), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2, instruction, newRegisters), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2, instruction, newRegisters), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 14, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 239, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, newRegisters), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 14, null, null, false, false);
                        //  Rotate Function
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1, instruction, newRegisters), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 16, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newRegisters), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 239, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, newRegisters), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, newRegisters), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        // ACC loads already emitted the SWAPR bit-1 step before the main step, so
                        // here only non-ACC loads add it; every R-register load then gets the
                        // SWAPR bit-0 step.
                        if (IsLoadACCRegister(instruction)) { }/* NOP (Spaceholder) */
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newRegisters), null, 1, false, false);
                        }
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newRegisters), null, 0, false, false);
                        // For DECINCRSZ-type instructions, a BTRSS on slot 3 with bit argument 2
                        // is the last step emitted.
                        if (IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, newRegisters), null, 2, false, false);
                        }
                    }
                    // Reached in expanded mode by every instruction on the general path; the null
                    // check covers whichever slots were requested.
                    return newRegisters.Values.All(value => value != null);
                }
                // Only the one-to-one NOP case of the general path returns from here.
                return true;
            }
            catch
            {
                // Any exception, including one from ReadNewDynamicRegisters or from an Add call,
                // yields false; steps already appended stay in the list.
                return false;
            }
            finally
            {
                // Runs on every exit, including after the catch returns false, so the first entry
                // in the list gets W0009 whenever any step was added. This means a bit-5 NOP ends
                // up with both E0016 and W0009.
                if (instruction.QuanenoInstructions.Count > 0)
                {
                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0009));
                }
            }
        }
    }
}
