/*
 * Rewrites one source instruction into a list of replacement instructions appended to its
 * QuanenoInstructions. The sequence depends on the instruction's kind and on the OneToOneConvert
 * and OptimizationCodeSize settings. Excuse is the only entry point. MOVAR, MOVR, CLRR and bit
 * instructions get their own paths, and anything left over goes to a generic path at the bottom.
 * Most long sequences bracket the actual operation between setup and teardown steps on dynamic
 * registers 0, 1 and 2, obtained through ReadNewDynamicRegisters. The boolean result is false on
 * an exception, on a MOVR without a bit, or when any value collected in the replace map is null.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Declares no fields of its own; its behaviour comes from Config and the helpers inherited
    /// from Abstract_ConvertRule.
    /// </summary>
    internal class Rule_Sinomcu_R41 : Abstract_ConvertRule
    {
        /// <summary>
        /// Passes the register status table and configuration straight to the base class and adds
        /// nothing.
        /// </summary>
        public Rule_Sinomcu_R41(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }

        /// <summary>
        /// Appends the converted sequence for one instruction and reports whether it is usable.
        /// Branches are tried in the order MOVAR, MOVR, CLRR, bit instruction, generic. MOVAR, CLRR
        /// and bit instructions always return from their own branch, while MOVR can fall through.
        /// Entries already appended stay in the list when false is returned.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            // Any exception thrown inside, whether by a helper or by the list, is caught below and
            // reported as false.
            try
            {
                if (instruction.IsInstruction(IrType.MOVAR))
                {

                    // With size optimisation a MOVAR becomes a single STKLJMP, and true is
                    // returned without reading any dynamic register.
                    if (Config.OptimizationCodeSize)
                    {
                        instruction.QuanenoInstructions.Add(
                            IrType.STKLJMP, null, null, null, true, false);
                    }
                    else
                    {
                        // One replace map is passed to every ReadNewDynamicRegisters call in this
                        // sequence, so the final check covers all of them.
                        Dictionary<int, byte?> replace = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, replace), null, null);

                        // This MOVR 0x3 / MOVAR register 2 pair is mirrored after the STKLJMP by
                        // MOVR register 2 / MOVAR 0x3, in reverse order.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, replace), null, null);

                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, replace), null, 0);

                        // 0x7F here and 0x80 further down are complementary masks (0x7F | 0x80 =
                        // 0xFF), placed on either side of SETP.
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x7F, null);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, replace), null, null);

                        instruction.QuanenoInstructions.Add(IrType.SETP, null, null, null);

                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x80, null);

                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, replace), null, 0);

                        instruction.QuanenoInstructions.Add(IrType.STKLJMP, null, null, null, true, false);

                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, replace), null, 0);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3, null, null);

                        // Two SWAPR on register 0, with flag 1 and then flag 0, close the
                        // sequence; the CLRR path ends the same way.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, replace), null, 1);

                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, replace), null, 0);

                        // True only when no value in replace is null; an empty map also gives
                        // true.
                        return replace.Values.All(value => value != null);
                    }

                    // Reached only through the size-optimised STKLJMP case above.
                    return true;
                }
                else if (instruction.IsInstruction(IrType.MOVR))
                {
                    // A null bit aborts with false before anything is appended.
                    var bit = GetBit(instruction);
                    if (bit == null)
                    {
                        return false;
                    }

                    var bitNumber = (int?)bit;

                    // Any bit other than 0 yields one NOP tagged with the E0003 message. Unlike
                    // the other NOPs, its last Add argument follows OneToOneConvert instead of a
                    // fixed value.
                    if (bitNumber != 0)
                    {
                        instruction.QuanenoInstructions.Add(
                            IrType.NOP, null, null, null, true, Config.OneToOneConvert);

                        // Index 0 is the NOP just added, because QuanenoInstructions is empty on
                        // entry to this branch.
                        instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0003));

                        return true;
                    }


                    // Bit 0 with size optimisation becomes a lone SETP. Bit 0 without it returns
                    // nothing here and falls through to the checks below, and whichever of them
                    // matches handles it.
                    if (Config.OptimizationCodeSize)
                    {
                        instruction.QuanenoInstructions.Add(
                            IrType.SETP, null, null, null, true, false);
                        return true;
                    }

                }
                // A plain if rather than else if, which is what lets the MOVR bit-0 case reach the
                // branches below.
                if (instruction.IsInstruction(IrType.CLRR))
                {
                    // In one-to-one mode CLRR is emitted as a single NOP and true is returned.
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(
                            IrType.NOP, null, null, null, true, true);
                    }
                    else
                    {
                        Dictionary<int, byte?> replace = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, replace), null, null);

                        // CLRR pairs 0x3 with register 1 instead of register 2, and the MOVR
                        // register 1 / MOVAR 0x3 pair after STKLJMP mirrors it.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, replace), null, null);

                        // Size optimisation replaces the SETP + IORIA 0x80 pair with a single
                        // CLRA, one instruction shorter.
                        if (Config.OptimizationCodeSize)
                        {
                            instruction.QuanenoInstructions.Add(IrType.CLRA, null, null, null);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.SETP, null, null, null);

                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x80, null);
                        }

                        instruction.QuanenoInstructions.Add(IrType.STKLJMP, null, null, null, true, false);

                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, replace), null, 0);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3, null, null);

                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, replace), null, 1);

                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, replace), null, 0);

                        return replace.Values.All(value => value != null);
                    }
                    return true;
                }

                // Bit is tested for null before IsBitInstruction is called, so an instruction
                // without a bit goes straight to the generic path.
                if (instruction.Bit != null && IsBitInstruction(instruction))
                {
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(
                            IrType.NOP, null, null, null, true, true);
                        return true;
                    }
                    else if (IsBSCRInstruction(instruction))
                    {
                        // Without size optimisation, bit 7 needs no sequence: a single NOP is
                        // emitted and true is returned. With size optimisation, bit 7 goes through
                        // the full sequence like any other bit.
                        if (Config.OptimizationCodeSize == false && (int?)instruction.Bit == 7)
                        {
                            instruction.QuanenoInstructions.Add(
                                IrType.NOP, null, null, null, true, false);
                            return true;
                        }
                        // Each step guarded by OptimizationCodeSize == false below is one of the
                        // 0x3 pairs or masks. Counting the Adds, the BSCR sequence is 20
                        // instructions without size optimisation and 10 with it.
                        Dictionary<int, byte?> replace = new Dictionary<int, byte?>();
                        
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, replace), null, null);

                        if (Config.OptimizationCodeSize == false)
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);

                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, replace), null, null);
                        }

                        instruction.QuanenoInstructions.Add(IrType.SETP, null, null, null);

                        if (Config.OptimizationCodeSize == false)
                        {
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x7F, null);
                        }

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, replace), null, null);

                        if (Config.OptimizationCodeSize == false)
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, replace), null, 0);

                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3, null, null);
                        }

                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, replace), null, 1);

                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, replace), null, 0);

                        // The operation itself: NewIrType when set, otherwise the original IrType,
                        // applied to register 1 with the original Constant and Bit.
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, replace), instruction.Constant, instruction.Bit, true, false);

                        // After the operation the 0x3 / register 2 pair is taken again, so the
                        // register 2 / 0x3 pair at the bottom works from this later capture and
                        // not from the one made before the operation.
                        if (Config.OptimizationCodeSize == false)
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);

                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, replace), null, null);

                            instruction.QuanenoInstructions.Add(IrType.SETP, null, null, null);

                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x80, null);

                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, replace), null, 0);
                        }
                        else
                        {
                            // Size optimisation replaces the mask-and-merge steps with two SWAPR
                            // on register 1.
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, replace), null, 1);

                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, replace), null, 0);
                        }

                        // Unlike the MOVAR and CLRR paths, this STKLJMP uses the four-argument Add
                        // without the trailing flags.
                        instruction.QuanenoInstructions.Add(IrType.STKLJMP, null, null, null);

                        if (Config.OptimizationCodeSize == false)
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, replace), null, 0);

                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3, null, null);
                        }

                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, replace), null, 0);

                        return replace.Values.All(value => value != null);
                    }
                    else
                    {
                        // For a non-BSCR bit instruction on bit 7 without size optimisation, BTRSC
                        // becomes an LGOTO to Index + 2 (Index 10 gives 12), and any other
                        // instruction becomes a NOP.
                        if (Config.OptimizationCodeSize == false && (int?)instruction.Bit == 7)
                        {
                            if (instruction.IsInstruction(IrType.BTRSC))
                            {
                                instruction.QuanenoInstructions.Add(
                                    IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true, false);
                            }
                            else
                            {
                                instruction.QuanenoInstructions.Add(
                                    IrType.NOP, null, null, null, true, false);
                            }


                            return true;
                        }
                        // This short form is the same with or without size optimisation. It is six
                        // instructions ending with the operation on register 1, with no STKLJMP
                        // and no 0x3 pair.
                        Dictionary<int, byte?> replace = new Dictionary<int, byte?>();

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, replace), null, null);

                        instruction.QuanenoInstructions.Add(IrType.SETP, null, null, null);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, replace), null, null);

                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, replace), null, 1);

                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, replace), null, 0);

                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, replace), instruction.Constant, instruction.Bit, true, false);

                        return replace.Values.All(value => value != null);
                    }
                }
                else
                {
                    // One-to-one mode emits a NOP and leaves this if/else without returning, so
                    // the result comes from the return true after the catch.
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(
                            IrType.NOP, null, null, null, true, true);
                    }
                    else
                    {
                        Dictionary<int, byte?> replace = new Dictionary<int, byte?>();

                        // Register 0 is loaded only for an R-load or ACC-load, and every later
                        // register-0 step sits under one of the same two checks.
                        if (Abstract_ConvertRule.IsLoadRRegister(instruction) || Abstract_ConvertRule.IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, replace), null, null);
                        }

                        if (Config.OptimizationCodeSize == false)
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);

                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, replace), null, null);
                        }

                        instruction.QuanenoInstructions.Add(IrType.SETP, null, null, null);

                        if (Config.OptimizationCodeSize == false)
                        {
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x7F, null);
                        }

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, replace), null, null);

                        if (Config.OptimizationCodeSize == false)
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, replace), null, 0);

                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3, null, null);
                        }

                        if (Abstract_ConvertRule.IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, replace), null, 1);

                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, replace), null, 0);
                        }

                        // For an R-load that IsDECINCRSZInstruction accepts, INCRSZ becomes INCR
                        // and anything else becomes DECR. The matching test is added as the BTRSS
                        // on register 2 at the end. NewBit takes precedence over Bit in both
                        // forms.
                        if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, replace), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, replace), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                        }


                        if (IsLoadRRegister(instruction))
                        {

                            // Register 2 is filled from 0x3 again after the operation in two
                            // cases. One is when IsChangeStatus holds without size optimisation.
                            // The other is for a DECINCRSZ instruction under size optimisation,
                            // where the earlier pair was skipped, so this is its only fill before
                            // the final BTRSS.
                            if ((IsChangeStatus(instruction) && Config.OptimizationCodeSize == false) || (IsDECINCRSZInstruction(instruction) && Config.OptimizationCodeSize))
                            {
                                instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);

                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, replace), null, null);
                            }

                            if (Config.OptimizationCodeSize == false)
                            {
                                // ANDIA 0x7F / ANDAR and IORIA 0x80 / IORAR combine register 1
                                // with the two complementary masks around SETP. Size optimisation
                                // uses two SWAPR on register 1 instead.
                                instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7F, null);

                                instruction.QuanenoInstructions.Add(IrType.ANDAR, ReadNewDynamicRegisters(1, instruction, replace), null, 1);

                                instruction.QuanenoInstructions.Add(IrType.SETP, null, null, null);

                                instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x80, null);
                                instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, replace), null, 0);
                            }
                            else
                            {
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, replace), null, 1);

                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, replace), null, 0);
                            }

                            instruction.QuanenoInstructions.Add(IrType.STKLJMP, null, null, null);

                            // Without size optimisation, the register 2 / 0x3 pair mirrors the 0x3
                            // / register 2 pair taken earlier.
                            if (Config.OptimizationCodeSize == false)
                            {
                                instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, replace), null, 0);

                                instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3, null, null);
                            }

                            // An ACC-load already got the flag-1 SWAPR on register 0 before the
                            // operation, so here it receives only the flag-0 one.
                            if (Abstract_ConvertRule.IsLoadACCRegister(instruction) == false)
                            {
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, replace), null, 1);
                            }

                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, replace), null, 0);

                            if (IsDECINCRSZInstruction(instruction))
                            {
                                // Tests bit 2 of register 2, which was filled from 0x3 either
                                // before the operation or in the refill above.
                                instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(2, instruction, replace), null, 2);
                            }
                        }

                        // True only when no value in replace is null; an empty map also gives
                        // true.
                        return replace.Values.All(value => value != null);
                    }
                }
            }
            catch
            {
                // Exceptions are reported as false, and anything already appended to
                // QuanenoInstructions is left in place.
                return false;
            }


            // Reached only from the generic one-to-one NOP path, because every other path returns
            // earlier.
            return true;
        }
    }
}
