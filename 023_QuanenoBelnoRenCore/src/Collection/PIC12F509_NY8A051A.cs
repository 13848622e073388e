using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;


namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// 12F509->NY8A051A変換定義クラス
    /// </summary>
    internal class PIC12F509_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="moveRegisterTable">レジスタ移動テーブル</param>
        /// <param name="registerStatus">レジスタ情報</param>
        /// <param name="config">変換設定</param>
        internal PIC12F509_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// アドレスR・変換ルールのディクショナリ
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>()
        {
            { 0x00, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
            { 0x01, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
            { 0x02, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
            { 0x03, new Rule_Microchip_R3_Second(RegisterStatus, this.Config, 0x9F) },
            { 0x04, new Rule_Microchip_R4_First(RegisterStatus, this.Config) },
            { 0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x06, new Rule_UnMove(RegisterStatus, this.Config, 0x3F) },
            { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0F, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
        };

        /// <summary>
        /// アドレスF:変換ルールのディクショナリ
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>()
        {
            { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x06, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0B, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0C, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0D, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0E, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0F, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
        };

        /// <summary>
        /// アドレスS・変換ルールのディクショナリ
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>()
        {
            { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x06, new Rule_Microchip_S6(RegisterStatus, this.Config, 0x3F, false) },
            { 0x07, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x08, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
            { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
        };
    }
}
