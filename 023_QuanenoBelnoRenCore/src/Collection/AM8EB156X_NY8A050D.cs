/*
 * Supplies the conversion rules for AM8EB156X/NY8A050D as three dictionaries keyed 0x00 to 0x0F,
 * one each for registers R, F and S, which override the abstract tables of
 * AbstractConversionDefinition. Each entry picks one of three kinds of rule for a key. Rule_Move_*
 * gets MoveRegisterTable as well as RegisterStatus and Config. Rule_UnMove and the Rule_Alpha_*
 * classes get only RegisterStatus, Config and a number, and the Alpha rules also get a flag.
 * Because the properties are expression-bodied, every read allocates a fresh dictionary and fresh
 * rules, while RegisterStatus, Config and MoveRegisterTable are handed to them by reference and so
 * are shared. A duplicated key would make the initializer throw ArgumentException on the first
 * read.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// AM8EB156X/NY8A050D 専用の変換ルール
    /// </summary>
    internal class AM8EB156X_NY8A050D : AbstractConversionDefinition
    {
        #region Constructors

        /// <summary>
        /// Passes its three arguments straight to the base constructor and keeps nothing itself, so
        /// the rule tables see only what the base class exposes. In RegisterR, Rule_Move_R covers
        /// 0x05 and 0x07–0x0E, 0x04 has Rule_Alpha_R4 with 192 and true, and 0x00–0x03, 0x06 and
        /// 0x0F use Rule_UnMove with 0xff. RegisterF moves 0x00–0x05 and 0x07–0x08, uses
        /// Rule_UnMove with 0xff at 0x06 and 0x0A and with 55 at 0x0C, and has Alpha rules at 0x09,
        /// 0x0B, 0x0D, 0x0E and 0x0F taking 63, 240, 63, 252 and 255. RegisterS moves every key
        /// except 0x07 and 0x08, which use Rule_UnMove with 255.
        /// </summary>
        internal AM8EB156X_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Register R の変換ルール定義
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>
        {
            {0x00, new Rule_UnMove(RegisterStatus, this.Config, 0xff) }
            ,{0x01, new Rule_UnMove(RegisterStatus, this.Config, 0xff) }
            ,{0x02, new Rule_UnMove(RegisterStatus, this.Config, 0xff) }
            ,{0x03, new Rule_UnMove(RegisterStatus, this.Config, 0xff) }
            , {0x04, new Rule_Alpha_R4(RegisterStatus, this.Config, 192, true) }
            , { 0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{0x06, new Rule_UnMove(RegisterStatus, this.Config, 0xff) }
            ,{ 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{ 0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{ 0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{ 0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) }
            , { 0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{ 0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) }
            , { 0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{0x0F,new Rule_UnMove(RegisterStatus,this.Config,0xff)}
        };

        /// <summary>
        /// Register F の変換ルール定義
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>
        {
            { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus,this.Config) }
            , { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus,this.Config) }
            ,{ 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus,this.Config) }
            , { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{ 0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{ 0x06, new Rule_UnMove(RegisterStatus,this.Config,0xff)}
            ,{ 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{ 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) }, { 0x09, new Rule_Alpha_F9(RegisterStatus,this.Config,63,false) }
            ,{ 0x0A, new Rule_UnMove(RegisterStatus, this.Config, 0xff) }, { 0x0B, new Rule_Alpha_FB(RegisterStatus,this.Config,240,false) }
            ,{ 0x0C, new Rule_UnMove(RegisterStatus, this.Config, 55) }, { 0x0D, new Rule_Alpha_FD(RegisterStatus,this.Config,63,false) }
            ,{0x0E,new Rule_Alpha_FE(RegisterStatus,this.Config,252,false)}
            ,{0x0F,new Rule_Alpha_FF(RegisterStatus,this.Config,255,false)}
        };
        /// <summary>
        /// Register S の変換ルール定義
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>
        {
            { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus,this.Config) }
            , { 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{ 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus,this.Config) },{ 0x06, new Rule_Move_S(MoveRegisterTable, RegisterStatus,this.Config) },{ 0x07, new Rule_UnMove(RegisterStatus,this.Config,255) }            
            ,{ 0x08, new Rule_UnMove(RegisterStatus,this.Config,255) }            
            ,{ 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) }, { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) }, { 0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) }
        };

        #endregion Methods
    }
}
