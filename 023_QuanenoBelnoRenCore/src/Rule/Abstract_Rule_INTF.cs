/*
 * Handles mapped registers other than FSR by intercepting three cases before falling back to
 * Abstract_ConvertRule's WriteMaskRRegister: ANDAR under size optimization, BCR, and register
 * writes that can be dropped. Dropped writes become a NOP, with message E0016 attached to the
 * first entry of QuanenoInstructions.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 特殊ファンクションレジスタ(NOT FSR)が関わる命令変換のルール
    /// </summary>
    internal abstract class Abstract_Rule_INTF : Abstract_ConvertRule
    {
        /// <summary>
        /// 各命令に対応する変換ルールを作る
        /// </summary>
        /// <param name="registerStatus">レジスタの状況</param>
        /// <param name="config">変換設定</param>
        protected Abstract_Rule_INTF(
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
            // Under size optimization, an ANDAR whose GetBit is 1 becomes a single MOVAR to
            // register 0b1111, with no masking.
            if (instruction.IsInstruction(IrType.ANDAR)
                && GetBit(instruction) == 1
                && Config.OptimizationCodeSize)
            {
                instruction.QuanenoInstructions.Add(
                    IrType.MOVAR, 0b1111, null,
                    null, true, false);
                SetComment(mask, complementSet, instruction);
                return true;
            }
            // BCR
            else if (instruction.IsInstruction(IrType.BCR))
            {
                // 1対1変換でないなら、対象ビットだけ0にした値を書き込んでビットクリア
                if (!Config.OneToOneConvert)
                {

                    // A missing bit (null becomes -1) or a bit outside 0..7 returns false with
                    // nothing emitted and no comment set.
                    int bit = GetBit(instruction) ?? -1;
                    if (bit < 0 || bit > 7) return false;
                    // Only the target bit is zero in the value written; for example, bit 3 gives
                    // ~(1 << 3) = 0b1111_0111, which MOVIA loads and MOVAR stores.
                    byte bitMASK = (byte)~(1 << bit);
                    instruction.QuanenoInstructions.Add(
                        IrType.MOVIA, null, bitMASK,
                        null, false, false);
                    instruction.QuanenoInstructions.Add(
                        IrType.MOVAR, 0b1111, null,
                        null, true, false);
                    SetComment(mask, complementSet, instruction, GetBit(instruction), true);
                    return true;
                }
                // 1対1変換なら、NOPに置き換えてメッセージを付ける
                else
                {
                    // In this branch OneToOneConvert is already true, so the last flag is set when
                    // showOriginalInstruction is true or the mask is partial.
                    instruction.QuanenoInstructions.Add(
                        IrType.NOP, null, null,
                        null, true, Config.OneToOneConvert && (
                        showOriginalInstruction
                        || !(mask == 0b1111_1111)));
                    // E0016 goes to element 0, which is this NOP only if the list was empty on
                    // entry.
                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
                    return true;
                }

            }
            // WRITE
            else if (IsSetRegister(instruction))
            {
                // A write is dropped when the mask is full, size optimization is on, or it is a
                // bit instruction whose bit IsNotMask places outside the mask; other writes fall
                // through.
                if (mask == 0b1111_1111
                    || Config.OptimizationCodeSize
                    || IsBitInstruction(instruction)
                        && IsNotMask(instruction.NewBit ?? instruction.Bit, mask, complementSet))
                {
                    instruction.QuanenoInstructions.Add(
                        IrType.NOP, null, null,
                        null, true,  Config.OneToOneConvert && (
                        showOriginalInstruction
                        || !(mask == 0b1111_1111)));
                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
                    return true;
                }
            }
            // Everything not returned above reaches the general implementation with the same
            // arguments.
            return base.WriteMaskRRegister(
                        instruction,
                        newRegister,
                        mask,
                        complementSet,
                        showOriginalInstruction);
        }
    }
}
