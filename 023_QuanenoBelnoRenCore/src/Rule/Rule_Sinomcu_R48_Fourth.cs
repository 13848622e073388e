/*
 * Rewrites one intermediate instruction as a list of QuanenoInstructions attached to it. The rule
 * is picked by instruction kind: MOVAR, MOVR, CLRR, bit set/clear/test instructions, and a general
 * fallback for everything else. Most sequences follow one pattern: a MOVAR into slot 0 comes
 * first, register 0x03 is copied into a scratch slot, bit 7 of SFUN 0x01 and SFUN 0x09 is read or
 * rewritten, and then register 0x03 and slot 0 are put back. Scratch slots come from
 * ReadNewDynamicRegisters and are recorded in a per-branch dictionary. On those paths the result
 * is true only when every recorded slot holds a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Conversion rule that keeps no state of its own. Everything it needs comes from the
    /// instruction passed to Excuse and from the base class members (Config and the helper
    /// predicates).
    /// </summary>
    class Rule_Sinomcu_R48_Fourth : Abstract_ConvertRule
    {
       /// <summary>
       /// The register status and config go to the base unchanged. Excuse only reaches config
       /// through Config.
       /// </summary>
       public Rule_Sinomcu_R48_Fourth(Dictionary<RegisterTypes, List<bool>> registerStatus ,ConvertConfig config) : base(registerStatus, config)
        {
        }

        /// <summary>
        /// Appends the replacement sequence to instruction.QuanenoInstructions and reports whether
        /// conversion succeeded. A result of false means an exception was thrown, a MOVR bit could
        /// not be read, or some slot requested through ReadNewDynamicRegisters came back without a
        /// value. Branches are tested in order, and a MOVR whose bit is zero falls through to the
        /// later checks.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            // Every path below appends to QuanenoInstructions before returning, so the finally
            // block always has a first entry to tag with W0006, except when an exception occurs
            // first.
            try
            {
                // A move to register 0x03 is not copied directly. Instead, the bits of the moved
                // value are spread into bit 7 of SFUN 0x01 and SFUN 0x09.
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // One-to-one mode keeps the instruction count at one, so the whole expansion
                    // is replaced by a single flagged NOP.
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }

                    // When the search reports a match in Key, its Value is used as the moved byte,
                    // so the SFUN bits can be computed here as immediates rather than tested at
                    // run time.
                    var moviaSearch = Search_MOVIA(instruction, IrType.MOVAR);
                    if (moviaSearch.Key)
                    {
                        // Collects every slot requested in this branch, so the final check covers
                        // each one.
                        var registers = new Dictionary<int, byte?>();

                        // Slot 0 takes the first MOVAR, and slot 1 receives the current value of
                        // register 0x03 so it can be written back at the end.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registers),null,null,false,false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0x00, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1,instruction ,registers), null, null, false, false);
                        // Bits 0-1 and bits 5-6 of the value are folded together. For 0x41: 0x41 &
                        // 0x03 = 0x01, (0x41 >> 5) & 0x03 = 0x02, so address = 0x03. For 0x20:
                        // 0x00 | 0x01 gives 0x01.
                        var address = (moviaSearch.Value & 0x03) | ((moviaSearch.Value >> 5) & 0x03);
                        // Bit 1 of the mask is always set, and bit 7 is set only when bit 1 of
                        // address is set. For address 0x03, mask = 0x82. For 0x01, mask = 0x02.
                        byte mask = (byte)((((address & 0x02) != 0) ? 0x80 : 0x00) | 0x02);
                        // Read-modify-write of SFUN 0x01. ANDIA 0x7D clears bits 7 and 1 (0x7D is
                        // 0111 1101), so the OR that follows fully decides both bits.
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x01, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null,0x7D , null, false,false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, mask, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 0x01, null, null, false, false);

                        // The same read-modify-write on SFUN 0x09. Only bit 7 can be set here, so
                        // bit 1 of SFUN 0x09 is left clear.
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x09, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7D, null, false, false);
                        // Bit 7 of SFUN 0x09 follows bit 0 of address. For address 0x03 the OR is
                        // 0x80; for 0x02 it is 0x00.
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (byte)(((address & 0x01) != 0) ? 0x80 : 0x00), null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 0x09, null, null, false, false);

                        // Register 0x03 is restored from slot 1, and the SWAPR pair on slot 0
                        // closes the sequence.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, registers), null, 0x00, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x01, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x00, false, false);
                        // True only if every slot requested in this branch was assigned a value.
                        return registers.Values.All(value => value.HasValue);
                    }
                    else
                    {
                        // No constant is known here, so the SFUN bits are derived at run time from
                        // slot 0. This path uses slot 3 for register 0x03 and slot 1 as a one-bit
                        // scratch.
                        var registers = new Dictionary<int, byte?>();

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registers), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0x00, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, registers), null, null, false, false);
                        // Slot 1 is cleared, and bit 7 is set only under the BTRSC test of bit 1
                        // of slot 0. IORAR can then merge it into SFUN 0x01.
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, registers), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, registers), null, 0x01, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, registers), null, 0x07, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x01, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7D, null, false, false);
                        // Bit 1 of SFUN 0x01 is forced on regardless of the source value. This
                        // mirrors the constant path, where mask always has bit 1 set.
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02, null, false, false);
                        // After the AND and the forced bit 1, OR-ing slot 1 in adds bit 7 when the
                        // test above set it.
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, registers), null, 0x00, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 0x01, null, null, false, false);
                        // Slot 1 is rebuilt from bit 0 of slot 0 for SFUN 0x09. Unlike the
                        // constant path, only bits 0 and 1 of the source are tested here.
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, registers), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, registers), null, 0x00, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, registers), null, 0x07, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x09, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7D, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, registers), null, 0x00, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 0x09, null, null, false, false);


                        // Register 0x03 goes back from slot 3 before the closing SWAPR pair on
                        // slot 0.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, registers), null, 0x00, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x01, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x00, false, false);
                        return registers.Values.All(value => value.HasValue);
                    }
           
                }



                // Only a nonzero bit ends here. A readable zero bit drops through to the CLRR,
                // bit-instruction and fallback checks below.
                if (instruction.IsInstruction(IrType.MOVR))
                {

                    var bit = GetBit(instruction);
                    // If the bit cannot be read, false is returned before anything is appended, so
                    // the finally block adds no message.
                    if (!bit.HasValue) return false;
                    // At this point bit has a value, so the ?? default never applies.
                    if ((bit ?? 0) != 0)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                        // Entry 0 is the NOP just added. It gets the E0002 message with argument
                        // 0x02, and the finally block then adds W0006 to the same entry.
                        instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0002, 0x02));
                        return true;
                    }

                }
                // Clearing register 0x03 is handled like a constant MOVAR whose address is 0. SFUN
                // 0x01 ends with bit 1 set and bit 7 clear, and SFUN 0x09 ends with bits 1 and 7
                // clear.
                if (instruction.IsInstruction(IrType.CLRR))
                {
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }

                    var registers = new Dictionary<int, byte?>();

                    // Slot 0 receives the first MOVAR, and slot 1 receives register 0x03 for the
                    // later restore.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registers), null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0x00, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, registers), null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x01, null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7d, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SFUN, 0x01, null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x09, null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7d, null, false, false);
                    // No IORIA is needed for SFUN 0x09, because address 0 contributes no bits
                    // there.
                    instruction.QuanenoInstructions.Add(IrType.SFUN, 0x09, null, null, false, false);


                    // Register 0x03 is restored from slot 1, followed by the SWAPR pair on slot 0.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, registers), null, 0x00, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x01, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x00, false, false);
                    return registers.Values.All(value => value.HasValue);

                }
                // The Bit != null check here also guarantees that both switches below see a value.
                if (instruction.Bit != null && IsBitInstruction(instruction))
                {
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }


                // Holds the slots requested by the bit branches. The paths that end in NOP or
                // LGOTO return true without checking it.
                var registers = new Dictionary<int, byte?>();

                    // Set or clear of a bit: bits 0 and 5 map to bit 7 of SFUN 0x09, and bits 1
                    // and 6 map to bit 7 of SFUN 0x01.
                    if (IsBSCRInstruction(instruction))
                    {
                        if (instruction.Bit != null)
                            switch ((int)instruction.Bit)
                            {
                                case 0x00:
                                case 0x05:

                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registers), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0x00, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, registers), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x09, null, null, false, false);
                                    // The opcode is read from NewIrType when present, otherwise
                                    // from IrType.
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR)
                                    {
                                        // BSR only ORs in bit 7, so every other bit of SFUN 0x09
                                        // is kept.
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x80, null, false, false);
                                    }
                                    else
                                    {
                                        // The clear form uses ANDIA 0x7D, which clears bit 1 of
                                        // SFUN 0x09 as well as bit 7.
                                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7D, null, false, false);
                                    }
                                     
                                    instruction.QuanenoInstructions.Add(IrType.SFUN, 0x09, null, null, false, false);
                                    // Register 0x03 is restored from slot 2 before the SWAPR pair
                                    // on slot 0.
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, registers), null, 0x00, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x01, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x00, false, false);
                                    return registers.Values.All(value => value.HasValue);
                                // Bits 1 and 6 are written through SFUN 0x01, where bit 1 ends set
                                // in both forms.
                                case 0x01:
                                case 0x06:
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registers), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0x00, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, registers), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x01, null, null, false, false);

                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR)
                                    {
                                        // 0x82 sets bits 7 and 1 together.
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x82, null, false, false);
                                    }
                                    else
                                    {
                                        // Clearing bits 7 and 1 and then setting bit 1 again
                                        // leaves bit 1 set and bit 7 clear.
                                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7D, null, false, false);

                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02, null, false, false);
                                    }
                                    instruction.QuanenoInstructions.Add(IrType.SFUN, 0x01, null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, registers), null, 0x00, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x01, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x00, false, false);
                                    return registers.Values.All(value => value.HasValue);


                                default:
                                    break;
                            }
                        // Set or clear of any other bit appends only a flagged NOP and returns
                        // true.
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                        return true;
                    }
                    // Test instructions: the SFUN register that stands for the bit is copied into
                    // slot 1, and the original opcode then tests bit 7 of slot 1.
                    if (instruction.Bit != null)
                    {
                        switch ((int)instruction.Bit)
                        {
                            case 0x00:
                            case 0x05:

                                // Bits 0 and 5 read SFUN 0x09.
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registers), null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x09, null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, registers), null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x01, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x00, false, false);
                                // The original opcode, with its constant, is applied to bit 7 of
                                // slot 1. This entry carries the true flag in the fifth argument.
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, registers), instruction.Constant, 0x07, true, false);

                                return registers.Values.All(value => value.HasValue);
                            case 0x01:
                            case 0x06:
                                // Bits 1 and 6 read SFUN 0x01.
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registers), null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x01, null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, registers), null, null, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x01, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registers), null, 0x00, false, false);
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, registers), instruction.Constant, 0x07, true, false);

                                return registers.Values.All(value => value.HasValue);
                        }
                    }
                    // A test on any other bit appends one entry: an LGOTO for BTRSC, or a NOP for
                    // the rest.
                    if (instruction.IsInstruction(IrType.BTRSC))
                    {
                        // The target is two positions past this instruction's Index. For Index 10,
                        // LGOTO targets 12, cast to ushort.
                        instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true, false);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                    }

                    return true;
                }
                

                // Fallback for all remaining instructions, including MOVR with bit zero.
                // One-to-one mode emits only a flagged NOP.
                if (Config.OneToOneConvert)
                {
                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    return true;
                }

                var i_ = new Dictionary<int, byte?>();
                // Slot 0 is filled only when the instruction loads an R or ACC register; otherwise
                // the first entry is MOVR 0x03.
                if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, i_), null, null, false, false);

                instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0x00, false, false);
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, i_), null, null, false, false);
                // SFUN 0x09 is copied into slot 2 so that its bit 7 can be tested.
                instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x09, null, null, false, false);
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, i_), null, null, false, false);
                // Slot 1 is rebuilt from the SFUN bits. Bit 7 of SFUN 0x09 sets bits 0 and 5; bit
                // 7 of SFUN 0x01 sets bits 1 and 6, matching the mapping used by the bit branches.
                instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, i_), null, null, false, false);

                instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, i_), null, 0x07, false, false);
                instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, i_), null, 0x00, false, false);
                instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, i_), null, 0x07, false, false);
                instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, i_), null, 0x05, false, false);
                // Slot 2 is overwritten with SFUN 0x01 for the second pair of tests.
                instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x01, null, null, false, false);

                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, i_), null, null, false, false);
                instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, i_), null, 0x07, false, false);
                instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, i_), null, 0x01, false, false);
                instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, i_), null, 0x07, false, false);
                instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, i_), null, 0x06, false, false);

                // Register 0x03 is restored from slot 3 before the main opcode runs, but only for
                // instructions that load it.
                if (IsLoadStatusRegister(instruction))
                {
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, i_), null, 0x00, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, null, null, false, false);
                }
                // The SWAPR pair on slot 0 runs before the main opcode only when the instruction
                // loads ACC.
                if(IsLoadACCRegister(instruction))
                {
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, i_), null, 0x01, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, i_), null, 0x00, false, false);
                }

                // For the INC/DEC-skip forms that load R, the opcode becomes INCR for INCRSZ and
                // DECR otherwise. For example, INCRSZ becomes INCR on slot 1, and the skip is
                // added after write-back.
                if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                {
                    instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ)? IrType.INCR: IrType.DECR, ReadNewDynamicRegisters(1, instruction, i_), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                }
                else { 
                    // Any other opcode runs on slot 1 instead of register 0x03, using NewBit when
                    // present.
                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, i_), instruction.Constant, instruction.NewBit??instruction.Bit, true, false);
                }

                // Write-back step. The bits of slot 1, possibly changed by the opcode, are folded
                // back into SFUN 0x09 and SFUN 0x01.
                if (IsLoadRRegister(instruction))
                {


                    // Slot 3 is refreshed from register 0x03 after the opcode, so the restore
                    // below writes back the updated value instead of the value saved earlier.
                    if (IsChangeStatus(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0x00, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, i_), null, null, false, false);
                    }


                    // Slot 2 gets bit 7 if bit 0 or bit 5 of slot 1 is set. For slot 1 = 0x21,
                    // SFUN 0x09 becomes (old & 0x7D) | 0x80.
                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(2, instruction, i_), null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, i_), null, 0x00, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(2, instruction, i_), null, 0x07, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, i_), null, 0x05, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(2, instruction, i_), null, 0x07, false, false);

                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x09, null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7D, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, i_), null, 0x00, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SFUN, 0x09, null, null, false, false);

                   
                    // The same fold for bits 1 and 6 into SFUN 0x01, with bit 1 forced on. For
                    // slot 1 = 0x40, SFUN 0x01 becomes (old & 0x7D) | 0x82.
                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(2, instruction, i_), null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, i_), null, 0x01, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(2, instruction, i_), null, 0x07, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, i_), null, 0x06, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(2, instruction, i_), null, 0x07, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x01, null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x7D, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, i_), null, 0x00, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SFUN, 0x01, null, null, false, false);

                    // Register 0x03 is written back from slot 3 once the SFUN registers are
                    // updated.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, i_), null, 0x00, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, null, null, false, false);

                    // When ACC is loaded, the first SWAPR already ran before the opcode, so only
                    // the second is added here.
                    if(!IsLoadACCRegister(instruction))
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, i_), null, 0x01, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, i_), null, 0x00, false, false);

                    // The skip belonging to INCRSZ/DECRSZ is added as a BTRSS on bit 2 of slot 3,
                    // after register 0x03 has been restored.
                    if (IsDECINCRSZInstruction(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, i_), null, 0x02, false, false);
                    }
                }


                // True only if every slot requested in the fallback was assigned a value.
                return i_.Values.All(value => value.HasValue);
      
            }
            catch
            {
                // Any exception turns into false. Entries appended before the throw remain on the
                // instruction.
                return false;

            }
            finally
            {
                // The first entry, if any, is tagged with W0006 on every exit, including after an
                // exception and after a false result.
                if(instruction.QuanenoInstructions.Count > 0)
                {
                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0006));
                }
            }
        }
    }
}
