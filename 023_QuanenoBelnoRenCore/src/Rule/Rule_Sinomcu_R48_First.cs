/*
 * Converts one source instruction into a sequence of Quaneno instructions appended to
 * instruction.QuanenoInstructions, with the sequence chosen by instruction kind: MOVAR, MOVR,
 * CLRR, bit instructions, then a general path for the rest. Several sequences share one frame:
 * save register 3 into a dynamic register with MOVR/MOVAR, read a value with SFUNR, adjust it with
 * ANDIA/IORIA, write it back with SFUN, restore register 3, and finish with SWAPR on dynamic
 * register 0 at bits 1 and 0. Dynamic registers come from ReadNewDynamicRegisters, which is handed
 * one dictionary per call, and the rule succeeds only when none of that dictionary's values are
 * null. When Config.OneToOneConvert is set, the MOVAR, CLRR, bit and general branches emit a
 * single NOP instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Conversion rule whose override, Excuse, holds all of its logic; the constructor only
    /// forwards registerStatus and config to Abstract_ConvertRule.
    /// </summary>
    class Rule_Sinomcu_R48_First : Abstract_ConvertRule
    {
        public Rule_Sinomcu_R48_First(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }

        /// <summary>
        /// Appends the converted sequence and returns true on the NOP paths, or otherwise only when
        /// every dynamic register value is non-null. Any exception returns false, and instructions
        /// already appended stay in the list. The finally block tags the first element with W0006
        /// on every outcome.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                #region
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // With one-to-one conversion the MOVAR becomes one NOP, and no dynamic
                    // registers are read.
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }
                    // A match from Search_MOVIA lets bit 7 of the written value be fixed now from
                    // result.Value; without a match it is computed by the emitted code.
                    var result = Search_MOVIA(instruction, IrType.MOVAR);
                    if (result.Key)
                    {
                        // This dictionary goes to every ReadNewDynamicRegisters call in this
                        // branch, and its values decide the return value.
                        Dictionary<int, byte?> indexReplaceDic = new Dictionary<int, byte?>();

                        // Dynamic register 0 receives the value, and register 3 is saved into
                        // dynamic register 1 before SFUNR/SFUN, then restored at the end.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic));
                        instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)3, null, (byte)0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, indexReplaceDic));
                        // Bit 1 of the OR of result.Value's bits 0–1 and bits 5–6 picks 0x80, so
                        // bit 1 or bit 6 set yields 0x82 and neither yields 0x02. Example: 0x40
                        // gives 0 | 2 = 2, so 0x82, while 0x01 gives 1 | 0 = 1, so 0x02.
                        byte iorValue = (byte)(((result.Value & 0x03 | (result.Value >> 5) & 0x03) & 0x02) != 0 ? 0x80 : 0x00);
                        iorValue |= 0x02;
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, (byte)0x01);
                        // 0x7D clears bits 7 and 1 so that the following IORIA alone decides them.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7D);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort?)iorValue);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, (byte)0x01);
                        // Restores register 3 from dynamic register 1; SFUN must come first
                        // because it still uses the adjusted value.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, indexReplaceDic), null, (byte)0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)3);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic), null, (byte)0x01);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic), null, (byte)0x00);
                        // Enumerable.All is true for an empty dictionary, so no recorded
                        // replacements counts as success.
                        return indexReplaceDic.Values.All(value => value != null);
                    }
                    else
                    {
                        // Without a match, dynamic register 1 is cleared and gets bit 7 only if
                        // bit 1 of dynamic register 0 is set, and IORAR merges it into the value
                        // after the fixed 0x02. Register 3 is saved in slot 3 here instead of slot
                        // 1.
                        Dictionary<int, byte?> indexReplaceDic = new Dictionary<int, byte?>();

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic));
                        instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)3, null, (byte)0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, indexReplaceDic));
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, indexReplaceDic));
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, indexReplaceDic), null, (byte)0x01);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, indexReplaceDic), null, (byte)0x07);
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, (byte)0x01);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7D);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, indexReplaceDic), null, (byte)0);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, (byte)0x01);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, indexReplaceDic), null, (byte)0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)3);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic), null, (byte)0x01);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic), null, (byte)0x00);
                        return indexReplaceDic.Values.All(value => value != null);
                    }
                }

                #endregion

                #region
                if (instruction.IsInstruction(IrType.MOVR))
                {
                    // A null bit makes the rule fail before anything is appended, so the finally
                    // block adds no warning.
                    var value = GetBit(instruction);
                    if (value == null)
                    {
                        return false;
                    }
                    // A non-zero value becomes a NOP carrying E0002. A zero value falls through to
                    // the bit and general paths below.
                    if (((int?)value) != 0)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                        // Element 0 here also receives W0006 from the finally block.
                        instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0002, 2));
                        return true;
                    }
                }

                #endregion

                #region CLRR
                if (instruction.IsInstruction(IrType.CLRR))
                {
                    // One-to-one mode turns the CLRR into one NOP.
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }
                    // Same frame as the matched MOVAR path, with IORIA fixed at 0x02, which is the
                    // value iorValue takes when neither bit 1 nor bit 6 is set.
                    Dictionary<int, byte?> indexReplaceDic = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic));
                    instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)3, null, (byte)0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, indexReplaceDic));
                    instruction.QuanenoInstructions.Add(IrType.SFUNR, (byte)0x01);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7D);
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)0x02);
                    // This path uses 0x01, as the other SFUN calls do.
                    instruction.QuanenoInstructions.Add(IrType.SFUN, (byte)0x01);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, indexReplaceDic), null, (byte)0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)3);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic), null, (byte)0x01);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic), null, (byte)0x00);
                    return indexReplaceDic.Values.All(value => value != null);
                }

                #endregion

                #region bit manipulation
                // Only bit instructions with a non-null Bit enter here; others, including a
                // zero-valued MOVR, continue to the general path.
                if (instruction.Bit != null && IsBitInstruction(instruction))
                {
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }
                    Dictionary<int, byte?> indexReplaceDic = new Dictionary<int, byte?>();

                    //标准设置指令
                    if (IsBSCRInstruction(instruction))
                    {
                        // Only bits 1 and 6 get a sequence; any other bit of a BSCR instruction
                        // becomes a NOP.
                        if (instruction.Bit != null && (instruction.Bit == 1 || instruction.Bit == 6))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic));
                            instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)3, null, (byte)0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, indexReplaceDic));
                            instruction.QuanenoInstructions.Add(IrType.SFUNR, (byte)0x01);
                            // NewIrType, when set, overrides IrType for choosing between BSR and
                            // BCR behaviour.
                            if ((instruction.NewIrType == null ? instruction.IrType : (IrType)instruction.NewIrType) == IrType.BSR)
                            {
                                // For BSR, 0x82 sets bits 7 and 1 without masking. The other case
                                // clears bit 7 and sets bit 1.
                                instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort?)0x82);
                            }
                            else
                            {
                                instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7D);
                                instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort?)0x02);
                            }
                            instruction.QuanenoInstructions.Add(IrType.SFUN, (byte)0x01);
                            // Register 3 was saved in dynamic register 2 in this branch, so it is
                            // restored from the same slot.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, indexReplaceDic), null, (byte)0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)3);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic), null, (byte)0x01);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic), null, (byte)0x00);
                            return indexReplaceDic.Values.All(value => value != null);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true);
                            return true;
                        }
                    }
                    else if (instruction.Bit != null && (instruction.Bit == 1 || instruction.Bit == 6))
                    {
                        // Non-BSCR bit instructions on bits 1 or 6 apply the original operation to
                        // dynamic register 1 at bit 7 instead, keeping instruction.Constant. That
                        // operation comes last, after the SWAPR pair.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic));
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, (byte)0x01);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, indexReplaceDic));
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic), null, (byte)0x01);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic), null, (byte)0x00);
                        instruction.QuanenoInstructions.Add((IrType)(instruction.NewIrType == null ? instruction.IrType : (IrType)instruction.NewIrType), ReadNewDynamicRegisters(1, instruction, indexReplaceDic), instruction.Constant, (byte?)0x07, true);
                        return indexReplaceDic.Values.All(value => value != null);
                    }
                    else
                    {
                        // Other bits emit no register work. BTRSC becomes LGOTO to Index + 2
                        // (Index 10 gives 12), and everything else becomes a NOP.
                        if (instruction.IsInstruction(IrType.BTRSC))
                        {
                            instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true);
                        }
                        return true;
                    }
                }


                #endregion

                // General path for all remaining instructions. One-to-one mode again yields a
                // single NOP.
                if (Config.OneToOneConvert)
                {
                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    return true;
                }
                // Separate dictionary for the general path; every ReadNewDynamicRegisters call
                // below records into it.
                Dictionary<int, byte?> indexReplaceDic1 = new Dictionary<int, byte?>();

                // The leading MOVAR into dynamic register 0 is emitted only when the instruction
                // loads an R or ACC register.
                if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                {
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic1));
                }

                instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)3, null, (byte)0);
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, indexReplaceDic1));
                instruction.QuanenoInstructions.Add(IrType.SFUNR, (byte)0x01);
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, indexReplaceDic1));
                // Bit 7 of dynamic register 2 fans out to bits 1 and 6 of dynamic register 1. Each
                // BSR follows its own BTRSC, so the two pairs must stay in this order.
                instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, indexReplaceDic1), null, 0x07);
                instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, indexReplaceDic1), null, 0x01);
                instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, indexReplaceDic1), null, 0x07);
                instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, indexReplaceDic1), null, 0x06);

                // Status loads restore register 3 from dynamic register 3 before the converted
                // operation runs.
                if (IsLoadStatusRegister(instruction))
                {
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, indexReplaceDic1), null, (byte)0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)3);
                }

                // ACC loads emit both SWAPRs here, which is why the R-load tail below skips the
                // bit 1 SWAPR for them.
                if (IsLoadACCRegister(instruction))
                {
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic1), null, (byte)0x01);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic1), null, (byte)0x00);
                }

                if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                {
                    // INCRSZ becomes BTRSS and any other DECINCRSZ instruction becomes BTRSC, on
                    // dynamic register 1. NewBit is preferred over Bit.
                    instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.BTRSS : IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, indexReplaceDic1), instruction.Constant, instruction.NewBit != null ? instruction.NewBit : instruction.Bit, true);
                }
                else
                {
                    // Every other instruction keeps its operation, with NewIrType preferred, and
                    // is retargeted to dynamic register 1 with its Constant and bit.
                    instruction.QuanenoInstructions.Add((IrType)(instruction.NewIrType == null ? instruction.IrType : instruction.NewIrType), ReadNewDynamicRegisters(1, instruction, indexReplaceDic1), instruction.Constant, instruction.NewBit != null ? instruction.NewBit : instruction.Bit, true);
                }


                if (IsLoadRRegister(instruction))
                {
                    // Status-changing instructions save register 3 again, because the operation
                    // just emitted may have altered it.
                    if (IsChangeStatus(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)3, null, (byte)0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, indexReplaceDic1));
                    }
                    // Reverse of the earlier fan-out: bit 7 of dynamic register 2 is rebuilt as
                    // the OR of bits 1 and 6 of dynamic register 1, then merged into the value via
                    // IORAR after the ANDIA/IORIA adjustment.
                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(2, instruction, indexReplaceDic1));
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, indexReplaceDic1), null, 0x01);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(2, instruction, indexReplaceDic1), null, 0x07);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, indexReplaceDic1), null, 0x06);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(2, instruction, indexReplaceDic1), null, 0x07);
                    instruction.QuanenoInstructions.Add(IrType.SFUNR, (byte)0x01);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7D);
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)0x02);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, indexReplaceDic1), null, (byte)0);
                    instruction.QuanenoInstructions.Add(IrType.SFUN, (byte)0x01);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, indexReplaceDic1), null, (byte)0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)3);
                    // SWAPR at bit 1 is emitted only when no ACC load already emitted the pair
                    // above; SWAPR at bit 0 is always emitted.
                    if (!IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic1), null, (byte)0x01);
                    }
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, indexReplaceDic1), null, (byte)0x00);
                    if (IsDECINCRSZInstruction(instruction))
                    {
                        // DECINCRSZ sequences end with BTRSS on bit 2 of dynamic register 3.
                        instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, indexReplaceDic1), null, (byte)0x02);
                    }
                }
                return indexReplaceDic1.Values.All(value => value != null);
            }
            catch
            {
                // Any exception makes the rule fail, but whatever was appended before the throw is
                // kept.
                return false;
            }
            finally
            {
                // Runs on every return, including failures and NOP paths, so W0006 goes onto the
                // first element whenever the list is non-empty.
                if (instruction.QuanenoInstructions.Count > 0)
                {
                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0006));
                }
            }
        }
    }
}
