/*
 * Rewrites one source instruction that touches an emulated register into a sequence of target
 * instructions. The path depends on the instruction kind and on the OneToOneConvert and
 * OptimizationCodeSize settings. Three scattered bits stand for one register value: bit 4 of
 * register 14 is its bit 0, bit 4 of register 15 is its bit 6, and bit 6 of I/O-control register
 * 15 is its bit 7. Most paths save the accumulator and register 3 into dynamic registers, which
 * ReadNewDynamicRegisters returns by slot number, pack or unpack those bits around the real
 * operation, then restore both. Each path passes one dictionary to all its ReadNewDynamicRegisters
 * calls, and a null value left in it makes Excuse report failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Conversion rule that rewrites a single source instruction into one or more target
    /// instructions appended to instruction.QuanenoInstructions. Registers 14 and 15 and the
    /// I/O-control register 15 stand in for status bits the target handles differently, so most
    /// paths bracket the real operation with save and restore steps.
    /// </summary>
    internal class Rule_Elan_RE : Abstract_ConvertRule
    {
        /// <summary>
        /// Hands registerStatus and config to Abstract_ConvertRule unchanged; this rule declares no
        /// fields, so Config and the helper methods it calls come from the base.
        /// </summary>
        public Rule_Elan_RE(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }

        /// <summary>
        /// Appends target instructions for one source instruction and returns whether the
        /// conversion succeeded. Branches are tried in the order MOVAR, CLRR, MOVR, bit
        /// instructions, then all other kinds, and the first match decides. False comes from a null
        /// GetBit result, a thrown exception, or a null value left in a branch's dynamic-register
        /// dictionary; every other path, NOP placeholders included, returns true.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            // Any exception while emitting is swallowed and reported as a failed conversion.
            // Instructions added before the throw stay in QuanenoInstructions.
            try
            {
                #region MOVAR
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // With OneToOneConvert a single NOP stands in for the instruction; the
                    // trailing arguments are positional parameters of Add.
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    }
                    else
                    {
                        // Slot 0 keeps the accumulator, which is the value being stored, and slot
                        // 2 keeps register 3. Every ReadNewDynamicRegisters call in this branch
                        // must get this same dictionary, because the final check looks only at its
                        // values.
                        Dictionary<int, byte?> valueOfNewDynamicRegister = new Dictionary<int, byte?>();

                        // The accumulator is saved first because the steps below overwrite it, and
                        // its bits 0, 6 and 7 are later tested from slot 0.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR,
                                                            register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister));

                        // Register 3 is copied through the accumulator into slot 2 so that it can
                        // be put back once the flag writes are done.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, bit: 0);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR,
                                                            register: ReadNewDynamicRegisters(2, instruction, valueOfNewDynamicRegister));

                        // Register 14 is read into the accumulator, so only its bit 4 is rewritten
                        // and its other bits are written back unchanged by the MOVAR below.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 14, bit: 0);

                        // 239 is 0xEF and clears bit 4. The BTRSC/IORIA pair that follows sets bit
                        // 4 again only when bit 0 of the saved accumulator is set, so bit 0 of the
                        // value, where the read path packs it, is mirrored into bit 4 of register 14.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 239);

                        instruction.QuanenoInstructions.Add(IrType.BTRSC,
                                                            register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                                            bit: 0);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, constant: 16);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 14);

                        instruction.QuanenoInstructions.Add(IrType.MOVR, 15, bit: 0);

                        // Register 15 is given the same treatment as register 14 but is driven by
                        // bit 6.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 239);

                        instruction.QuanenoInstructions.Add(IrType.BTRSC,
                                                            register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                                            bit: 6);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, constant: 16);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 15);
                        // I/O-control register 15 is read with IOSTR and written with IOST, not
                        // with the register moves used for registers 14 and 15.
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 15, bit: 0);

                        // 191 is 0xBF and clears bit 6; the following pair sets it again with 64
                        // (0x40) only when bit 7 of the saved value is set. Example: storing 0xC1
                        // sets bit 4 of register 14, bit 4 of register 15 and bit 6 of I/O-control
                        // 15, while storing 0x3E clears all three.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 191);

                        instruction.QuanenoInstructions.Add(IrType.BTRSC,
                                                            register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                                            bit: 7);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, constant: 64);

                        instruction.QuanenoInstructions.Add(IrType.IOST, 15);

                        // Register 3 is restored from slot 2 only after the last flag write, so
                        // the flag rewriting leaves it as it was.
                        instruction.QuanenoInstructions.Add(IrType.MOVR,
                                                            register: ReadNewDynamicRegisters(2, instruction, valueOfNewDynamicRegister),
                                                            bit: 0);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 3);

                        // The SWAPR pair on slot 0, first with bit 1 and then with bit 0, brings
                        // the saved value back into the accumulator. The CLRR, MOV and bit-7 paths
                        // end with the same pair.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR,
                                                            register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                                            bit: 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR,
                                                            register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                                            bit: 0);

                        // The dictionary is complete only after the last ReadNewDynamicRegisters
                        // call. A null value in it fails the conversion, but the instructions
                        // already added stay in the list.
                        return valueOfNewDynamicRegister.Values.All(value => value != null);
                    }

                    // Only the OneToOneConvert case reaches this line.
                    return true;
                }

                #endregion

                #region CLR

                if (instruction.IsInstruction(IrType.CLRR))
                {
                    // OptimizationCodeSize emits a single CLRR aimed at register 15. No
                    // instruction for register 14 or I/O-control 15 is emitted on this path.
                    if (this.Config.OptimizationCodeSize)
                        instruction.QuanenoInstructions.Add(IrType.CLRR, 15, showOriginalInstruction: true);
                    else
                    {
                        // Here slot 1, not slot 2 as in MOVAR, holds register 3; slot 0 holds the
                        // accumulator.
                        Dictionary<int, byte?> valueOfNewDynamicRegister = new Dictionary<int, byte?>();

                        instruction.QuanenoInstructions.Add(IrType.MOVAR,
                            register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister));

                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, bit: 0);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR,
                            register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister));

                        instruction.QuanenoInstructions.Add(IrType.MOVR, 14, bit: 0);

                        // Clearing is unconditional, since no BTRSC test comes before the ANDIA
                        // steps. 239 (0xEF) zeroes bit 4 of registers 14 and 15, and 191 (0xBF)
                        // zeroes bit 6 of I/O-control 15.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 239);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 14);

                        instruction.QuanenoInstructions.Add(IrType.MOVR, 15, bit: 0);

                        instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 239);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 15);
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 15, bit: 0);

                        instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 191);

                        instruction.QuanenoInstructions.Add(IrType.IOST, 15);

                        // Register 3 is restored from slot 1 after all three bits are cleared.
                        instruction.QuanenoInstructions.Add(IrType.MOVR,
                            register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister),
                            bit: 0);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 3);

                        // The closing SWAPR pair returns the accumulator saved in slot 0.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR,
                            register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                            bit: 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR,
                            register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                            bit: 0);

                        return valueOfNewDynamicRegister.Values.All(value => value != null);
                    }

                    return true;

                }

                #endregion

                #region MOV
                if (instruction.IsInstruction(IrType.MOVR))
                {
                    // GetBit supplies the bit operand that picks the case; a null result fails the
                    // conversion before anything is emitted.
                    var bit = GetBit(instruction);

                    if (bit == null)
                    {
                        return false;
                    }

                    // Only bit 0 is converted, and it loads the packed emulated value into the
                    // accumulator. Any other value falls to the NOP in the else branch.
                    if (bit == 0)
                    {
                        if (Config.OneToOneConvert)
                        {
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        }
                        else
                        {
                            // Slot 0 receives the packed value and slot 1 holds register 3. The
                            // accumulator is not saved, because it ends up holding the result.
                            Dictionary<int, byte?> valueOfNewDynamicRegister = new Dictionary<int, byte?>();

                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, bit: 0);

                            instruction.QuanenoInstructions.Add(IrType.MOVAR,
                                register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister));
                            // The packed byte is built here. ANDIA 64 keeps only bit 6 of
                            // I/O-control 15, and the left rotate of slot 0 moves that bit to bit
                            // 7. BSR then sets bit 0 when bit 4 of register 14 is set, and bit 6
                            // when bit 4 of register 15 is set. Example: I/O-control 0x40 with
                            // only register 14 bit 4 set gives bits 7 and 0, so 0x81 if the rotate
                            // brings in a zero.
                            instruction.QuanenoInstructions.Add(IrType.IOSTR, 15, bit: 0);

                            instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 64);

                            instruction.QuanenoInstructions.Add(IrType.MOVAR,
                                register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister));

                            instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister), bit: 1);

                            instruction.QuanenoInstructions.Add(IrType.BTRSC, 14, bit: 4);
                            instruction.QuanenoInstructions.Add(IrType.BSR,
                                register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                bit: 0);

                            instruction.QuanenoInstructions.Add(IrType.BTRSC, 15, bit: 4);
                            instruction.QuanenoInstructions.Add(IrType.BSR,
                                register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                bit: 6);

                            // Register 3 is restored from slot 1 before the result is moved into
                            // the accumulator.
                            instruction.QuanenoInstructions.Add(IrType.MOVR,
                                register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister),
                                bit: 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 3);

                            // The SWAPR pair leaves the packed value from slot 0 in the
                            // accumulator, which is the result of the move.
                            instruction.QuanenoInstructions.Add(IrType.SWAPR,
                                register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                bit: 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR,
                                register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                bit: 0);

                            return valueOfNewDynamicRegister.Values.All(value => value != null);
                        }
                    }
                    else
                    {
                        // Any other bit value emits a NOP whose last flag follows OneToOneConvert.
                        // The E0000 message with 0x0F is added to the Comment of the entry at
                        // index 0 of QuanenoInstructions.
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                        instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0000, 0x0F));
                    }

                    // The OneToOneConvert and non-zero-bit paths end here.
                    return true;
                }

                #endregion

                #region Common

                // The remaining kinds split on whether a bit operand is present and the
                // instruction is a bit instruction. A bit instruction whose Bit is null goes to
                // the general path below.
                var bitOperand = instruction.Bit;

                if (bitOperand != null && IsBitInstruction(instruction))
                {
                    // Only the bit-7 cases call ReadNewDynamicRegisters, so for bits 1 and 6 this
                    // dictionary stays empty.
                    Dictionary<int, byte?> valueOfNewDynamicRegister = new Dictionary<int, byte?>();
                    #region BSR/BCR

                    // For bit set and clear instructions, bits 1 and 6 keep the operation, with
                    // NewIrType preferred, but retarget it to bit 4 of register 14 or 15. Bit 7
                    // edits bit 6 of I/O-control 15, and any other bit becomes a NOP.
                    if (IsBSCRInstruction(instruction))
                    {
                        switch (instruction.Bit)
                        {
                            case 1:
                                {
                                    instruction.QuanenoInstructions.Add((instruction.NewIrType ?? instruction.IrType), 14,
                                                                        instruction.Constant,
                                                                        4, showOriginalInstruction: true);
                                }
                                // break leaves the switch, and the method then returns true at its
                                // end.
                                break;

                            case 6:
                                {
                                    instruction.QuanenoInstructions.Add((instruction.NewIrType ?? instruction.IrType), 15,
                                                                        instruction.Constant,
                                                                        4, showOriginalInstruction: true);
                                }
                                break;
                            case 7:
                                {
                                    // Under OneToOneConvert the multi-instruction sequence is
                                    // replaced by one NOP and the method returns at once.
                                    if (Config.OneToOneConvert)
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                        return true;
                                    }

                                    // Slot 0 saves the accumulator and slot 1 saves register 3, as
                                    // in CLRR, so both can be restored after the read-modify-write
                                    // of I/O-control 15.
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR,
                                        register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister));
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, bit: 0);

                                    instruction.QuanenoInstructions.Add(IrType.MOVAR,
                                        register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister));

                                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 15);

                                    // The operation kind picks the edit: BSR ORs in 0x40 to set
                                    // bit 6, and any other kind here ANDs with 191 (0xBF) to clear
                                    // it. Example: I/O-control 0x05 becomes 0x45 for BSR and stays
                                    // 0x05 otherwise.
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR)
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, constant: 0x40);
                                    }
                                    else
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 191);
                                    }
                                    instruction.QuanenoInstructions.Add(IrType.IOST, 15);

                                    instruction.QuanenoInstructions.Add(IrType.MOVR,
                                        register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister),
                                        bit: 0);

                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 0x03);

                                    instruction.QuanenoInstructions.Add(IrType.SWAPR,
                                        register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                        bit: 1);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR,
                                        register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                        bit: 0);

                                    return valueOfNewDynamicRegister.Values.All(value => value != null);
                                }

                            // Bits other than 1, 6 and 7 yield a NOP that shows the original
                            // instruction, and the method returns true at its end.
                            default:
                                instruction.QuanenoInstructions.Add(IrType.NOP, showOriginalInstruction: true);
                                break;
                        }
                    }
                    else
                    {
                        // For bit tests, bits 1 and 6 test bit 4 of register 14 or 15 directly and
                        // return. Bit 7 copies I/O-control 15 into slot 1 and tests bit 6 of that
                        // copy.
                        switch (instruction.Bit)
                        {
                            case 1:
                                {
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType,
                                        14, instruction.Constant, 4, showOriginalInstruction: true);
                                    return true;
                                }
                            case 6:
                                {
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType,
                                        15, instruction.Constant, 4, showOriginalInstruction: true);
                                    return true;
                                }
                            case 7:
                                {
                                    // The accumulator is saved in slot 0 because the IOSTR below
                                    // loads I/O-control 15 into it.
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR,
                                        register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister));

                                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 15);

                                    instruction.QuanenoInstructions.Add(IrType.MOVAR,
                                        register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister));

                                    // The accumulator is restored before the test, so the test is
                                    // the final instruction emitted for this conversion.
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR,
                                        register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                        bit: 1);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR,
                                        register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                        bit: 0);

                                    // Example: a test of source bit 7 becomes the same test on bit
                                    // 6 of slot 1, which holds the copy of I/O-control 15.
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType,
                                        register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister),
                                        constant: instruction.Constant,
                                        bit: 6, showOriginalInstruction: true);

                                    return valueOfNewDynamicRegister.Values.All(value => value != null);
                                }
                        }

                        // For any other bit, a BTRSC becomes an LGOTO to Index + 2, such as from
                        // 10 to 12, passing over index 11 as a taken skip would. Any other test
                        // becomes a NOP. The ushort cast keeps only the low 16 bits of the sum.
                        if (instruction.IsInstruction(IrType.BTRSC))
                        {
                            instruction.QuanenoInstructions.Add(IrType.LGOTO, constant: (ushort)(instruction.Index + 2), showOriginalInstruction: true);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.NOP, showOriginalInstruction: true);
                        }
                    }

                    #endregion
                }
                else
                {
                    // For the general path, OneToOneConvert emits a NOP. Otherwise the operand is
                    // rebuilt in slot 1, the operation runs on slot 1, and a register result is
                    // spread back into the emulated bits.
                    if (this.Config.OneToOneConvert)
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    else
                    {
                        // Slot 0 holds the accumulator and is saved only when IsLoadRRegister or
                        // IsLoadACCRegister holds. Slot 1 holds the packed value and slot 2 holds
                        // register 3.
                        Dictionary<int, byte?> valueOfNewDynamicRegister = new Dictionary<int, byte?>();

                        if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVAR,
                                register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister));
                        }

                        // Register 3 is saved before the packing steps. Slot 2 is later used to
                        // restore it and, for the skip kinds, as the source of the skip bit.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, bit: 0);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR,
                            register: ReadNewDynamicRegisters(2, instruction, valueOfNewDynamicRegister));
                        // The packing matches the MOV branch but targets slot 1: I/O-control bit 6
                        // goes to bit 7, bit 4 of register 14 to bit 0, and bit 4 of register 15
                        // to bit 6.
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 15, bit: 0);

                        instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 64);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR,
                            register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister));

                        instruction.QuanenoInstructions.Add(IrType.RLR,
                            register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister),
                            bit: 1);

                        instruction.QuanenoInstructions.Add(IrType.BTRSC, 14, bit: 4);
                        instruction.QuanenoInstructions.Add(IrType.BSR,
                            register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister),
                            bit: 0);

                        instruction.QuanenoInstructions.Add(IrType.BTRSC, 15, bit: 4);
                        instruction.QuanenoInstructions.Add(IrType.BSR,
                            register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister),
                            bit: 6);

                        // When IsLoadStatusRegister holds, register 3 is restored here, before the
                        // operation, and not only after the write-back.
                        if (IsLoadStatusRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR,
                                register: ReadNewDynamicRegisters(2, instruction, valueOfNewDynamicRegister),
                                bit: 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 3);
                        }

                        // When IsLoadACCRegister holds, the SWAPR pair returns the saved
                        // accumulator before the operation and leaves slot 0 swapped once. The
                        // write-back below then needs only the second SWAPR.
                        if (IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR,
                                register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                bit: 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR,
                                register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                bit: 0);
                        }

                        // For the increment- or decrement-and-skip kinds with a register result,
                        // the skip form is replaced by plain INCR or DECR on slot 1. A BTRSS at
                        // the end of the write-back supplies the skip.
                        if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR,
                                register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister),
                                constant: instruction.Constant,
                                bit: instruction.NewBit ?? instruction.Bit, showOriginalInstruction: true);
                        }
                        else
                        {
                            // Every other case runs the original or replacement operation on slot
                            // 1, with NewBit preferred over Bit; this is the instruction marked to
                            // show the original.
                            instruction.QuanenoInstructions.Add((instruction.NewIrType ?? instruction.IrType),
                                register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister),
                                constant: instruction.Constant,
                                bit: instruction.NewBit ?? instruction.Bit, showOriginalInstruction: true);
                        }

                        // Only register-result kinds write slot 1 back. When only
                        // IsLoadACCRegister holds, the result stays in the accumulator and nothing
                        // further is emitted.
                        if (IsLoadRRegister(instruction))
                        {
                            // When the operation changes status, the new register 3 replaces the
                            // copy in slot 2, so the later restore keeps the operation's flags and
                            // not the earlier ones.
                            if (IsChangeStatus(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.MOVR, 3, bit: 0);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR,
                                    register: ReadNewDynamicRegisters(2, instruction, valueOfNewDynamicRegister));
                            }

                            // The write-back splits the result in slot 1 back into the emulated
                            // bits, reversing the packing above: bit 0 goes to bit 4 of register 14,
                            // bit 6 to bit 4 of register 15, and bit 7 to bit 6 of I/O-control 15.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 14, bit: 0);

                            instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 239);

                            instruction.QuanenoInstructions.Add(IrType.BTRSC,
                                register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister),
                                bit: 0);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, constant: 16);

                            instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 14);

                            instruction.QuanenoInstructions.Add(IrType.MOVR, 15, bit: 0);

                            instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 239);

                            instruction.QuanenoInstructions.Add(IrType.BTRSC,
                                register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister),
                                bit: 6);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, constant: 16);

                            instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 15);
                            instruction.QuanenoInstructions.Add(IrType.IOSTR, 15, bit: 0);

                            instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 191);

                            instruction.QuanenoInstructions.Add(IrType.BTRSC,
                                register: ReadNewDynamicRegisters(1, instruction, valueOfNewDynamicRegister),
                                bit: 7);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, constant: 64);

                            instruction.QuanenoInstructions.Add(IrType.IOST, 15);

                            // Register 3 is restored from slot 2, which holds either the earlier
                            // value or, after IsChangeStatus, the value the operation produced.
                            instruction.QuanenoInstructions.Add(IrType.MOVR,
                                register: ReadNewDynamicRegisters(2, instruction, valueOfNewDynamicRegister),
                                bit: 0);

                            instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 3);

                            // Example with a saved accumulator of 0x3C, taking SWAPR as a nibble
                            // swap: after the earlier pair slot 0 holds 0xC3, so one SWAPR with
                            // bit 0 gives 0x3C. Without that pair, slot 0 still holds 0x3C and
                            // both swaps are needed.
                            if (!IsLoadACCRegister(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.SWAPR,
                                    register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                    bit: 1);
                            }
                            instruction.QuanenoInstructions.Add(IrType.SWAPR,
                                register: ReadNewDynamicRegisters(0, instruction, valueOfNewDynamicRegister),
                                bit: 0);

                            // BTRSS on bit 2 of slot 2 is the last instruction emitted, so it
                            // skips what follows when that bit is set. Slot 2 carries the INCR or
                            // DECR status only when IsChangeStatus held.
                            if (IsDECINCRSZInstruction(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.BTRSS,
                                    register: ReadNewDynamicRegisters(2, instruction, valueOfNewDynamicRegister),
                                    bit: 2);
                            }
                        }

                        // Success of the general path depends only on the dictionary. A null value
                        // returns false even though the whole sequence has been added.
                        return valueOfNewDynamicRegister.Values.All(value => value != null);
                    }
                }

                #endregion

            }
            catch
            {
                return false;
            }

            // NOP placeholders, the OneToOneConvert paths and the bit cases that break out of
            // their switch all end here.
            return true;

        }
    }
}
