/*
 * Narrows the masked-write rule for the STATUS register. Full masks, size optimization, bit
 * instructions and any mask other than 0b0111_1111 go to Abstract_ConvertRule's
 * WriteMaskRRegister. A 0b0111_1111 mask emits the instruction unchanged on the mapped register,
 * with NewIrType and NewBit preferred over the originals.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// STATUSレジスタが関わる命令変換のルール
    /// </summary>
    internal abstract class Abstract_Rule_STATUS : Abstract_ConvertRule
    {
        /// <summary>
        /// 各命令に対応する変換ルールを作る
        /// </summary>
        /// <param name="registerStatus">レジスタの状況</param>
        /// <param name="config">変換設定</param>
        protected Abstract_Rule_STATUS(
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
            // 対象ビットが0b1111_1111か、最適化かビット定数命令なら、既定のビット上書き
            if (mask == 0b1111_1111
                || Config.OptimizationCodeSize
                || IsBitInstruction(instruction))
                return base.WriteMaskRRegister(
                    instruction,
                    newRegister,
                    mask,
                    complementSet,
                    showOriginalInstruction);

            // 対象ビットが0b0111_1111なら、元命令そのまま置き換え
            if (mask == 0b1111_1111 >> 1)
                instruction.QuanenoInstructions.Add(
                    instruction.NewIrType ?? instruction.IrType,
                    newRegister,
                    instruction.Constant,
                    instruction.NewBit ?? instruction.Bit,
                    true,
                    Config.OneToOneConvert && (
                        showOriginalInstruction
                        || !(mask == 0b1111_1111)));
            // それ以外は、既定のビット上書き
            else
                return base.WriteMaskRRegister(
                    instruction,
                    newRegister,
                    mask,
                    complementSet,
                    showOriginalInstruction);
            // Only the 0b0111_1111 branch arrives here. Because that mask is not 0b1111_1111, its
            // last flag reduces to Config.OneToOneConvert, and this path makes no SetComment call.
            return true;
        }
    }
}
