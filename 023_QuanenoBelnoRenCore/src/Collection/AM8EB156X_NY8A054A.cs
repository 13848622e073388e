/*
 * Defines all three rule tables directly on AbstractConversionDefinition, keyed 0x00 to 0x0F like
 * AM8EB156X_NY8A053A. Its RegisterS table is identical to that class's, and its RegisterR table
 * differs in one byte. Its RegisterF table changes several bytes and swaps one Move rule for an
 * Alpha rule. The constructor only forwards the move table, status and config to the base. Each
 * getter returns a newly built dictionary on every read.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// 指定IRにおける出力変換テーブル。
    /// </summary>
    internal class AM8EB156X_NY8A054A : AbstractConversionDefinition
    {
        #region コンストラクタ
        /// <summary>
        /// 変換テーブルを初期化します。既定の変換テーブルが入力されます。
        /// </summary>
        internal AM8EB156X_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) 
            : base(moveRegisterTable, registerStatus, config)
        {

        }
        #endregion
        #region  変換テーブル定義
        /// <summary>
        /// 遠隔R作業に対する変換定義を入力します。
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Builds sixteen new rules per read, the same way as the other getters in these
            // classes.
            get
            {
                // The layout matches RegisterR in AM8EB156X_NY8A053A: UnMove rules at 0x00–0x02,
                // 0x05 and 0x06, Move_R rules at 0x07–0x0E, and Alpha rules at 0x03, 0x04 and
                // 0x0F, with only 0x04 passing true. The single difference is the byte given to
                // Rule_Alpha_R3, which is 0x3F here.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x01, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x02, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x03, new Rule_Alpha_R3(this.RegisterStatus ,this.Config ,0x3F,false)},
                    { 0x04, new Rule_Alpha_R4(this.RegisterStatus ,this.Config ,0xC0,true)},
                    { 0x05, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x06, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x07, new Rule_Move_R(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x08, new Rule_Move_R(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x09, new Rule_Move_R(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x0A, new Rule_Move_R(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x0B, new Rule_Move_R(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x0C, new Rule_Move_R(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x0D, new Rule_Move_R(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x0E, new Rule_Move_R(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x0F, new Rule_Alpha_RF(this.RegisterStatus ,this.Config ,0x47,false)}
                };
            }
        }
        /// <summary>
        /// 近隔R作業に対する変換定義を入力します。
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // This is the table in which AM8EB156X_NY8A054A differs most from AM8EB156X_NY8A053A.
            get
            {
                // Key 0x08 uses Rule_Alpha_F8, which takes no byte or flag and does not get
                // MoveRegisterTable, so only six keys (0x00–0x04 and 0x07) remain Move_F. The
                // UnMove bytes are 0xFF at 0x05 and 0x0A and 0x3F at 0x06 and 0x0C. Rules 0x09 and
                // 0x0D take 0x3F, 0x0B takes 0xFF, 0x0E takes 0xFC and 0x0F takes 0xC7.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_Move_F(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x01, new Rule_Move_F(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x02, new Rule_Move_F(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x03, new Rule_Move_F(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x04, new Rule_Move_F(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x05, new Rule_UnMove( this.RegisterStatus ,this.Config, 0xFF)},
                    { 0x06, new Rule_UnMove( this.RegisterStatus ,this.Config, 0x3F)},
                    { 0x07, new Rule_Move_F(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x08, new Rule_Alpha_F8(this.RegisterStatus ,this.Config)},
                    { 0x09, new Rule_Alpha_F9(this.RegisterStatus ,this.Config , 0x3F, false)},
                    { 0x0A, new Rule_UnMove( this.RegisterStatus ,this.Config, 0xFF)},
                    { 0x0B, new Rule_Alpha_FB(this.RegisterStatus ,this.Config , 0xFF, false)},
                    { 0x0C, new Rule_UnMove( this.RegisterStatus ,this.Config, 0x3F)},
                    { 0x0D, new Rule_Alpha_FD(this.RegisterStatus ,this.Config , 0x3F, false)},
                    { 0x0E, new Rule_Alpha_FE(this.RegisterStatus ,this.Config , 0xFC, false)},
                    { 0x0F, new Rule_Alpha_FF(this.RegisterStatus ,this.Config , 0xC7, false)}
                };
            }
        }
        /// <summary>
        /// 特殊F作業に対する変換定義を入力します。
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // A new dictionary is built on every read, so rules from two reads are never the same
            // objects.
            get
            {
                // As in AM8EB156X_NY8A053A, keys 0x00–0x08 are UnMove rules, all with 0xFF except
                // 0x07 with 0xFB. Keys 0x09–0x0F are Move_S rules built from MoveRegisterTable.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x01, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x02, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x03, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x04, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x05, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x06, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x07, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFB)},
                    { 0x08, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x09, new Rule_Move_S(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x0A, new Rule_Move_S(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x0B, new Rule_Move_S(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x0C, new Rule_Move_S(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x0D, new Rule_Move_S(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x0E, new Rule_Move_S(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x0F, new Rule_Move_S(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)}
                };
            }
        }
        #endregion
    }
}
