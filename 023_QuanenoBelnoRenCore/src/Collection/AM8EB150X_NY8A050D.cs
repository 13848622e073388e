/*
 * Builds three lookup tables, one each for the R, F and S register groups, that map each byte key
 * 0x00 to 0x0F to the rule object converting it. The constructor only forwards the MOVE register
 * list, the per-group status lists and the settings to AbstractConversionDefinition. Every rule
 * below is built from the MoveRegisterTable, RegisterStatus and Config members that the base
 * exposes. Only Rule_Move_R, Rule_Move_F and Rule_Move_S receive MoveRegisterTable. Rule_UnMove
 * takes RegisterStatus, Config and a byte constant, and the Rule_Alpha_ classes take the same plus
 * a flag.
 */
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// AM8EB150X, NY8A050D 対応変換ルールクラステーブル
    /// </summary>
    internal class AM8EB150X_NY8A050D : AbstractConversionDefinition
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="moveRegisterTable">コンバート対象MOVEレジスタ情報</param>
        /// <param name="registerStatus">レジスタ配置情報</param>
        /// <param name="config">変換設定</param>
        internal AM8EB150X_NY8A050D(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<RegisterTypes, System.Collections.Generic.List<byte>>> moveRegisterTable, System.Collections.Generic.Dictionary<RegisterTypes, System.Collections.Generic.List<bool>> registerStatus, ConvertConfig config) :
            base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// R レジスタ用変換ルール取得
        /// </summary>
        protected override System.Collections.Generic.Dictionary<byte, IConvertRule> RegisterR
        {
            // Every read runs this getter again and allocates a fresh dictionary holding sixteen
            // fresh rule objects, so two reads of the property never share rule instances, and no
            // state inside a rule carries over from one read to the next.
            get
            {
                // Keys 0x00, 0x01, 0x02, 0x06 and 0x0F use Rule_UnMove with 0xFF, 0x03 and 0x04
                // use the R3 and R4 Alpha rules (only R4 gets true), and the nine keys 0x05 and
                // 0x07 to 0x0E use Rule_Move_R. The collection initializer calls Add, so a
                // repeated key compiles but throws ArgumentException when the property is read.
                return new System.Collections.Generic.Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x03, new Rule_Alpha_R3(RegisterStatus, Config, 0x7F, false) },
                    { 0x04, new Rule_Alpha_R4(RegisterStatus, Config, 0xC0, true) },
                    { 0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0F, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                };
            }
        }

        /// <summary>
        /// F レジスタ用変換ルール取得
        /// </summary>
        protected override System.Collections.Generic.Dictionary<byte, IConvertRule> RegisterF
        {
            // The sixteen entries split three ways: eight keys (0x00 to 0x05, 0x07, 0x08) use
            // Rule_Move_F, three (0x06, 0x0A, 0x0C) use Rule_UnMove, and five (0x09, 0x0B, 0x0D,
            // 0x0E, 0x0F) each use their own Alpha rule.
            get
            {
                // The Rule_UnMove at 0x0C is the one UnMove entry in this table built with 0x37
                // rather than 0xFF, and Rule_Alpha_FB is the only Alpha rule here given true.
                // AM8EB150X_NY8A051A uses different bytes at 0x0C and 0x0F, so the two tables have
                // to be edited separately.
                return new System.Collections.Generic.Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x09, new Rule_Alpha_F9(RegisterStatus, Config, 0x3F, false) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x0B, new Rule_Alpha_FB(RegisterStatus, Config, 0x0F, true) },
                    { 0x0C, new Rule_UnMove(RegisterStatus, Config, 0x37) },
                    { 0x0D, new Rule_Alpha_FD(RegisterStatus, Config, 0x3F, false) },
                    { 0x0E, new Rule_Alpha_FE(RegisterStatus, Config, 0xFC, false) },
                    { 0x0F, new Rule_Alpha_FF(RegisterStatus, Config, 0xFF, false) },
                };
            }
        }

        /// <summary>
        /// S レジスタ用変換ルール取得
        /// </summary>
        protected override System.Collections.Generic.Dictionary<byte, IConvertRule> RegisterS
        {
            // Fourteen keys go to Rule_Move_S. Only 0x07 and 0x08 use Rule_UnMove, both with 0xFF,
            // and no Alpha rule appears in the S table.
            get
            {
                // A new dictionary is returned on each read. Changing this table affects only
                // AM8EB150X_NY8A050D, because AM8EB150X_NY8A051A derives from
                // AbstractConversionDefinition directly and does not inherit these entries.
                return new System.Collections.Generic.Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x06, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x07, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x08, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }
    }
}
