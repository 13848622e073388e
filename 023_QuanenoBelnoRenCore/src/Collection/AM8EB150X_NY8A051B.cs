/*
 * Reuses the R and F rule tables of AM8EB150X_NY8A051A through inheritance and replaces only the S
 * table. The constructor passes its three arguments up that chain to AbstractConversionDefinition,
 * whose MoveRegisterTable, RegisterStatus and Config members feed every rule built here.
 */
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// AM8EB150X, NY8A051B 対応変換ルールクラステーブル
    /// </summary>
    internal class AM8EB150X_NY8A051B : AM8EB150X_NY8A051A
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="moveRegisterTable">コンバート対象MOVEレジスタ情報</param>
        /// <param name="registerStatus">レジスタ配置情報</param>
        /// <param name="config">変換設定</param>
        internal AM8EB150X_NY8A051B(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<RegisterTypes, System.Collections.Generic.List<byte>>> moveRegisterTable, System.Collections.Generic.Dictionary<RegisterTypes, System.Collections.Generic.List<bool>> registerStatus, ConvertConfig config) :
            base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// S レジスタ用変換ルール取得
        /// </summary>
        protected override System.Collections.Generic.Dictionary<byte, IConvertRule> RegisterS
        {
            // Like the parent getters, every read constructs a new dictionary and new rule
            // objects, so instances are never shared between reads.
            get
            {
                // Matches the AM8EB150X_NY8A051A S table except at 0x06, where Rule_UnMove gets
                // 0x7F instead of 0xFF. Key 0x07 keeps 0xFB, 0x08 keeps 0xFF, and the remaining
                // thirteen keys use Rule_Move_S.
                return new System.Collections.Generic.Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0x7F) },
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
