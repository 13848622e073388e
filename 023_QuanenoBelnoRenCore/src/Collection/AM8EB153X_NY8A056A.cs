/*
 * Supplies the conversion rules for AM8EB153X/NY8A056A by overriding three tables from
 * AbstractConversionDefinition, one each for registers R, F and S. Each table maps the sixteen
 * keys 0x00 to 0x0F to a rule object. Every rule receives RegisterStatus and Config, and the
 * Rule_Move_* entries also receive MoveRegisterTable, so all rules built from one instance share
 * those objects. The tables are expression-bodied, so each read builds a new dictionary with new
 * rule instances and nothing is cached between reads. A key listed twice would make the collection
 * initializer throw ArgumentException on the first read, so each key must stay unique within its
 * table.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// AM8EB153X/NY8A056A 専用の変換ルール
    /// </summary>
    internal class AM8EB153X_NY8A056A : AbstractConversionDefinition
    {
        #region Constructors

        /// <summary>
        /// Forwards the move table, the per-register status lists and the configuration unchanged
        /// to the base constructor and adds no state of its own, so the tables below depend only on
        /// what the base class exposes. In RegisterR, keys 0x07 to 0x0E use Rule_Move_R, and 0x03,
        /// 0x04 and 0x0F use Alpha rules with 127, 192 and 71, with only 0x04 passing true. The
        /// other R keys use Rule_UnMove with 0xff, except 0x05, which uses 15. RegisterF moves
        /// 0x00–0x04 and 0x07–0x08 and has Alpha rules at 0x09, 0x0B and 0x0D–0x0F. RegisterS moves
        /// every key except 0x06–0x08, which take Rule_UnMove with 255, 251 and 255.
        /// </summary>
        internal AM8EB153X_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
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
            {0x00, new Rule_UnMove(RegisterStatus, this.Config, 0xff) },{0x01, new Rule_UnMove(RegisterStatus, this.Config, 0xff) },{0x02, new Rule_UnMove(RegisterStatus, this.Config, 0xff) }
            , {0x03, new Rule_Alpha_R3(RegisterStatus, this.Config, 127, false) }
            , {0x04, new Rule_Alpha_R4(RegisterStatus, this.Config, 192, true) }
            , { 0x05, new Rule_UnMove(RegisterStatus, this.Config, 15) }
            ,{0x06, new Rule_UnMove(RegisterStatus, this.Config, 0xff) },{ 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{0x0F,new Rule_Alpha_RF(RegisterStatus,this.Config,71,false)}
        };

        /// <summary>
        /// Register F の変換ルール定義
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>
        {
            { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus,this.Config) },{ 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus,this.Config) },{ 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus,this.Config) }
            ,{ 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{ 0x05, new Rule_UnMove(RegisterStatus,this.Config,15)}
            , { 0x06, new Rule_UnMove(RegisterStatus, this.Config, 0xff) }
            ,{ 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) }
            ,{0x09,new Rule_Alpha_F9(RegisterStatus,this.Config,255,false)},{ 0x0A, new Rule_UnMove(RegisterStatus, this.Config, 0xff) }
            ,{0x0B,new Rule_Alpha_FB(RegisterStatus,this.Config,255,false)},{ 0x0C, new Rule_UnMove(RegisterStatus, this.Config, 0xff) }
            ,{0x0D,new Rule_Alpha_FD(RegisterStatus,this.Config,255,false)}
            ,{0x0E,new Rule_Alpha_FE(RegisterStatus,this.Config,248,false)}
            ,{0x0F,new Rule_Alpha_FF(RegisterStatus,this.Config,199,false)}
        };
        /// <summary>
        /// Register S の変換ルール定義
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>
        {
            { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus,this.Config) },{ 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus,this.Config) },{ 0x06, new Rule_UnMove(RegisterStatus,this.Config,255)},{ 0x07, new Rule_UnMove(RegisterStatus,this.Config,251)},{ 0x08, new Rule_UnMove(RegisterStatus,this.Config,255) },{ 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },{ 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) }
        };

        #endregion Methods
    }
}
