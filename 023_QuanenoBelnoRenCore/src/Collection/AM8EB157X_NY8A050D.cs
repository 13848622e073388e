/*
 * Supplies the conversion rules for NY8A050D as three lookup tables, one for each of the R, F and
 * S register groups. Each table maps every byte key from 0 through 15 to the IConvertRule that
 * handles it. Every rule is built from the base's RegisterStatus and Config, and only the Move
 * rules also receive MoveRegisterTable. Each table is an expression-bodied property, so every read
 * builds a new dictionary with new rule objects rather than returning the ones from an earlier
 * read.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// NY8A050Dの変換規則
    /// </summary>
    internal class AM8EB157X_NY8A050D : AbstractConversionDefinition
    {
        /// <summary>
        /// The three arguments are handed on unchanged to the base constructor. The tables below
        /// read MoveRegisterTable, RegisterStatus and Config, which come from the base class and
        /// are not declared here.
        /// </summary>
        public AM8EB157X_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// In the R group, keys 0–3, 5 and 15 are unmoved, key 4 has its own Alpha_R4 rule, and
        /// keys 6–14 go through Rule_Move_R. Rule_Move_R is the only R rule that receives
        /// MoveRegisterTable. NY8A051A differs at two keys: its key 5 is a move and its key 15 is
        /// an Alpha rule.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>
        {
            { 0 , new Rule_UnMove(RegisterStatus, Config) },
            { 1 , new Rule_UnMove(RegisterStatus, Config) },
            { 2 , new Rule_UnMove(RegisterStatus, Config) },
            { 3 , new Rule_UnMove(RegisterStatus, Config) },
            { 4 , new Rule_Alpha_R4(RegisterStatus, Config) },
            { 5 , new Rule_UnMove(RegisterStatus, Config) },
            { 6 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 7 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 8 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 9 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 10 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 11 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 12 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 13 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 14 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 15 , new Rule_UnMove(RegisterStatus, Config) },
        };

        /// <summary>
        /// In the F group, most keys move; keys 6 and 10 are unmoved, and keys 9, 11, 13, 14 and 15
        /// use dedicated Alpha rules. Keys 12 and 15 pass an extra number, 55 and 31, to their rule
        /// constructors. NY8A051A has the same layout but passes 63 and 87, so changing these
        /// numbers affects only this definition.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>
        {
            { 0 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 1 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 2 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 3 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 4 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 5 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 6 , new Rule_UnMove(RegisterStatus, Config) },
            { 7 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 8 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 9 , new Rule_Alpha_F9(RegisterStatus, Config) },
            { 10 , new Rule_UnMove(RegisterStatus, Config) },
            { 11 , new Rule_Alpha_FB(RegisterStatus, Config) },
            { 12 , new Rule_UnMove(RegisterStatus, Config, 55) },
            { 13 , new Rule_Alpha_FD(RegisterStatus, Config) },
            { 14 , new Rule_Alpha_FE(RegisterStatus, Config) },
            { 15 , new Rule_Alpha_FF(RegisterStatus, Config, 31) },
        };

        /// <summary>
        /// In the S group, every key moves except key 7, which is unmoved with the extra argument
        /// 249, and key 8, which is plainly unmoved. This is close to the reverse of NY8A051A,
        /// where keys 0–8 are all unmoved.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>
        {
            { 0 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 1 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 2 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 3 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 4 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 5 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 6 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 7 , new Rule_UnMove(RegisterStatus, Config, 249) },
            { 8 , new Rule_UnMove(RegisterStatus, Config) },
            { 9 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 10 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 11 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 12 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 13 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 14 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 15 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        };
    }
}
