/*
 * Derives from AM8EB156X_NY8A053A and keeps its RegisterR and RegisterS tables, replacing only the
 * RegisterF table. The constructor forwards its three arguments unchanged through that class to
 * the abstract base.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// 指定IRにおける出力変換テーブル。
    /// </summary>
    internal class AM8EB156X_NY8A053E : AM8EB156X_NY8A053A
    {
        #region コンストラクタ
        /// <summary>
        /// 変換テーブルを初期化します。既定の変換テーブルが入力されます。
        /// </summary>
        internal AM8EB156X_NY8A053E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) 
            : base(moveRegisterTable, registerStatus, config)
        {

        }
     #endregion
     #region  変換テーブル定義
     /// <summary>
     /// 近隔R作業に対する変換定義を入力します。
     /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Because this override replaces the inherited RegisterF getter as a whole, any later
            // change to the RegisterF table in AM8EB156X_NY8A053A must be repeated here by hand.
            get
            {
                // Keys 0x00 through 0x0D match the parent's table entry for entry. Only the bytes
                // for 0x0E (0xF8 instead of 0xFC) and 0x0F (0xE7 instead of 0xF7) differ, and the
                // rule types stay the same.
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
                    { 0x0E, new Rule_Alpha_FE(this.RegisterStatus ,this.Config , 0xF8, false)},
                    { 0x0F, new Rule_Alpha_FF(this.RegisterStatus ,this.Config , 0xE7, false)}
                };
            }
        }
     #endregion
     }
}
