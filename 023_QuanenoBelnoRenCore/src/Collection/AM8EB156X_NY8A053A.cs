/*
 * Supplies three rule tables, each keyed by the sixteen bytes 0x00 to 0x0F, by overriding the base
 * class's RegisterR, RegisterF and RegisterS properties. The constructor only forwards the move
 * table, the register status and the config to AbstractConversionDefinition. Every rule built here
 * is given this definition's RegisterStatus and Config. Move rules are also given
 * MoveRegisterTable, while UnMove and Alpha rules are given a byte argument instead. Each getter
 * builds a new dictionary and new rule objects on every access, so nothing is cached and edits to
 * a returned dictionary do not carry over to the next read.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// 指定IRにおける出力変換テーブル。
    /// </summary>
    internal class AM8EB156X_NY8A053A : AbstractConversionDefinition
    {
        #region コンストラクタ
        /// <summary>
        /// 変換テーブルを初期化します。既定の変換テーブルが入力されます。
        /// </summary>
        internal AM8EB156X_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) 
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
            // Each read allocates sixteen new rule objects, so a caller that looks up several keys
            // should keep the returned dictionary rather than read the property again for each
            // key.
            get
            {
                // Keys 0x00–0x02, 0x05 and 0x06 are UnMove rules with 0xFF, and 0x07–0x0E are
                // eight Move_R rules that share MoveRegisterTable. 0x03, 0x04 and 0x0F use
                // dedicated Alpha rules, and 0x04 is the only one built with true as its last
                // argument. A key above 0x0F has no entry in this table.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x01, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x02, new Rule_UnMove( this.RegisterStatus ,this.Config ,0xFF)},
                    { 0x03, new Rule_Alpha_R3(this.RegisterStatus ,this.Config ,0x7F,false)},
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
            // Like RegisterR, this builds a fresh table on each access, and AM8EB156X_NY8A053E
            // overrides this property while inheriting the other two.
            get
            {
                // Seven keys (0x00–0x04, 0x07, 0x08) map to Move_F. Four keys map to UnMove: 0x05
                // takes 0x0F, while 0x06, 0x0A and 0x0C take 0xFF. The odd keys 0x09, 0x0B and
                // 0x0D, together with 0x0E and 0x0F, map to their own Alpha_F rules. The bytes
                // passed to 0x0E and 0x0F are the only ones that differ in AM8EB156X_NY8A053E.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_Move_F(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x01, new Rule_Move_F(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x02, new Rule_Move_F(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x03, new Rule_Move_F(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x04, new Rule_Move_F(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x05, new Rule_UnMove( this.RegisterStatus ,this.Config, 0x0F)},
                    { 0x06, new Rule_UnMove( this.RegisterStatus ,this.Config, 0xFF)},
                    { 0x07, new Rule_Move_F(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x08, new Rule_Move_F(this.MoveRegisterTable ,this.RegisterStatus ,this.Config)},
                    { 0x09, new Rule_Alpha_F9(this.RegisterStatus ,this.Config , 0xFF, false)},
                    { 0x0A, new Rule_UnMove( this.RegisterStatus ,this.Config, 0xFF)},
                    { 0x0B, new Rule_Alpha_FB(this.RegisterStatus ,this.Config , 0xFF, false)},
                    { 0x0C, new Rule_UnMove( this.RegisterStatus ,this.Config, 0xFF)},
                    { 0x0D, new Rule_Alpha_FD(this.RegisterStatus ,this.Config , 0xFF, false)},
                    { 0x0E, new Rule_Alpha_FE(this.RegisterStatus ,this.Config , 0xFC, false)},
                    { 0x0F, new Rule_Alpha_FF(this.RegisterStatus ,this.Config , 0xF7, false)}
                };
            }
        }
        /// <summary>
        /// 特殊F作業に対する変換定義を入力します。
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // AM8EB156X_NY8A054A defines a RegisterS table with the same entries, and
            // AM8EB156X_NY8A053E inherits this one unchanged.
            get
            {
                // The table splits at 0x09: keys 0x00–0x08 are nine UnMove rules, and 0x09–0x0F
                // are seven Move_S rules. Among the UnMove rules, only 0x07 is built with 0xFB
                // instead of 0xFF.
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
