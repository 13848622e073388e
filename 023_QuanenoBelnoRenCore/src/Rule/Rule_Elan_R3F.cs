/*
 * Rewrites one source instruction by appending target instructions to
 * instruction.QuanenoInstructions, choosing a branch by kind in this order: BCR, set-register
 * instructions, MOVAR, CLRR, MOVR, other bit instructions, then everything else. Every branch
 * except the set-register one returns once entered, so the earlier branches take precedence.
 * Config.OneToOneConvert and Config.OptimizationCodeSize select between a NOP placeholder, a short
 * form and a longer sequence. Long sequences draw scratch registers from ReadNewDynamicRegisters
 * into one dictionary per instruction, and they yield false if any entry stays null. Any exception
 * also yields false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 对[A,R3]写入,线性变换R16
    /// </summary>
    class Rule_Elan_R3F : Abstract_ConvertRule
    {
        /// <summary>
        /// 转换器构造函数
        /// </summary>
        /// <param name="registerStatus">寄存器状态</param>
        /// <param name="config">变换器设置</param>
        public Rule_Elan_R3F(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config)
        {
        }

        /// <summary>
        /// 线性变换R16
        /// </summary>
        /// <param name="instruction">指令块</param>
        /// <returns>处理结果</returns>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                #region BCR 对R3置0
                if (instruction.IsInstruction(IrType.BCR))
                {
                    // A missing bit becomes -1, so the range check below rejects it along with
                    // values above 7.
                    int bit = GetBit(instruction) ?? -1;
                    if (bit < 0 || bit > 7)
                    {
                        //非预期bit返回
                        return false;
                    }

                    //0,3置0
                    if (!Config.OneToOneConvert &&
                        new[] { 0, 3 }.Any(item => item == bit))
                    {
                        // Source bit 3 is remapped to bit 2, while bit 0 stays 0. For example, bit
                        // 3 gives the mask (byte)~(1<<2) = 0b11111011 (251), and bit 0 gives
                        // 0b11111110 (254).
                        if (bit == 3)
                        {
                            bit = 2;
                        }

                        byte mask = (byte)(~(1 << bit));
                        // Emits ANDIA with the computed mask, followed by MOVAR to register 15.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)mask, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, true);

                        // SetComment receives the original bit from GetBit, not the remapped local
                        // value.
                        SetComment(5, false, instruction, GetBit(instruction), true);

                        return true;
                    }

                    // Bits other than 0 and 3, or any bit when OneToOneConvert is set, get a NOP
                    // whose last argument carries OneToOneConvert. The E0016 message is attached
                    // to element 0 of the list.
                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));

                    return true;
                }
                #endregion

                #region BSR 对[A,R3]置位
                // This branch returns only when code-size optimization is on, or when the
                // instruction is a bit instruction whose effective bit (NewBit, else Bit) passes
                // IsNotMask with 9. Otherwise the instruction falls through to the later branches.
                if (IsSetRegister(instruction))
                {
                    if (Config.OptimizationCodeSize ||
                        (IsBitInstruction(instruction) && IsNotMask(instruction.NewBit ?? instruction.Bit, 9)))
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                        instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));

                        return true;
                    }
                }
                #endregion

                #region MOVAR [A,M]->R3
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    if (Config.OneToOneConvert)
                    {
                        // With OneToOneConvert set, the move is replaced by a NOP and no scratch
                        // registers are requested.
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    }
                    else
                    {
                        // Slot numbers 0 and 2 index this dictionary. The final All check turns
                        // any slot that received no register into a false result.
                        Dictionary<int, byte?> registerDicionary = new Dictionary<int, byte?>();

                        // A is stored in slot 0, register 3 is loaded into A, and A is saved in
                        // slot 2. Slot 2 is what register 3 is restored from at the end.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registerDicionary));
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, registerDicionary));

                        // The long form loads register 15 and applies ANDIA 250 (0b11111010),
                        // which zeroes bits 2 and 0. Code-size mode uses CLRA instead.
                        if (!Config.OptimizationCodeSize)
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 250);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.CLRA);
                        }

                        // Bit 3 of slot 0 controls IORIA 4 (bit 2), and bit 0 controls IORIA 1
                        // (bit 0). This is the same 3→2 and 0→0 mapping as the BCR branch. The
                        // result is then moved to register 15.
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 3);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 4);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 1);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, true);

                        // Register 3 is restored from slot 2. Then slot 0 gets two SWAPR steps
                        // with last operands 1 and 0.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, registerDicionary), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);

                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 0);

                        // Fails if ReadNewDynamicRegisters left any requested slot null.
                        return registerDicionary.Values.All(value => value != null);
                    }

                    return true;
                }
                #endregion

                #region CLRR [M]
                if (instruction.IsInstruction(IrType.CLRR))
                {
                    // Code-size mode emits a single CLRR of register 15. The long form saves and
                    // restores register 3 around the write.
                    if (Config.OptimizationCodeSize)
                    {
                        instruction.QuanenoInstructions.Add(IrType.CLRR, 15, null, null, true);
                    }
                    else
                    {
                        Dictionary<int, byte?> registerDicionary = new Dictionary<int, byte?>();

                        // Unlike the MOVAR branch, this sequence keeps the copy of register 3 in
                        // slot 1 rather than slot 2 and uses only slots 0 and 1.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registerDicionary));
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, registerDicionary));

                        // 250 is 0b11111010, so the value stored to register 15 has bits 2 and 0
                        // cleared.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 250);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, true);

                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, registerDicionary), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);

                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 0);

                        return registerDicionary.Values.All(value => value != null);
                    }

                    return true;
                }
                #endregion

                #region MOVR 修正BYTE选择错误
                // A missing bit fails the conversion. Only bit 0 gets a real rewrite, and every
                // other bit falls to the default NOP with E0016.
                if (instruction.IsInstruction(IrType.MOVR))
                {
                    int? bit = GetBit(instruction);

                    if (bit == null)
                    {
                        return false;
                    }

                    switch (bit)
                    {
                        case 0:
                            {
                                if (Config.OneToOneConvert)
                                {
                                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                }
                                else
                                {
                                    Dictionary<int, byte?> registerDicionary = new Dictionary<int, byte?>();
                                    // Register 3 is saved into slot 1 and slot 0 is cleared. Bits
                                    // 2 and 0 of register 15 then set bits 3 and 0 of slot 0,
                                    // which reverses the 3→2 mapping used on writes.
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);

                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, registerDicionary));
                                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(0, instruction, registerDicionary));

                                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 15, null, 2);
                                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 3);
                                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 15, null, 0);
                                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 0);

                                    // Register 3 is restored from slot 1 before the two SWAPR
                                    // steps on slot 0.
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, registerDicionary), null, 0);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);

                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 1);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 0, true);

                                    return registerDicionary.Values.All(value => value != null);
                                }

                                return true;
                            }
                        default:
                            {
                                instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                                instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));

                                return true;
                            }
                    }
                }
                #endregion

                #region BITOPS 修正BYTE选择错误
                // Bits 0 and 3 are retargeted to register 15 at bits 0 and 2. The effective type
                // (NewIrType, else IrType) and the constant are kept.
                if (IsBitInstruction(instruction))
                {
                    int? bit = GetBit(instruction);

                    if (bit != null)
                    {
                        switch (bit)
                        {
                            case 0:
                                {
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 15, instruction.Constant, 0, true);
                                    return true;
                                }
                            case 3:
                                {
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 15, instruction.Constant, 2, true);
                                    return true;
                                }
                        }
                    }

                    // For any other or missing bit, skip tests (IsBSCRInstruction or BTRSS) become
                    // a NOP, and the rest become an LGOTO to Index + 2. For example, Index 40
                    // yields LGOTO 42.
                    if (IsBSCRInstruction(instruction) || instruction.IsInstruction(IrType.BTRSS))
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true);
                    }

                    return true;
                }
                #endregion

                #region LOGICOPR 修正使用错误寄存器
                // Every instruction not claimed by an earlier branch ends here.
                if (Config.OneToOneConvert)
                {
                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                }
                else
                {
                    Dictionary<int, byte?> registerDicionary = new Dictionary<int, byte?>();

                    // Only loads into the accumulator or an R register store A in slot 0. Slot 0
                    // is read later only under those same conditions.
                    if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registerDicionary));
                    }

                    //取得寄存器
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                    // Register 3 is saved into slot 2 and slot 1 is cleared. Bits 2 and 0 of
                    // register 15 then set bits 3 and 0 of slot 1, the same read mapping as the
                    // MOVR branch.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, registerDicionary));
                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, registerDicionary));
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 15, null, 2);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, registerDicionary), null, 3);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 15, null, 0);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, registerDicionary), null, 0);

                    // Register 3 is restored from slot 2 before the operation only when
                    // IsLoadStatusRegister holds.
                    if (IsLoadStatusRegister(instruction))
                    {
                        //写回寄存器
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, registerDicionary), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);
                    }

                    if (IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 0);
                    }

                    // For INCRSZ/DECRSZ-type instructions that load an R register, plain INCR or
                    // DECR is emitted (DECR for anything that is not INCRSZ). It is paired with
                    // the BTRSS on bit 2 of slot 2 that is added at the end under the same
                    // condition.
                    if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                    {
                        instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, registerDicionary), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
                    }
                    else
                    {
                        // Otherwise the operation itself runs on slot 1, using the effective type
                        // and bit (NewIrType/NewBit when set).
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, registerDicionary), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
                    }

                    if (IsLoadRRegister(instruction))
                    {
                        // When IsChangeStatus holds, register 3 is saved into slot 2 again after
                        // the operation. The restore of register 3 below then uses the
                        // post-operation value instead of the earlier copy.
                        if (IsChangeStatus(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, registerDicionary));
                        }

                        // This is the same build of register 15 as the MOVAR branch, but bits 3
                        // and 0 are read from slot 1 instead of slot 0.
                        if (!Config.OptimizationCodeSize)
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 250);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.CLRA);
                        }
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, registerDicionary), null, 3);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 4);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, registerDicionary), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 1);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 15);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, registerDicionary), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);

                        // When the accumulator was also loaded, the SWAPR with last operand 1 is
                        // omitted, and only the SWAPR with 0 follows.
                        if (!IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 1);
                        }
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerDicionary), null, 0);

                        if (IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(2, instruction, registerDicionary), null, 2);
                        }
                    }

                    // Fails if any slot requested from ReadNewDynamicRegisters is still null.
                    return registerDicionary.Values.All(value => value != null);
                }
                #endregion

                // Reached only when OneToOneConvert was set in the last branch, after its NOP
                // placeholder.
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
