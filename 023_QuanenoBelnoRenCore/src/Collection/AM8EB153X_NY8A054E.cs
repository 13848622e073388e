using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// AM8EB153X_NY8A054E変換規則。
    /// </summary>
    internal class AM8EB153X_NY8A054E : AM8EB153X_NY8A054A
    {
        /// <summary>
        /// AM8EB153X_NY8A054E変換規則初期化。
        /// </summary>
        /// <param name="moveRegisterTable">ムーブレジスタの状態テーブル。</param>
        /// <param name="registerStatus">レジスタ使用状況情報。</param>
        /// <param name="config">変換設定<see cref="ConvertConfig"/>。</param>
        internal AM8EB153X_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Fレジスタの変換規則。
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>()
        {
            { 0,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 1,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 2,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 3,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 4,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 5,  new Rule_UnMove(RegisterStatus, Config, 0xF) },
            { 6,  new Rule_UnMove(RegisterStatus, Config, 0x3F) },
            { 7,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 8,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 9,  new Rule_Alpha_F9(RegisterStatus, Config, 0x3F, false) },
            { 10, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
            { 11, new Rule_Alpha_FB(RegisterStatus, Config, 0xFF, false) },
            { 12, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
            { 13, new Rule_Alpha_FD(RegisterStatus, Config, 0xFF, false) },
            { 14, new Rule_Alpha_FE(RegisterStatus, Config, 0xA8, false) },
            { 15, new Rule_Alpha_FF(RegisterStatus, Config, 0xE7, false) }
        };
    }
}
