/*
 * Supplies the R, F and S rule tables for AM8EB150X with NY8A051A, mapping each byte key 0x00 to
 * 0x0F to a rule object. Each rule is built from the MoveRegisterTable, RegisterStatus and Config
 * that the constructor hands to AbstractConversionDefinition. The layout matches
 * AM8EB150X_NY8A050D except at R 0x0F, F 0x0C and 0x0F, and S 0x06 and 0x07. AM8EB150X_NY8A051B
 * derives from this class and reuses its RegisterR and RegisterF unchanged, so edits to those two
 * getters reach both classes, while RegisterS here applies to this class alone.
 */
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// AM8EB150X, NY8A051A 対応変換ルールクラステーブル
    /// </summary>
    internal class AM8EB150X_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="moveRegisterTable">コンバート対象MOVEレジスタ情報</param>
        /// <param name="registerStatus">レジスタ配置情報</param>
        /// <param name="config">変換設定</param>
        internal AM8EB150X_NY8A051A(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<RegisterTypes, System.Collections.Generic.List<byte>>> moveRegisterTable, System.Collections.Generic.Dictionary<RegisterTypes, System.Collections.Generic.List<bool>> registerStatus, ConvertConfig config) :
            base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// R レジスタ用変換ルール取得
        /// </summary>
        protected override System.Collections.Generic.Dictionary<byte, IConvertRule> RegisterR
        {
            // A fresh dictionary and fresh rule objects come back on each read, so no rule
            // instance is shared between two reads. AM8EB150X_NY8A051B gets this same table
            // because it does not override RegisterR.
            get
            {
                // Key 0x0F uses Rule_Alpha_RF with 0x47 and false, giving three Alpha keys (0x03,
                // 0x04, 0x0F) where AM8EB150X_NY8A050D has two. Keys 0x00 to 0x02 and 0x06 remain
                // Rule_UnMove with 0xFF, and the other nine use Rule_Move_R.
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
                    { 0x0F, new Rule_Alpha_RF(RegisterStatus, Config, 0x47, false) },
                };
            }
        }

        /// <summary>
        /// F レジスタ用変換ルール取得
        /// </summary>
        protected override System.Collections.Generic.Dictionary<byte, IConvertRule> RegisterF
        {
            // Inherited unchanged by AM8EB150X_NY8A051B, so any edit to this getter changes the F
            // table of both classes.
            get
            {
                // Compared with AM8EB150X_NY8A050D, only two constants differ: Rule_UnMove at 0x0C
                // gets 0x3F instead of 0x37, and Rule_Alpha_FF at 0x0F gets 0xF7 instead of 0xFF.
                // Only the FB rule takes true. A repeated key in this initializer would throw
                // ArgumentException on read.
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
                    { 0x0C, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
                    { 0x0D, new Rule_Alpha_FD(RegisterStatus, Config, 0x3F, false) },
                    { 0x0E, new Rule_Alpha_FE(RegisterStatus, Config, 0xFC, false) },
                    { 0x0F, new Rule_Alpha_FF(RegisterStatus, Config, 0xF7, false) },
                };
            }
        }

        /// <summary>
        /// S レジスタ用変換ルール取得
        /// </summary>
        protected override System.Collections.Generic.Dictionary<byte, IConvertRule> RegisterS
        {
            // AM8EB150X_NY8A051B overrides this getter again, so entries changed here do not reach
            // that class.
            get
            {
                // Thirteen keys use Rule_Move_S. Keys 0x06 and 0x08 use Rule_UnMove with 0xFF and
                // key 0x07 uses it with 0xFB, whereas AM8EB150X_NY8A050D maps 0x06 to Rule_Move_S
                // and uses 0xFF at 0x07.
                return new System.Collections.Generic.Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_UnMove(RegisterStatus, Config, 0xFB) },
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
