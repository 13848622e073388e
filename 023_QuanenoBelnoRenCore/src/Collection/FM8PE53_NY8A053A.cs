/*
 * Builds the R, F and S register rule tables for this conversion, each mapping register numbers 0
 * through 15 to an IConvertRule, on top of AbstractConversionDefinition. The constructor passes
 * MoveRegisterTable, RegisterStatus and Config straight to the base class, and each getter then
 * constructs its rules from those members. FM8PE53_NY8A052E derives from this class and replaces
 * only RegisterR and RegisterF. Changes to RegisterS here therefore also apply to that conversion.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE53 から NY8A053A への変換定義
    /// </summary>
    class FM8PE53_NY8A053A : AbstractConversionDefinition
    {
        #region constructor

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="moveRegisterTable">移送レジスタテーブル</param>
        /// <param name="registerStatus">レジスタ使用状態</param>
        /// <param name="config">変換設定</param>
        internal FM8PE53_NY8A053A(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        #endregion

        #region property definition

        #region R registers

        /// <summary>
        /// R registers fall into three groups: Rule_UnMove for R0 to R2, R5, R6 and R9 to R11;
        /// Rule_Move_R for R7 alone; and Rule_Feeling variants for R3, R4, R8 and R12 to R15. Only
        /// R4 passes true as the last Feeling argument, while R3, RC, RD and RF pass false.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // The getter creates a new dictionary and new rule objects each time it is read, so no
            // rule instance is shared between two reads.
            get
            {
                // Rule_UnMove receives 255 for every register except R10, which receives 3.
                // Rule_Feeling_R8_First and Rule_Feeling_RE_First take no numeric argument, unlike
                // the other Feeling rules.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 1, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 2, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 3, new Rule_Feeling_R3(RegisterStatus, this.Config, 127, false) },
                    { 4, new Rule_Feeling_R4(RegisterStatus, this.Config, 192, true) },
                    { 5, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 6, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 7, new Rule_Move_R(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 8, new Rule_Feeling_R8_First(RegisterStatus, this.Config) },
                    { 9, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 10, new Rule_UnMove(RegisterStatus, this.Config, 3) },
                    { 11, new Rule_UnMove(RegisterStatus, this.Config, 255) },
                    { 12, new Rule_Feeling_RC(RegisterStatus, this.Config, 255, false) },
                    { 13, new Rule_Feeling_RD(RegisterStatus, this.Config, 255, false) },
                    { 14, new Rule_Feeling_RE_First(RegisterStatus, this.Config) },
                    { 15, new Rule_Feeling_RF(RegisterStatus, this.Config, 183, false) }
                };
            }
        }

        #endregion

        #region F registers

        /// <summary>
        /// Every F register except F3, F5 and F6 uses Rule_Move_F, which also receives
        /// MoveRegisterTable. F3 uses Rule_Feeling_F3, and F5 and F6 use Rule_UnMove with 255.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Returns a freshly constructed table on each access.
            get
            {
                // Adding a second entry for an existing key would make the initializer throw
                // ArgumentException when this getter runs.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 1, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 2, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 3, new Rule_Feeling_F3(RegisterStatus, this.Config) },
                    { 4, new Rule_Move_F(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 5, new Rule_UnMove(RegisterStatus, this.Config, 255) },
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

        #region S registers

        /// <summary>
        /// All sixteen S registers use Rule_Move_S, so every S register number from 0 to 15 gets a
        /// rule that receives MoveRegisterTable. The subclass FM8PE53_NY8A052E inherits this table
        /// as it stands.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // A new dictionary is built on every read.
            get
            {
                // A register number left out of this initializer would have no rule in the
                // returned table.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 1, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 2, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 3, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 4, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 5, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 6, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 7, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 8, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 9, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 10, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 11, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 12, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 13, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 14, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) },
                    { 15, new Rule_Move_S(this.MoveRegisterTable, RegisterStatus, this.Config) }
                };
            }
        }
        #endregion

        #endregion
    }
}
