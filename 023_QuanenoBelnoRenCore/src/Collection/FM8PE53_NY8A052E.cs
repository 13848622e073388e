/*
 * Defines the R and F register rule tables for this conversion by overriding RegisterR and
 * RegisterF of FM8PE53_NY8A053A. RegisterS, which maps all sixteen S registers to Rule_Move_S, is
 * inherited unchanged. Both overridden tables match the base class entry for entry except for the
 * numeric arguments of R5, R13, R15 and F5. Every rule is built from the definition's
 * RegisterStatus and Config, and the move rules also receive MoveRegisterTable.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE53 から NY8A052E への変換定義
    /// </summary>
    class FM8PE53_NY8A052E : FM8PE53_NY8A053A
    {
        #region constructor

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="moveRegisterTable">移送レジスタテーブル</param>
        /// <param name="registerStatus">レジスタ使用状態</param>
        /// <param name="config">変換設定</param>
        internal FM8PE53_NY8A052E(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        #endregion

        #region property definition

        #region R registers

        /// <summary>
        /// Uses the same rule type for each register as the base table. R5 passes 207 instead of
        /// 255 to Rule_UnMove, RD passes 247 instead of 255, and RF passes 167 instead of 183. R7
        /// remains the only R register handled by Rule_Move_R.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Each read allocates a new dictionary with new rule instances, so edits to a returned
            // table do not affect later reads.
            get
            {
                // Keys must stay unique, because a duplicate key makes the initializer's Add throw
                // ArgumentException when the getter runs.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 1, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 2, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 3, new Rule_Feeling_R3(RegisterStatus, this.Config, 127, false) },
                    { 4, new Rule_Feeling_R4(RegisterStatus, this.Config, 192, true) },
                    { 5, new Rule_UnMove(RegisterStatus, this.Config, 207) },
                    { 6, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 7, new Rule_Move_R(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 8, new Rule_Feeling_R8_First(RegisterStatus, this.Config) },
                    { 9, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 10, new Rule_UnMove(RegisterStatus, this.Config, 3) },
                    { 11, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 12, new Rule_Feeling_RC(RegisterStatus, this.Config, 255, false) },
                    { 13, new Rule_Feeling_RD(RegisterStatus, this.Config, 247, false) },
                    { 14, new Rule_Feeling_RE_First(RegisterStatus, this.Config) },
                    { 15, new Rule_Feeling_RF(RegisterStatus, this.Config, 167, false) }
                };
            }
        }

        #endregion

        #region F registers

        /// <summary>
        /// Maps F registers 0 through 15 to their rules. F3 uses Rule_Feeling_F3, and F5 and F6 use
        /// Rule_UnMove. All other F registers use Rule_Move_F with MoveRegisterTable.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Returns a newly built table on every access, in the same way as RegisterR.
            get
            {
                // F5 passes 207 to Rule_UnMove here, where the base table passes 255; every other
                // entry matches the base RegisterF.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 1, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 2, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 3, new Rule_Feeling_F3(RegisterStatus, this.Config) },
                    { 4, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 5, new Rule_UnMove(RegisterStatus, this.Config, 207) },
                    { 6, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 7, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 8, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 9, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 10, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 11, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 12, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 13, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 14, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 15, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) }
                };
            }
        }

        #endregion

        #endregion
    }
}
