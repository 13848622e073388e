/*
 * Applies a masked write to register 0x03 through the inherited WriteMaskRRegister, using the bit
 * mask and complement flag fixed at construction. Any failure comes back as false.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 変換後、常にINDFがアクセスされるようになったことにより影響を受けるR3(STATUS）の書き込みルール
    /// </summary>
    internal class Rule_Feeling_R3 : Abstract_Rule_STATUS
    {
        /// <summary>
        /// 変更対象のビット
        /// </summary>
        protected byte Mask { get; }
        /// <summary>
        /// 反転フラグ
        /// </summary>
        protected bool ComplementSet { get; }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="registerStatus">レジスタの状態リスト</param>
        /// <param name="mask">変更対象のビット</param>
        /// <param name="complementSet">反転フラグ</param>
        public Rule_Feeling_R3(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0xFF, bool complementSet = false) : base(registerStatus, config)
        {
            // The default of 0xFF marks all eight bits as bits to change, and the default
            // complementSet is false.
            this.Mask = mask;
            this.ComplementSet = complementSet;
        }

        /// <summary>
        /// Excuseメソッド
        /// </summary>
        /// <param name="instruction">変換情報</param>
        /// <returns>ルールの適用結果</returns>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // The register address is always 0x03; only the mask and the flag vary between
                // instances.
                return WriteMaskRRegister(instruction, 0x03, this.Mask, this.ComplementSet);
            }
            catch
            {
                // An exception of any type ends up here instead of propagating, so a failed write
                // looks to the caller like the rule not applying.
                return false;
            }
        }
    }
}
