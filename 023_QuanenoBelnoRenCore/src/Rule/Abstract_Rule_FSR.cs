/*
 * Rewrites one source instruction that touches a mapped register into a sequence appended to
 * instruction.QuanenoInstructions, honouring a mask of the bits the instruction may change. Size
 * optimization, CLRR, MOVAR and full masks take short paths. Bit instructions aimed at a masked
 * bit become a single NOP, GOTO or unchanged instruction. Every other partial-mask case saves ACC
 * and STATUS into dynamic slots from ReadNewDynamicRegisters, works on a masked copy in slot 1,
 * merges the permitted bits back and restores ACC and STATUS. SetComment runs on every exit
 * through finally.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// レジスタ間接アドレス指定を用いるレジスタ(FSR)が関わる命令変換のルール
    /// </summary>
    internal abstract class Abstract_Rule_FSR : Abstract_ConvertRule
    {
        /// <summary>
        /// 各命令に対応する変換ルールを作る
        /// </summary>
        /// <param name="registerStatus">レジスタの状況</param>
        /// <param name="config">変換設定</param>
        protected Abstract_Rule_FSR(
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) : base(registerStatus, config)
        { }

        /// <summary>
        /// 特定のビットに対して命令を適応する
        /// </summary>
        /// <param name="instruction">Quaneno移植支援PICで表記する命令</param>
        /// <param name="newRegister">変換先のマッピングレジスタ</param>
        /// <param name="mask">対象ビット(1)</param>
        /// <param name="complementSet">移動上書き(false)、反転上書き(true)</param>
        /// <param name="showOriginalInstruction">元命令の出力をするかどうか</param>
        /// <returns>true:成功、false:失敗</returns>
        protected override bool WriteMaskRRegister(
            Instruction instruction,
            byte newRegister,
            byte mask = 0b1111_1111,
            bool complementSet = false,
            bool showOriginalInstruction = false)
        {
            // Any exception while emitting ends in false from the catch below, and the finally
            // still attaches the comment.
            try
            {
                // 最適化かクリア命令なら、ビット無視してそのまま変換
                if (Config.OptimizationCodeSize || instruction.IsInstruction(IrType.CLRR))
                {
                    // This is the fast path: a single entry on the mapped register, with NewIrType
                    // and NewBit taking precedence over the original type and bit when set, and
                    // the mask ignored entirely.
                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, newRegister, instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                    return true;
                }
                // 移動命令なら、移動後に上位2ビットをクリア
                else if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // Storing ACC goes straight to the mapped register, and the two BCR steps then
                    // force bits 6 and 7 to zero whatever mask was given.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, newRegister, null, null, true, false);
                    instruction.QuanenoInstructions.Add(IrType.BCR, newRegister, null, 6, false, false);
                    instruction.QuanenoInstructions.Add(IrType.BCR, newRegister, null, 7, false, false);
                    return true;
                }

                // 後で使う結果動的変数
                var resultStatus = new Dictionary<int, byte?>();

                // 対象ビットが全ビットで、ビット定数命令か、クリア命令か、レジスタへの書き込みでないならそのまま変換
                if (mask == 0b1111_1111){
                    // With a full mask, bit instructions, CLRR and instructions that do not write
                    // a register need no fix-up and are emitted as they are.
                    if (IsBitInstruction(instruction) || instruction.IsInstruction(IrType.CLRR) || !IsLoadRRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, newRegister, instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                        return true;
                    }
                    else
                    {
                        if (IsDECINCRSZInstruction(instruction))
                        {
                            // INCRSZ and DECRSZ are split: ACC is saved to slot 0, then a plain
                            // INCR or DECR runs on the mapped register, and the skip is rebuilt
                            // afterwards.
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, resultStatus), null, null, false, false);

                            instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, newRegister, instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, newRegister, instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                        }

                        if (IsDECINCRSZInstruction(instruction))
                        {
                            // STATUS, register 0b011 as the save comment below names it, is copied
                            // through ACC into slot 1 right after the increment or decrement,
                            // before the BCR steps.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 0b011, null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, resultStatus), null, null, false, false);
                        }

                        // Clearing bits 6 and 7 keeps the mapped register in its low six bits; for
                        // example, DECR on 0x00 gives 0xFF, which is stored as 0x3F.
                        instruction.QuanenoInstructions.Add(IrType.BCR, newRegister, null, 6, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BCR, newRegister, null, 7, false, false);

                        if (IsDECINCRSZInstruction(instruction))
                        {
                            // The two swaps of slot 0, the first with bit 1 and the second with
                            // bit 0, bring the saved ACC back. BTRSS on bit 2 of the STATUS copy
                            // in slot 1 then provides the skip.
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, resultStatus), null, 1, false, false);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, resultStatus), null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(1, instruction, resultStatus), null, 2, false, false);
                        }
                        // resultStatus is only handed to ReadNewDynamicRegisters, so this is true
                        // only if no entry in it is null; an empty dictionary gives true.
                        return resultStatus.Values.All(value => value != null);
                    }
                }

                // ビットマスクをしなければいけない状況
                if (IsBitInstruction(instruction))
                {
                    // 対象ビットがマスク外なら、既定のビット定数変更
                    if (IsNotMask(instruction.NewBit ?? instruction.Bit, mask, complementSet))
                    {
                        // A bit that IsNotMask places outside the mask may change freely, so the
                        // bit instruction is emitted unchanged.
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, newRegister, instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                    }
                    else if (IsBSCRInstruction(instruction))
                    {
                        // Bit instructions matched by IsBSCRInstruction that target a masked bit
                        // become NOP, leaving the mapped register as it was.
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                    }
                    // 移動なら、BTRSCは次の命令分スキップ、それ以外は何もしない
                    else if (!complementSet)
                    {
                        // A tested bit inside the mask acts as a constant 0 when complementSet is
                        // false, so BTRSC always skips and BTRSS never does.
                        if (instruction.IsInstruction(IrType.BTRSC))
                        {
                            // The skip is a GOTO to Index + 2, past the following instruction; for
                            // example, at Index 10 it targets 12.
                            instruction.QuanenoInstructions.Add(IrType.GOTO, null, (ushort)(instruction.Index + 2), null, true, false);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                        }
                    }
                    // 反転なら、BTRSCは何もしない、それ以外は次の命令分スキップ
                    else if (instruction.IsInstruction(IrType.BTRSC))
                    {
                        // With complementSet the tested bit acts as 1, the reverse of the branch
                        // above: BTRSC never skips and BTRSS always does.
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(IrType.GOTO, null, (ushort)(instruction.Index + 2), null, true, false);
                    }
                    return true;
                }

                // ACCとSTATUSを退避し、対象ビットを作業用レジスタに取り出す
                if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                {
                    // On the partial-mask path, ACC goes to slot 0 whenever the result lands in a
                    // register or in ACC, because the masking steps below reuse ACC.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, resultStatus), null, null, false, false);
                }
                // STATUS is copied into slot 2 through ACC before the ANDIA or XORIA below can
                // alter its flags.
                instruction.QuanenoInstructions.Add(IrType.MOVR, 0b011, null, 0, false, false);
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, resultStatus), null, null, false, false);
                instruction.QuanenoInstructions.Add(IrType.MOVR, newRegister, null, 0, false, false);
                // Slot 1 receives the mapped value ANDed with mask, or XORed with mask when
                // complementSet is true; for example, 0x5A with mask 0x0F gives 0x0A.
                instruction.QuanenoInstructions.Add(complementSet ? IrType.XORIA : IrType.ANDIA, null, (ushort)mask, null, false, false);
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, resultStatus), null, null, false, false);
                // The saved STATUS is put back before the original instruction runs, so the
                // instruction sees the flags it had before the masking steps.
                instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, resultStatus), null, 0, false, false);
                instruction.QuanenoInstructions.Add(IrType.MOVAR, 0b011, null, null, false, false);

                if (IsLoadACCRegister(instruction))
                {
                    // When the result targets ACC, the swap pair restores ACC from slot 0 before
                    // the instruction runs, and it leaves slot 0 nibble-swapped.
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, resultStatus), null, 1, false, false);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, resultStatus), null, 0, false, false);
                }

                // 作業用レジスタに対して元命令を実行
                if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                {
                    // INCRSZ and DECRSZ lose their skip here; it is rebuilt at the end with BTRSS
                    // on the STATUS held in slot 2.
                    instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, resultStatus), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                }
                else
                {
                    // Every other instruction runs with its own type and operands but on slot 1,
                    // so it never touches the mapped register directly.
                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, resultStatus), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                }

                // 結果を対象ビットだけ書き戻し、STATUSとACCを復元
                if (IsLoadRRegister(instruction))
                {
                    // If the instruction changes STATUS, the new flags replace the copy in slot 2,
                    // so the restore below keeps them.
                    if (IsChangeStatus(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0b011, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, resultStatus), null, null, false, false);
                    }

                    // When the old bits to keep are exactly 0b1100_0000, they are cleared anyway,
                    // so the merge reduces to one AND. Mask 0b0011_1111 without complement, or
                    // 0b1100_0000 with it, both AND the result with 0b0011_1111.
                    if (!complementSet && 0b1111_1111 - mask == 0b1100_0000
                        || complementSet && mask == 0b1100_0000)
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, resultStatus), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(!complementSet ? mask : 0b1111_1111 - mask), null, false, false);
                    }
                    else
                    {
                        // In the general merge, slot 1 keeps only the writable bits, the old value
                        // keeps the rest, the two are ORed and bits 6 and 7 are dropped. For
                        // example, mask 0x0F, result 0x07 and old value 0x25 give 0x07 | 0x20 =
                        // 0x27.
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, (ushort)(!complementSet ? mask : 0b1111_1111 - mask), null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDAR, ReadNewDynamicRegisters(1, instruction, resultStatus), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, newRegister, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (ushort)(!complementSet ? 0b1111_1111 - mask : mask), null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, resultStatus), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0b0011_1111, null, false, false);
                    }

                    // The merged value is stored in the mapped register, then STATUS is restored
                    // from slot 2 through ACC.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, newRegister, null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, resultStatus), null, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0b011, null, null, false, false);

                    // The last swap loads the swapped contents of slot 0 into ACC, so slot 0 must
                    // already be swapped. The ACC path left it that way above; the others swap it
                    // in place here.
                    if (!IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, resultStatus), null, 1, false, false);
                    }
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, resultStatus), null, 0, false, false);

                    if (IsDECINCRSZInstruction(instruction))
                    {
                        // BTRSS on bit 2 of the STATUS copy in slot 2 stands in for the skip of
                        // INCRSZ or DECRSZ.
                        instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(2, instruction, resultStatus), null, 2, false, false);
                    }
                }
                // This is the same rule as the full-mask return: false if any entry in
                // resultStatus is null.
                return resultStatus.Values.All(value => value != null);
            }
            catch
            {
                return false;
            }
            finally
            {
                // Because it sits in finally, SetComment runs on every exit, including the early
                // returns and a caught exception.
                SetComment(mask, complementSet, instruction);
            }
        }
    }
}
