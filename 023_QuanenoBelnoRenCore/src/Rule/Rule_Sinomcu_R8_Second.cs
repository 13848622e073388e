/*
 * Expands a single IR instruction into a list of target instructions, appended to
 * instruction.QuanenoInstructions, and reports whether the expansion succeeded. Excuse tests the
 * instruction in a fixed order: MOVAR first, then CLRR, then bit instructions with a non-null Bit
 * (the BSCR family apart from the rest), and finally one shared sequence for everything else.
 * Whenever a branch would expand into several instructions and Config.OneToOneConvert is set, a
 * single NOP is emitted instead. The expansions draw numbered temporaries from
 * ReadNewDynamicRegisters into one per-call dictionary, and the result depends on every value
 * recorded there being non-null.
 */
namespace Quaneno.BelnoRen.Core.Rule
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Conversion rule whose single override, Excuse, rewrites the incoming instruction. It
    /// declares no fields of its own, so its state comes from the base class and from the
    /// Instruction passed in.
    /// </summary>
    internal class Rule_Sinomcu_R8_Second : Abstract_ConvertRule
    {
        /// <summary>
        /// Only forwards both arguments to the Abstract_ConvertRule constructor. Neither argument
        /// is checked here.
        /// </summary>
        public Rule_Sinomcu_R8_Second(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config)
        {
        }

        /// <summary>
        /// Returns true when the instruction was rewritten. Returns false when a recorded temporary
        /// is null or any exception is thrown. New instructions are appended, and the list is not
        /// cleared first, so existing entries stay ahead of them. Branch order matters: a MOVAR or
        /// CLRR never reaches the bit tests, and a bit instruction with a bit number never reaches
        /// the shared fallback sequence.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            // Any exception from the helpers or from Add becomes a false result. Instructions
            // appended before the throw remain in the list.
            try
            {
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // In one-to-one mode the expansion is replaced by one NOP with both flags
                    // true. The method then returns true without requesting any temporary.
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, default, default, default, true, true);
                    }
                    else
                    {
                        // Created fresh on every call, so temporaries requested for one
                        // instruction are not carried into the next. Indices 0, 1 and 2 are
                        // requested repeatedly below, and later steps rely on each index naming
                        // the same slot as before.
                        Dictionary<int, byte?> preserveRegisters = new Dictionary<int, byte?>();

                        // The original MOVAR is not re-emitted as such. The sequence opens by
                        // storing into temporary 0 and ends with the SWAPR pair on that same
                        // temporary.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, default, false, false);
                        // Register 0x03 is read by MOVR with 0 and kept in temporary 2 by the next
                        // MOVAR. Near the end it is read back from temporary 2 and written to 0x03
                        // again, so the steps in between may change 0x03 freely.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, default, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, preserveRegisters), default, default, false, false);
                        // Temporary 1 starts from zero. The BTRSC on bit 0 of temporary 0 guards
                        // the BSR that sets bit 5 of temporary 1.
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 0x05, false, false);
                        // There are two merges into temporary 1. First, temporary 0 ORed with 0xC0
                        // is ORed in with 1 as the last argument. Then register 0x08 ORed with
                        // 0x1F is ORed in with 0 as the last argument. For example, temporary 0 =
                        // 0x01 contributes 0xC1 in the first merge.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)0xC0, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x08, default, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)0x1F, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 0, false, false);
                        // The result of the second merge is stored into 0x08 before IOSTR 0x0F is
                        // issued.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x08, default, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 0x0F, default, default, false, false);
                        // Builds the value for IOST 0x0F. It applies OR 0xA3 and XOR 0x08
                        // unconditionally, then XOR 0x40 guarded by bit 2 and XOR 0x10 guarded by
                        // bit 1 of temporary 0. From an accumulator of 0x00 this gives 0xAB with
                        // neither guarded XOR taken, 0xEB with only 0x40, and 0xFB with both.
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)0xA3, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.XORIA, null, (ushort)0x08, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 2, false, false);
                        instruction.QuanenoInstructions.Add(IrType.XORIA, null, (ushort)0x40, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.XORIA, null, (ushort)0x10, default, false, false);
                        // In this expansion only this IOST passes true as its first flag; every
                        // other step passes false.
                        instruction.QuanenoInstructions.Add(IrType.IOST, 0x0F, default, default, true, false);
                        // Restores 0x03 from temporary 2, undoing any change made to it since it
                        // was saved.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, preserveRegisters), default, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, default, default, false, false);
                        // For the MOVAR and CLRR expansions this pair on temporary 0, first with 1
                        // and then with 0, is the final step, after 0x03 has been restored.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 0, false, false);

                        // The result is false if any value recorded in the map is null. An empty
                        // map gives true, because All over no items is true.
                        return preserveRegisters.Values.All(value => value != null);
                    }

                    // Reached only in one-to-one mode, after the single NOP.
                    return true;
                }

                // Uses the same frame as the MOVAR expansion but only temporaries 0 and 1. Here
                // 0x03 is kept in temporary 1 rather than 2.
                if (instruction.IsInstruction(IrType.CLRR))
                {
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, default, default, default, true, true);
                    }
                    else
                    {
                        Dictionary<int, byte?> preserveRegisters = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, default, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, default, false, false);
                        // Register 0x08 keeps only its low five bits: ANDIA 0x1F, then ANDAR with
                        // 1 as the last argument. For example, 0xE7 becomes 0x07.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)0x1F, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDAR, 0x08, default, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 0x0F, default, default, false, false);
                        // Unlike the MOVAR path, both XORs here are unconditional: 0xA3, then XOR
                        // 0x48. From 0x00 this gives 0xEB, which matches the MOVAR path when its
                        // 0x40 XOR is taken and its 0x10 XOR is skipped.
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)0xA3, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.XORIA, null, (ushort)0x48, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IOST, 0x0F, default, default, true, false);
                        // Restores 0x03 from temporary 1.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, default, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 0, false, false);

                        // Applies the same null check as the MOVAR branch, over temporaries 0 and
                        // 1 only.
                        return preserveRegisters.Values.All(value => value != null);
                    }

                    return true;
                }

                // The Bit != null test keeps bit instructions without a bit number out of this
                // branch. They fall through to the shared sequence at the end.
                if (instruction.Bit != null && IsBitInstruction(instruction))
                {
                    // In the BSCR family, bits 0, 6 and 7 pass through, bits 1 and 2 expand, and
                    // any other bit becomes a NOP.
                    if (IsBSCRInstruction(instruction))
                    {
                        switch (instruction.Bit)
                        {
                            case 0:
                                // Bit 0 is renumbered to bit 5, while register and constant are
                                // kept. NewIrType, when set, replaces IrType.
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, 5, true, false);
                                return true;

                            case 1:
                                if (Config.OneToOneConvert)
                                {
                                    instruction.QuanenoInstructions.Add(IrType.NOP, default, default, default, true, true);
                                }
                                else
                                {
                                    Dictionary<int, byte?> preserveRegisters = new Dictionary<int, byte?>();
                                    // This saves 0x03 in temporary 1 and builds the IOST 0x0F
                                    // value from IOSTR 0x0F. The original instruction is not
                                    // re-emitted at all.
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, default, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, default, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, default, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 0x0F, default, default, false, false);
                                    // ANDIA 0xE3 clears bits 2 to 4. The following IORIA then sets
                                    // bits 3 and 4 for BSR, or bit 3 alone otherwise. From 0xFF
                                    // this gives 0xFB for BSR and 0xEB for the other types.
                                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)0xE3, default, false, false);
                                    // NewIrType takes precedence over IrType when choosing which
                                    // mask to OR in.
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR)
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)0x18, default, false, false);
                                    }
                                    else
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)0x08, default, false, false);
                                    }
                                    // This IOST is the step flagged true. The restore of 0x03 and
                                    // the SWAPR pair follow it.
                                    instruction.QuanenoInstructions.Add(IrType.IOST, 0x0F, default, default, true, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, default, default, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 1, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 0, false, false);

                                    return preserveRegisters.Values.All(value => value != null);
                                }

                                return true;
                            case 2:
                                if (Config.OneToOneConvert)
                                {
                                    instruction.QuanenoInstructions.Add(IrType.NOP, default, default, default, true, true);
                                }
                                else
                                {
                                    Dictionary<int, byte?> preserveRegisters = new Dictionary<int, byte?>();
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, default, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, default, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, default, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 0x0F, default, default, false, false);
                                    // Bit 2 touches only bit 6 of the value. BCR sets it with
                                    // IORIA 0x40, and every other type clears it with ANDIA 0xBF.
                                    // From 0x00, BCR gives 0x40; from 0xFF, any other type gives
                                    // 0xBF.
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BCR)
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)0x40, default, false, false);
                                    }
                                    else
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)0xBF, default, false, false);
                                    }
                                    instruction.QuanenoInstructions.Add(IrType.IOST, 0x0F, default, default, true, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, default, default, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 1, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 0, false, false);

                                    return preserveRegisters.Values.All(value => value != null);
                                }

                                return true;
                            // Bits 6 and 7 are copied through unchanged, bit number included.
                            case 6:
                            case 7:
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, true, false);
                                return true;
                        }

                        // Bits other than 0, 1, 2, 6 and 7 end here as a NOP whose second flag is
                        // false, unlike the one-to-one NOP. This happens whatever OneToOneConvert
                        // says.
                        instruction.QuanenoInstructions.Add(IrType.NOP, default, default, default, true, false);

                        return true;
                    }

                    // Other bit instructions use the same bit mapping. For bits 1 and 2, however,
                    // they run the original instruction against a copy held in temporary 1 instead
                    // of building an IOST value.
                    switch (instruction.Bit)
                    {
                        case 0:
                            // As in the BSCR family, bit 0 is renumbered to 5.
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, 5, true, false);
                            return true;

                        case 1:
                            if (Config.OneToOneConvert)
                            {
                                instruction.QuanenoInstructions.Add(IrType.NOP, default, default, default, true, true);
                            }
                            else
                            {
                                Dictionary<int, byte?> preserveRegisters = new Dictionary<int, byte?>();
                                // Temporary 0 takes the accumulator, and the MOVAR after IOSTR
                                // 0x0F stores into temporary 1. The SWAPR pair runs before the
                                // original instruction, which then tests bit 4 of temporary 1
                                // rather than its own register, keeping its constant.
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, default, false, false);
                                instruction.QuanenoInstructions.Add(IrType.IOSTR, 0x0F, default, default, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, default, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 1, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 0, false, false);
                                // The original instruction is last and carries the true flag;
                                // nothing follows it in this sequence.
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, preserveRegisters), instruction.Constant, 4, true, false);

                                return preserveRegisters.Values.All(value => value != null);
                            }

                            return true;
                        case 2:
                            if (Config.OneToOneConvert)
                            {
                                instruction.QuanenoInstructions.Add(IrType.NOP, default, default, default, true, true);
                            }
                            else
                            {
                                Dictionary<int, byte?> preserveRegisters = new Dictionary<int, byte?>();
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, default, false, false);
                                instruction.QuanenoInstructions.Add(IrType.IOSTR, 0x0F, default, default, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, default, false, false);
                                // COMR complements temporary 1 before the original instruction
                                // tests its bit 6, so the test sees the inverted bit. For example,
                                // a stored 0x40 becomes 0xBF, in which bit 6 reads 0.
                                instruction.QuanenoInstructions.Add(IrType.COMR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 1, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 1, false, false);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 0, false, false);
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, preserveRegisters), instruction.Constant, 6, true, false);

                                return preserveRegisters.Values.All(value => value != null);
                            }

                            return true;
                        case 6:
                        case 7:
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, true, false);
                            return true;
                    }

                    // Bits 3, 4, 5 or any other value end here. BTRSC becomes an LGOTO to Index +
                    // 2, cast to ushort, and every other type becomes a NOP. For example, a BTRSC
                    // at Index 10 gives LGOTO 12.
                    if (instruction.IsInstruction(IrType.BTRSC))
                    {
                        instruction.QuanenoInstructions.Add(IrType.LGOTO, default, (ushort)(instruction.Index + 2), default, true, false);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, default, default, default, true, false);
                    }
                    return true;
                }

                // This fallback handles everything not caught above, including bit instructions
                // whose Bit is null.
                if (Config.OneToOneConvert)
                {
                    instruction.QuanenoInstructions.Add(IrType.NOP, default, default, default, true, true);
                }
                else
                {
                    // Temporaries 0 to 3 are used on this path. Temporary 0 is requested only when
                    // IsLoadRRegister or IsLoadACCRegister holds.
                    Dictionary<int, byte?> preserveRegisters = new Dictionary<int, byte?>();
                    if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, default, false, false);
                    }

                    // Register 0x03 is kept in temporary 3. It is read back only on the
                    // status-load or R-load branches, so any change the instruction makes to 0x03
                    // stays otherwise.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, default, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, preserveRegisters), default, default, false, false);
                    // Temporary 1 is rebuilt from zero. Its bit 0 is set under the BTRSC on bit 5
                    // of 0x08, and then 0x08 ORed with 0xC0 is merged in with 1 as the last
                    // argument.
                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, default, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 0x08, default, 5, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x08, default, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)0xC0, default, false, false);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 1, false, false);
                    // IOSTR 0x0F is stored in temporary 2. The accumulator is then built from
                    // zero: XOR 0x02 guarded by bit 4, and XOR 0x04 guarded by bit 6. The result
                    // is one of 0x00, 0x02, 0x04 or 0x06 and is ORed into temporary 1.
                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 0x0F, default, default, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, preserveRegisters), default, default, false, false);
                    instruction.QuanenoInstructions.Add(IrType.CLRA, default, default, default, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, preserveRegisters), default, 4, false, false);
                    instruction.QuanenoInstructions.Add(IrType.XORIA, null, (ushort)0x02, default, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(2, instruction, preserveRegisters), default, 6, false, false);
                    instruction.QuanenoInstructions.Add(IrType.XORIA, null, (ushort)0x04, default, false, false);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 1, false, false);

                    // When IsLoadStatusRegister holds, 0x03 is restored from temporary 3 before
                    // the original instruction runs.
                    if (IsLoadStatusRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, preserveRegisters), default, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, default, default, false, false);
                    }

                    // When the accumulator is loaded, the SWAPR pair on temporary 0 runs before
                    // the original instruction rather than after it.
                    if (IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 0, false, false);
                    }

                    // INCRSZ is replaced by INCR, and anything else passing IsDECINCRSZInstruction
                    // by DECR; every other instruction keeps its own type. Either way the operand
                    // is temporary 1, NewBit overrides Bit, and this step alone carries the true
                    // flag on this path.
                    if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                    {
                        instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, preserveRegisters), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                    }

                    // After an R load, temporary 1 holds the result and is written back in pieces.
                    // Its bits 2 and 1 steer the IOST 0x0F value, its bit 0 steers bit 5 of a new
                    // temporary 2, and the rest is merged back into 0x08.
                    if (IsLoadRRegister(instruction))
                    {
                        // When IsChangeStatus holds, the 0x03 produced by the instruction
                        // overwrites the copy in temporary 3, so the later restore keeps the new
                        // value instead of the old one.
                        if (IsChangeStatus(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, default, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, preserveRegisters), default, default, false, false);
                        }

                        // Uses the same IOST recipe as the MOVAR expansion, but driven by bits 2
                        // and 1 of temporary 1. Here the IOST is flagged false.
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 0x0F, default, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)0xA3, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.XORIA, null, (ushort)0x08, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 2, false, false);
                        instruction.QuanenoInstructions.Add(IrType.XORIA, null, (ushort)0x40, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.XORIA, null, (ushort)0x10, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IOST, 0x0F, default, default, false, false);
                        // Temporary 2 is reused here. It starts as 0x20 or 0x00 by bit 0 of
                        // temporary 1, then takes temporary 1 ORed with 0xC0, and finally its OR
                        // with 0x08 | 0x1F is written to 0x08. For example, with temporary 1 =
                        // 0x01 and the XOR taken, temporary 2 goes from 0x20 to 0xE1.
                        instruction.QuanenoInstructions.Add(IrType.CLRA, default, default, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.XORIA, null, (ushort)0x20, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, preserveRegisters), default, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, preserveRegisters), default, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)0xC0, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, preserveRegisters), default, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x08, default, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)0x1F, default, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, preserveRegisters), default, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x08, default, default, false, false);
                        // Restores 0x03 from temporary 3 after the merges, so they cannot leave it
                        // changed.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, preserveRegisters), default, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, default, default, false, false);

                        // The register-destination swap is emitted here only when line 274 has not
                        // already performed it, that is when the instruction does not also load the
                        // accumulator. The final swap to the accumulator always follows.
                        if (!IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 1, false, false);
                        }
                        // The accumulator swap is emitted on every R load, whether or not the
                        // earlier pair ran.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, preserveRegisters), default, 0, false, false);

                        // For the skip forms, the BTRSS on bit 2 of temporary 3 comes after the
                        // restore and the swap, as the last instruction of the sequence.
                        if (IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, preserveRegisters), default, 2, false, false);
                        }
                    }

                    // Applies the same null check over whichever of temporaries 0 to 3 were
                    // requested on this path.
                    return preserveRegisters.Values.All(value => value != null);
                }

                // Reached only in one-to-one mode, after the single NOP.
                return true;
            }
            catch
            {
                // The catch has no filter, so every exception type is turned into false.
                return false;
            }
            finally
            {
                // Runs on every exit, including returns inside the try and the exception path, so
                // SetComment is called once per call whatever branch was taken.
                SetComment(0xE0, false, instruction, null, false);
            }
        }
    }
}
