/*
 * Expands one source instruction into a run of target entries appended to
 * instruction.QuanenoInstructions, choosing the expansion by the instruction's kind: MOVAR, CLRR,
 * bit set/clear, other bit operations, and every remaining register instruction. The multi-entry
 * expansions share one pattern. They save the accumulator and register 3 into numbered slots
 * resolved by ReadNewDynamicRegisters, move bits between register 8, the IOSTR 15 value and an
 * assembled slot byte, then restore register 3 and rebuild the accumulator with a SWAPR pair. When
 * Config.OneToOneConvert is set, each such expansion becomes a single NOP instead. Excuse returns
 * false when a slot is left null or a step throws, and SetComment runs after every call.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 中微rev8单寄存器指令转换
    /// </summary>
    internal class Rule_Sinomcu_R8_Fourth : Abstract_ConvertRule
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="registerStatus"></param>
        /// <param name="config"></param>
        public Rule_Sinomcu_R8_Fourth(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="instruction"></param>
        /// <returns></returns>
        public override bool Excuse(Instruction instruction)
        {
            // Starts true, so paths that add a single entry and touch no slot dictionary (bits 0,
            // 6 and 7, and the default cases) return true unless an exception occurs.
            bool result = true;
            // Any exception from an Add call or a helper lands in the catch below and turns the
            // result into false; entries added before the throw are not removed here.
            try
            {
                // The MOVAR expansion scatters the accumulator value. Its bit 0 goes to bit 5 of
                // register 8, and its bits 6–7 go to bits 6–7 of register 8. Its 0x2e bits,
                // shifted by RLR, go into the 0x5c bits of the IOSTR 15 value.
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    if (Config.OneToOneConvert)
                    {
                        // One-to-one mode adds a single NOP; the OneToOneConvert NOPs are the only
                        // entries in this method whose sixth argument is true.
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    }
                    else
                    {
                        // Each expansion builds its own dictionary and passes it to every
                        // ReadNewDynamicRegisters call in that expansion, so its slot numbers are
                        // resolved against one map; the All check at the end reads that map.
                        Dictionary<int, byte?> dynamicRegister = new Dictionary<int, byte?>();
                        // Slot 0 receives the accumulator first, so the value survives the MOVR,
                        // ANDIA and IOSTR entries that overwrite the accumulator, and the closing
                        // SWAPR pair can use it.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, null, false, false);
                        // In this expansion slot 2 holds the copy of register 3, which is written
                        // back just before the closing SWAPR pair.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegister), null, null, false, false);
                        // Slot 1 starts cleared because the entries below only set or OR bits into
                        // it.
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, null, false, false);
                        // Bit 0 of the saved value decides whether the BSR that follows sets bit 5
                        // of slot 1.
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, 5, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 0, false, false);
                        // 0xc0 keeps bits 6 and 7. For an accumulator of 0x81, slot 1 becomes 0x20
                        // from bit 0 plus 0x80 from this mask, giving 0xa0.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xc0, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, 1, false, false);
                        // Register 8 keeps its low five bits (0x1f) and takes bits 5–7 from slot
                        // 1; 0x1f, 0x20 and 0xc0 together cover all eight bits. With slot 1 = 0xa0
                        // and register 8 = 0x13, the value written back is 0xb3.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 8, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x1f, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 8, null, null, false, false);
                        // 0x2e selects bits 1, 2, 3 and 5 of the saved value. 0x2e shifted left by
                        // one bit is 0x5c, and 0xa3 is the byte complement of 0x5c, so the RLR,
                        // ANDIA 0xa3 and IORAR steps target the 0x5c bits of the IOSTR 15 value.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x2e, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 15, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xa3, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, 0, false, false);
                        // The fifth argument is true on exactly one entry per expansion; here it
                        // sits on this IOST rather than on the last entry.
                        instruction.QuanenoInstructions.Add(IrType.IOST, 15, null, null, true, false);
                        // Writing slot 2 back to register 3 comes after every masking step, so the
                        // restore is the last thing that touches register 3.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, dynamicRegister), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 0, false, false);

                        // Any slot that ReadNewDynamicRegisters left null makes Excuse return
                        // false, while the entries already added stay in QuanenoInstructions.
                        result = dynamicRegister.Values.All(value => value.HasValue);
                    }
                }
                else if (instruction.IsInstruction(IrType.CLRR))
                {
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    }
                    else
                    { // 0x0011 CLRR rR
                        Dictionary<int, byte?> dynamicRegister = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        // Unlike the MOVAR expansion, slot 1 here holds the copy of register 3;
                        // slot numbers only mean something within one dictionary.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0x1f, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDAR, 8, null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 15, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xa3, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x40, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IOST, 15, null, null, true, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 0, false, false);

                        result = dynamicRegister.Values.All(value => value.HasValue);
                    }

                }
                else if (instruction.Bit != null && IsBitInstruction(instruction))
                {   // bit 指令
                    if (IsBSCRInstruction(instruction))
                    {   // 0x0012 - 0x0015 BSR rR,b
                        switch (instruction.Bit)
                        {
                            case 0:
                                // Bit 0 keeps the register and constant and only changes the bit
                                // number to 5; NewIrType, when set, replaces the original type.
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, 5, true, false);
                                break;
                            case 1:
                            case 2:
                            case 3:
                                if (Config.OneToOneConvert)
                                {
                                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                }
                                else
                                {
                                    Dictionary<int, byte?> dynamicRegister = new Dictionary<int, byte?>();
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 15, null, null, false, false);
                                    // The mask for bit b is 1 << (b + 1), so bit 2 gives 0x08; BSR
                                    // ORs that mask into the IOSTR 15 value, and any other type
                                    // ANDs with its complement.
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR)
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)(byte)(1 << (instruction.Bit.Value + 1)), null, false, false);
                                    }
                                    else
                                    {
                                        // Casting to byte before ushort keeps only the low eight
                                        // bits of the negative int: ~0x08 is -9, which becomes
                                        // 0xF7 rather than 0xFFF7.
                                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(byte)~(1 << (instruction.Bit.Value + 1)), null, false, false);
                                    }
                                    // The IOST writes the changed value back before register 3 and
                                    // the accumulator are restored.
                                    instruction.QuanenoInstructions.Add(IrType.IOST, 15, null, null, true, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 1, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 0, false, false);

                                    result = dynamicRegister.Values.All(value => value.HasValue);
                                }
                                break;
                            case 5:
                                // Bit 5 lives in bit 6 (0x40) of the IOSTR 15 value with the
                                // opposite pairing to bits 1–3. BCR ORs 0x40 in, and any other
                                // type ANDs with 0xbf, the byte complement of 0x40.
                                if (Config.OneToOneConvert)
                                {
                                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                }
                                else
                                {
                                    Dictionary<int, byte?> dynamicRegister = new Dictionary<int, byte?>();
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 15, null, null, false, false);
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BCR)
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x40, null, false, false);
                                    }
                                    else
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xbf, null, false, false);
                                    }
                                    instruction.QuanenoInstructions.Add(IrType.IOST, 15, null, null, true, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 1, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 0, false, false);

                                    result = dynamicRegister.Values.All(value => value.HasValue);
                                }
                                break;
                            case 6:
                            case 7:
                                // Bits 6 and 7 sit at the same position, so the instruction is
                                // re-added unchanged apart from an optional NewIrType.
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, true, false);
                                break;
                            default:
                                // Bit 4 and any number above 7 produce a single NOP.
                                instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                                break;
                        }
                    }
                    else
                    { // 0x0018 - 0x001f RR rR,b/RL rR,b
                        // This branch handles bit instructions that IsBSCRInstruction rejects,
                        // including BTRSC, which the default case checks for.
                        switch (instruction.Bit)
                        {
                            case 0:
                                // As in the set/clear branch, bit 0 only moves to bit 5 of the
                                // same register.
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, 5, true, false);
                                break;
                            case 1:    // 0x0019 RLR rR,1     Convert only registerIR step.1:
                            case 2:    // 0x001a RLR rR,2    
                            case 3:    // 0x001b RLR rR,3    
                                if (Config.OneToOneConvert)
                                {
                                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                }
                                else
                                {
                                    // For bits 1–3 the operation runs on a copy. Slot 1 receives
                                    // the IOSTR 15 value, and the original type is re-added on
                                    // slot 1 with bit b + 1, so bit 3 tests bit 4. The SWAPR pair
                                    // restores the accumulator before that final entry.
                                    Dictionary<int, byte?> dynamicRegister = new Dictionary<int, byte?>();
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 15, null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 1, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 0, false, false);
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, dynamicRegister), instruction.Constant, (byte)(instruction.Bit.Value + 1), true, false);

                                    result = dynamicRegister.Values.All(value => value.HasValue);
                                }
                                break;
                            case 5:
                                if (Config.OneToOneConvert)
                                {
                                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                }
                                else
                                {
                                    Dictionary<int, byte?> dynamicRegister = new Dictionary<int, byte?>();
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 15, null, null, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, null, false, false);
                                    // Slot 1 is complemented before bit 6 is used, matching the
                                    // opposite pairing that the set/clear branch applies to bit 5.
                                    instruction.QuanenoInstructions.Add(IrType.COMR, ReadNewDynamicRegisters(1, instruction, dynamicRegister), null, 1, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 1, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegister), null, 0, false, false);
                                    // Bit 5 of the assembled byte is read from bit 6 of the
                                    // complemented copy.
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, dynamicRegister), instruction.Constant, 6, true, false);

                                    result = dynamicRegister.Values.All(value => value.HasValue);
                                }
                                break;
                            case 6:
                            case 7:
                                // Bits 6 and 7 need no relocation.
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, true, false);
                                break;
                            default:
                                // For bit 4 or an out-of-range bit, a BTRSC becomes a GOTO two
                                // positions past its own Index (index 10 jumps to 12); every other
                                // type becomes a NOP.
                                if (instruction.IsInstruction(IrType.BTRSC))
                                {
                                    instruction.QuanenoInstructions.Add(IrType.GOTO, null, (ushort)(instruction.Index + 2), null, true, false);
                                }
                                else
                                {
                                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // The remaining register instructions operate on a byte assembled in slot 1.
                    // Slot 0 holds the accumulator, slot 2 is scratch, and slot 3 holds the copy
                    // of register 3.
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    }
                    else
                    {
                        Dictionary<int, byte?> switchRegister = new Dictionary<int, byte?>();
                        // The accumulator is saved only when IsLoadRRegister or IsLoadACCRegister
                        // holds; those are also the only cases that later restore it with SWAPR.
                        if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, switchRegister), null, null, false, false);
                        }
                        // Register 3 is saved to slot 3 before the gather so it can be restored
                        // before the operation or at the end of the write-back.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, switchRegister), null, null, false, false);
                        // The gather is the inverse of the MOVAR scatter. Bit 5 of register 8
                        // becomes bit 0 of slot 1, and bits 6–7 stay in place. Register 8 = 0xb3
                        // contributes 0x01 | 0x80 = 0x81.
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, switchRegister), null, null, false, false);

                        instruction.QuanenoInstructions.Add(IrType.BTRSC, 8, null, 5, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, switchRegister), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 8, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xc0, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, switchRegister), null, 1, false, false);

                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 15, null, null, false, false);
                        // The 0x5c bits of the IOSTR 15 value pass through slot 2 and RRR before
                        // being merged; 0x5c shifted right by one bit is 0x2e, the mask the
                        // write-back uses.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x5c, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, switchRegister), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2, instruction, switchRegister), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, switchRegister), null, 1, false, false);

                        // When IsLoadStatusRegister holds, register 3 is restored from slot 3
                        // before the operation, so the operation sees the value saved at the
                        // start.
                        if (IsLoadStatusRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, switchRegister), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        }
                        // For IsLoadACCRegister the accumulator is rebuilt before the operation,
                        // so the operation reads the original accumulator.
                        if (IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, switchRegister), null, 1, false, false);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, switchRegister), null, 0, false, false);
                        }
                        // The INCRSZ and DECRSZ forms become plain INCR or DECR on slot 1; the
                        // skip is recreated later by the BTRSS on slot 3.
                        if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, switchRegister), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                        }
                        else
                        {   // Convert only registerIR step.2:
                            // Every other operation runs on slot 1 with the original constant and
                            // NewBit when set, otherwise Bit.
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, switchRegister), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                        }
                        // Only IsLoadRRegister instructions write slot 1 back into register 8 and
                        // the IOSTR 15 value; for the others the changed byte is not scattered.
                        if (IsLoadRRegister(instruction))
                        {
                            // When IsChangeStatus holds, register 3 is saved again after the
                            // operation, so the restore at the end keeps the operation's effect
                            // instead of the value from before it.
                            if (IsChangeStatus(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, switchRegister), null, null, false, false);
                            }
                            // The 0x2e bits of slot 1 go through RLR and replace the 0x5c bits of
                            // the IOSTR 15 value; ANDIA 0xa3 clears exactly those bits first.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, switchRegister), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x2e, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, switchRegister), null, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(2, instruction, switchRegister), null, 1, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IOSTR, 15, null, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xa3, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, switchRegister), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IOST, 15, null, null, false, false);
                            // Register 8 is rebuilt from slot 1. Bit 0 decides whether 0x20 is
                            // ORed in, bits 6–7 are copied by the 0xc0 mask, and the low five bits
                            // come from register 8 itself.
                            instruction.QuanenoInstructions.Add(IrType.CLRA, null, null, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, switchRegister), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x20, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, switchRegister), null, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, switchRegister), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xc0, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, switchRegister), null, 1, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 8, null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x1f, null, false, false);
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, switchRegister), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 8, null, null, false, false);
                            // Restoring register 3 from slot 3 comes after the last write to
                            // register 8 and the IOSTR 15 value.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, switchRegister), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                            // Slot 0 is swapped in place first unless the earlier pair already
                            // left it swapped, so the SWAPR with destination 0 rebuilds the
                            // accumulator from slot 0.
                            if (!IsLoadACCRegister(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, switchRegister), null, 1, false, false);
                            }
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, switchRegister), null, 0, false, false);

                            // The last entry for DECRSZ and INCRSZ tests bit 2 of slot 3, the copy
                            // of register 3 the block just restored.
                            if (IsDECINCRSZInstruction(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, switchRegister), null, 2, false, false);
                            }
                        }

                        // Returns false when any slot used in this expansion was left null.
                        result = switchRegister.Values.All(value => value.HasValue);
                    }
                }
            }
            catch
            {
                // A failure in any step reports false instead of propagating the exception.
                result = false;
            }
            finally
            {
                // SetComment runs in the finally block, so it is applied on success, on a false
                // result and after an exception alike.
                SetComment(224, false, instruction, null, false);
            }
            return result;

        }
    }
}
