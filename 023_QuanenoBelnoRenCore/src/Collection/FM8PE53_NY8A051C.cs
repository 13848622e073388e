/*
 * Supplies the rule table for R registers 0 through 15, overriding only RegisterR and taking every
 * other table from its base class. Each rule is built from the definition's RegisterStatus and
 * Config. Only the Rule_Move_R entries also receive MoveRegisterTable.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE53 から NY8A051C への変換定義
    /// </summary>
    class FM8PE53_NY8A051C : FM8PE53_NY8A051A
    {
        #region constructor

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="moveRegisterTable">移送レジスタテーブル</param>
        /// <param name="registerStatus">レジスタ使用状態</param>
        /// <param name="config">変換設定</param>
        internal FM8PE53_NY8A051C(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        #endregion

        #region property definition

        #region R registers

        /// <summary>
        /// Maps each R register number to the rule that converts it. Here R5 and R7 both use
        /// Rule_Move_R, and R8 uses Rule_Feeling_R8_Second. The Rule_UnMove and Rule_Feeling
        /// entries carry per-register numeric arguments, such as 63 for R9, R12 and R13, and 240
        /// for R11.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Builds a fresh dictionary and fresh rule objects on every read, so two reads never
            // return the same instances.
            get
            {
                // The collection initializer calls Add for each entry, so repeating a key throws
                // ArgumentException when the property is read.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 1, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 2, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 3, new Rule_Feeling_R3(RegisterStatus, this.Config, 127, false) },
                    { 4, new Rule_Feeling_R4(RegisterStatus, this.Config, 192, true) },
                    { 5, new Rule_Move_R(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 6, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 7, new Rule_Move_R(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 8, new Rule_Feeling_R8_Second(RegisterStatus, this.Config) },
                    { 9, new Rule_UnMove(RegisterStatus, this.Config, 63) },
                    { 10, new Rule_UnMove(RegisterStatus, this.Config, 3) },
                    { 11, new Rule_UnMove(RegisterStatus, this.Config, 240) },
                    { 12, new Rule_Feeling_RC(RegisterStatus, this.Config, 63, false) },
                    { 13, new Rule_Feeling_RD(RegisterStatus, this.Config, 63, false) },
                    { 14, new Rule_Feeling_RE_First(RegisterStatus, this.Config) },
                    { 15, new Rule_Feeling_RF(RegisterStatus, this.Config, 183, false) }
                };
            }
        }

        #endregion

        #endregion
    }
}
