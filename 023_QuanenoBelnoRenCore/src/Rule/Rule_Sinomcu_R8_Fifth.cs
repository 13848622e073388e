/*
 * Rewrites one source instruction into a replacement sequence of IrType instructions, appended to
 * instruction.QuanenoInstructions, as one of the rules built on Abstract_ConvertRule. Excuse picks
 * a path from the instruction's type: MOVAR and CLRR get fixed expansions, bit instructions are
 * dispatched on their bit number, and every other instruction is wrapped in a general prologue and
 * epilogue around a re-emitted copy of itself. Expanded sequences take working registers from
 * ReadNewDynamicRegisters by slot numbers 0 to 3, passing a per-path dictionary that is checked at
 * the end to decide the result. When Config.OneToOneConvert is set, each path that would expand
 * emits a single NOP instead. SetComment runs after every path, including one where an exception
 * forces the result to false.
 */
using Quaneno.Tools;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Rule for one conversion case; it holds no state of its own and relies on the base class for
    /// Config, the register helpers and SetComment.
    /// </summary>
    internal class Rule_Sinomcu_R8_Fifth : Abstract_ConvertRule
    {
        /// <summary>
        /// Passes the register status table and the conversion config straight to the base class,
        /// which this rule reads through Config and the helper methods.
        /// </summary>
        public Rule_Sinomcu_R8_Fifth(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) :
            base(registerStatus, config)
        {
        }

        /// <summary>
        /// Appends the replacement for this instruction and reports whether the replacement is
        /// usable; false comes back when a dynamic register entry is null or when anything throws.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            // Assigned on every branch below, including the catch, so it is always set before the
            // return.
            bool result;
            try
            {
                // MOVAR and CLRR are tested before the bit-instruction check, so they never reach
                // the bit dispatch even if Bit is set.
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // In one-to-one mode the whole expansion collapses to a single NOP; this NOP
                    // and the other one-to-one NOPs are the only ones added with both boolean
                    // flags true.
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        result = true;
                    }
                    else
                    {
                        // Shared across every ReadNewDynamicRegisters call in this sequence so
                        // that the final null check covers all of them; a fresh dictionary per
                        // path keeps results from different instructions apart.
                        Dictionary<int, byte?> newALData = new Dictionary<int, byte?>();
                        // Slot 0 opens the sequence here and is closed by the two SWAPR steps at
                        // the end, bit operand 1 then 0; the other expanded paths follow the same
                        // opening and closing pattern on slot 0.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newALData), null, null, false, false);
                        // Register 3 is read here and stored into slot 2 next; the MOVR of slot 2
                        // and MOVAR into register 3 near the end mirror this pair, so nothing
                        // between them may reuse slot 2.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)3, null, (byte)0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, newALData), null, null, false, false);
                        // Slot 1 is cleared and then built up by the BSR and IORAR steps that
                        // follow, before it feeds the IOSTR-based update below.
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, newALData), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, newALData), null, (byte)5, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)128, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, newALData), null, (byte)1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)8, null, (byte)0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)95, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, newALData), null, (byte)0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)8, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, (byte)15, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)131, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)8, null, false, false);
                        // Each BTRSS or BTRSC test decides whether the IORIA right after it runs,
                        // so every test must stay directly above its IORIA or the bits it adds
                        // will be applied unconditionally.
                        instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)2, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)64, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)20, null, false, false);
                        // Of all the Add calls in this sequence, only this IOST passes true as the
                        // fifth argument; every expanded path has exactly one such entry.
                        instruction.QuanenoInstructions.Add(IrType.IOST, (byte)15, null, null, true, false);
                        // Writes the value saved in slot 2 back to register 3 before slot 0 is
                        // restored.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, newALData), null, (byte)0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)3, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)0, false, false);
                        // True only if no value left in the dictionary is null; with no entries,
                        // All returns true.
                        result = newALData.Values.All(value => value != null);
                    }
                }
                else if (instruction.IsInstruction(IrType.CLRR))
                {
                    // Same one-to-one shortcut as for MOVAR, producing one NOP with both flags
                    // true.
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        result = true;
                    }
                    else
                    {
                        // CLRR uses only slots 0 and 1, so this dictionary ends up checking those
                        // two lookups.
                        Dictionary<int, byte?> newALData = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newALData), null, null, false, false);
                        // Register 3 goes into slot 1 here and comes back from slot 1 to register
                        // 3 after the IOST, with the masking of register 8 and register 15 done in
                        // between.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)3, null, (byte)0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newALData), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, (ushort)95, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDAR, (byte)8, null, (byte)1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, (byte)15, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)131, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)72, null, false, false);
                        // The only Add in the CLRR expansion that passes true as the fifth
                        // argument.
                        instruction.QuanenoInstructions.Add(IrType.IOST, (byte)15, null, null, true, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, newALData), null, (byte)0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)3, null, null, false, false);
                        // Closes slot 0 in the same SWAPR bit 1 then bit 0 order used by the MOVAR
                        // expansion.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)0, false, false);
                        result = newALData.Values.All(value => value != null);
                    }
                }
                else
                {
                    // A bit instruction with a null Bit skips this dispatch and falls through to
                    // the general wrapper or, in one-to-one mode, a NOP.
                    if (instruction.Bit != null && IsBitInstruction(instruction))
                    {
                        // BSCR instructions and the other bit instructions share the same case
                        // layout for bits 0, 1, 2 and 7 but emit different sequences for 1 and 2
                        // and differ in the default case.
                        if (IsBSCRInstruction(instruction))
                        {
                            // Dispatch on the bit number: bit 0 is renumbered, bits 1 and 2 are
                            // expanded, bit 7 is kept, and every other value becomes a NOP.
                            switch (instruction.Bit)
                            {
                                // Bit 0 is re-emitted as the same type, register and constant with
                                // bit 5; for example a BSR on bit 0 becomes a BSR on bit 5.
                                // NewIrType takes precedence over IrType when it is set.
                                case 0:
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, (byte)5, true, false);
                                    result = true;
                                    break;
                                case 1:
                                    // Bit 1 expands through register 15, so it honours one-to-one
                                    // mode just like the MOVAR and CLRR paths.
                                    if (Config.OneToOneConvert)
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                        result = true;
                                    }
                                    else
                                    {
                                        // Uses slots 0 and 1; slot 1 saves register 3 around the
                                        // IOSTR and IOST pair.
                                        Dictionary<int, byte?> translatestatus = new Dictionary<int, byte?>();
                                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, translatestatus), null, null, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)3, null, (byte)0, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, translatestatus), null, null, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.IOSTR, (byte)15, null, null, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)195, null, false, false);
                                        // The effective type, NewIrType if set and otherwise
                                        // IrType, chooses the constant ORed in: 28 for BSR and 8
                                        // for every other BSCR type.
                                        if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR)
                                        {
                                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)28, null, false, false);
                                        }
                                        else
                                        {
                                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)8, null, false, false);
                                        }

                                        // The only Add in this bit-1 expansion that passes true as
                                        // the fifth argument.
                                        instruction.QuanenoInstructions.Add(IrType.IOST, (byte)15, null, null, true, false);
                                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, translatestatus), null, (byte)0, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)3, null, null, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, translatestatus), null, (byte)1, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, translatestatus), null, (byte)0, false, false);
                                        // Fails the rule when any slot lookup above left a null
                                        // entry.
                                        result = translatestatus.Values.All(value => value != null);
                                    }
                                    break;
                                case 2:
                                    if (Config.OneToOneConvert)
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                        result = true;
                                    }
                                    else
                                    {
                                        Dictionary<int, byte?> translatestatus = new Dictionary<int, byte?>();
                                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, translatestatus), null, null, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)3, null, (byte)0, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, translatestatus), null, null, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.IOSTR, (byte)15, null, null, false, false);
                                        // For bit 2, a BCR adds IORIA 64 at this point while any
                                        // other BSCR type adds ANDIA 191, with the same prologue
                                        // and epilogue around either one.
                                        if ((instruction.NewIrType ?? instruction.IrType) == IrType.BCR)
                                        {
                                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)64, null, false, false);
                                        }
                                        else
                                        {
                                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)191, null, false, false);
                                        }

                                        instruction.QuanenoInstructions.Add(IrType.IOST, (byte)15, null, null, true, false);
                                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, translatestatus), null, (byte)0, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)3, null, null, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, translatestatus), null, (byte)1, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, translatestatus), null, (byte)0, false, false);
                                        result = translatestatus.Values.All(value => value != null);
                                    }
                                    break;
                                // Bit 7 is passed through unchanged, keeping the original bit
                                // number rather than NewBit.
                                case 7:
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, true, false);
                                    result = true;
                                    break;
                                // Bits 3 to 6 and any other value become a NOP with the fifth flag
                                // true, and one-to-one mode is not checked.
                                default:
                                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                                    result = true;
                                    break;
                            }
                        }
                        else
                        {
                            // Non-BSCR bit instructions: bits 1 and 2 are rewritten to test a slot
                            // register instead of expanding through a fixed OR or AND.
                            switch (instruction.Bit)
                            {
                                // Same bit-0 renumbering to bit 5 as in the BSCR branch.
                                case 0:
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, (byte)5, true, false);
                                    result = true;
                                    break;
                                case 1:
                                    if (Config.OneToOneConvert)
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                        result = true;
                                    }
                                    else
                                    {
                                        // Slot 0 is saved and restored around an IOSTR that loads
                                        // register 15 into slot 1, and the original instruction
                                        // then tests bit 4 of slot 1.
                                        Dictionary<int, byte?> newALData = new Dictionary<int, byte?>();
                                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newALData), null, null, false, false);
                                        // IOSTR runs between MOVAR into slot 0 and MOVAR into slot
                                        // 1, so slot 1 receives the value produced by the IOSTR.
                                        instruction.QuanenoInstructions.Add(IrType.IOSTR, (byte)15, null, null, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newALData), null, null, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)1, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)0, false, false);
                                        // The re-emitted instruction keeps its type and constant
                                        // but now addresses slot 1 at bit 4; it comes after the
                                        // slot 0 restore, so the test sees the restored registers.
                                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, newALData), instruction.Constant, (byte)4, true, false);
                                        result = newALData.Values.All(value => value != null);
                                    }
                                    break;
                                case 2:
                                    if (Config.OneToOneConvert)
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                        result = true;
                                    }
                                    else
                                    {
                                        Dictionary<int, byte?> newALData = new Dictionary<int, byte?>();
                                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newALData), null, null, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.IOSTR, (byte)15, null, null, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newALData), null, null, false, false);
                                        // Bit 2 adds a COMR on slot 1 before the test, so the
                                        // instruction then tests bit 6 of the complemented copy
                                        // rather than of the raw value.
                                        instruction.QuanenoInstructions.Add(IrType.COMR, ReadNewDynamicRegisters(1, instruction, newALData), null, (byte)1, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)1, false, false);
                                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)0, false, false);
                                        // Re-emitted on slot 1 bit 6 and flagged true as the fifth
                                        // argument, after slot 0 is restored.
                                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, newALData), instruction.Constant, (byte)6, true, false);
                                        result = newALData.Values.All(value => value != null);
                                    }
                                    break;
                                case 7:
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, true, false);
                                    result = true;
                                    break;
                                // For bits outside 0, 1, 2 and 7, a BTRSC becomes an LGOTO and
                                // every other type becomes a NOP.
                                default:
                                    if (instruction.IsInstruction(IrType.BTRSC))
                                    {
                                        // Jumps two places past this instruction's Index; for
                                        // example Index 40 gives an LGOTO to 42. The ushort cast
                                        // keeps only the low 16 bits of the sum.
                                        instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true, false);
                                    }
                                    else
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                                    }

                                    result = true;
                                    break;
                            }
                        }
                    }
                    else if (Config.OneToOneConvert)
                    {
                        // Non-bit instructions, and bit instructions with a null Bit, collapse to
                        // one NOP in one-to-one mode.
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        result = true;
                    }
                    else
                    {
                        // The general wrapper uses all four slots; slot 0 only when the
                        // instruction loads R or the accumulator, and slot 3 to save register 3.
                        Dictionary<int, byte?> newALData = new Dictionary<int, byte?>();
                        // This condition is repeated before the closing SWAPR steps, so slot 0 is
                        // opened and closed under the same test.
                        if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newALData), null, null, false, false);
                        }

                        // Saves register 3 into slot 3; later steps either write this value back
                        // or first refresh it when the instruction changes status.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)3, null, (byte)0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, newALData), null, null, false, false);
                        // Slot 1 is cleared and then built from register 8 bit 5 and the high bit
                        // of register 8, and later from bits 4 and 6 of slot 2; the converted
                        // instruction then runs on slot 1.
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, newALData), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, (byte)8, null, (byte)5, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, newALData), null, (byte)0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)8, null, (byte)0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)128, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, newALData), null, (byte)1, false, false);
                        // Slot 2 receives the IOSTR value, and the BTRSC and BTRSS tests on its
                        // bits 4 and 6 choose which of the IORIA 2 and IORIA 4 steps add their
                        // bits to the accumulator before it is ORed into slot 1.
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, (byte)15, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, newALData), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.CLRA, null, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, newALData), null, (byte)4, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)2, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(2, instruction, newALData), null, (byte)6, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)4, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, newALData), null, (byte)1, false, false);
                        // For status-register loads, slot 3 is written back to register 3 before
                        // the converted instruction runs, rather than only afterwards.
                        if (IsLoadStatusRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, newALData), null, (byte)0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)3, null, null, false, false);
                        }

                        // Closes slot 0 before the converted instruction, so the instruction runs
                        // with slot 0 already restored.
                        if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)1, false, false);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)0, false, false);
                        }

                        // An R-loading skip instruction is replaced by its plain form: INCRSZ
                        // becomes INCR and every other type passing IsDECINCRSZInstruction becomes
                        // DECR; the skip is rebuilt later by the BTRSS on slot 3.
                        if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR,
                                ReadNewDynamicRegisters(1, instruction, newALData), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                        }
                        else
                        {
                            // The converted instruction now addresses slot 1 instead of its
                            // original register; NewBit overrides Bit when set, and this is the
                            // only Add in the wrapper with the fifth flag true.
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, newALData), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                        }

                        // R-loading instructions also need slot 1 copied back out to register 15
                        // and register 8 after the instruction runs.
                        if (IsLoadRRegister(instruction))
                        {
                            // For an instruction that changes status, register 3 is read again
                            // into slot 3 so that the write-back below restores the
                            // post-instruction value rather than the one saved at the start.
                            if (IsChangeStatus(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)3, null, (byte)0, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, newALData), null, null, false, false);
                            }

                            // Builds the IOST value from slot 1: a base of 131 masked and ORed
                            // with 8, with bits 2 and 1 of slot 1 deciding whether 64 and 20 are
                            // ORed in.
                            instruction.QuanenoInstructions.Add(IrType.IOSTR, (byte)15, null, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)131, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)8, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(1, instruction, newALData), null, (byte)2, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)64, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, newALData), null, (byte)1, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)20, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IOST, (byte)15, null, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.CLRA, null, null, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, newALData), null, (byte)0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)32, null, false, false);
                            // Slot 2 is reused here as scratch: bit 0 of slot 1 selects IORIA 32,
                            // and the high bit of slot 1 is then merged in before the value is
                            // combined with register 8 masked by 95 and stored back to register 8.
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, newALData), null, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, newALData), null, (byte)0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)128, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, newALData), null, (byte)1, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVR, (byte)8, null, (byte)0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)95, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, newALData), null, (byte)0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)8, null, null, false, false);
                            // Restores register 3 from slot 3, which holds either the value saved
                            // at the start or the one refreshed after a status-changing
                            // instruction.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, newALData), null, (byte)0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, (byte)3, null, null, false, false);
                            // A single SWAPR on slot 0 with bit operand 0 ends this branch; it
                            // comes after the earlier SWAPR pair, so the two must stay in this
                            // order.
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newALData), null, (byte)0, false, false);
                            // For INCRSZ and DECRSZ-style instructions the skip is reproduced as a
                            // BTRSS on bit 2 of slot 3, placed last so that it decides whether the
                            // next instruction in the output runs.
                            if (IsDECINCRSZInstruction(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, newALData), null, (byte)2, false, false);
                            }
                        }

                        // Every slot lookup made on the path taken, including the conditional
                        // ones, must be non-null for the wrapper to count as successful.
                        result = newALData.Values.All(value => value != null);
                    }
                }

            }
            catch
            {
                // Any exception from the helpers or from Add turns the result into false instead
                // of propagating.
                result = false;
            }
            finally
            {
                // Runs on every exit path, including after the catch, so each handled instruction
                // receives this comment call.
                SetComment(0xe0, false, instruction);
            }

            // True when the replacement was emitted and every slot lookup succeeded, false
            // otherwise.
            return result;
        }
    }
}
