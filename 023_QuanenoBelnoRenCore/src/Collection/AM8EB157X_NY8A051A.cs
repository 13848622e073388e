/*
 * Supplies the conversion rules for NY8A051A, naming for each byte key 0 through 15 of the R, F
 * and S register groups the IConvertRule to apply. Rules are built from the base's RegisterStatus
 * and Config, and only the Move rules also get MoveRegisterTable. NY8A051B inherits from this
 * class and replaces only RegisterS, and NY8A051H inherits from NY8A051B. So the RegisterR table
 * here is also the one both of those definitions use, and the F table here is also used by
 * NY8A051B. Each property builds a fresh dictionary and fresh rules on every read.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// NY8A051Aの変換規則
    /// </summary>
    internal class AM8EB157X_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// Arguments go straight to the base constructor. The NY8A051B and NY8A051H constructors
        /// also pass theirs through here.
        /// </summary>
        public AM8EB157X_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// In the R group, keys 0–3 are unmoved, key 4 uses Alpha_R4, and keys 5–14 move through
        /// Rule_Move_R. Key 15 uses Alpha_RF with the extra argument 71, where NY8A050D leaves key
        /// 15 unmoved. Neither subclass overrides this table, so edits here also change NY8A051B
        /// and NY8A051H.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>
        {
            { 0 , new Rule_UnMove(RegisterStatus, Config) },
            { 1 , new Rule_UnMove(RegisterStatus, Config) },
            { 2 , new Rule_UnMove(RegisterStatus, Config) },
            { 3 , new Rule_UnMove(RegisterStatus, Config) },
            { 4 , new Rule_Alpha_R4(RegisterStatus, Config) },
            { 5 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 6 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 7 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 8 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 9 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 10 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 11 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 12 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 13 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 14 , new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 15 , new Rule_Alpha_RF(RegisterStatus, Config, 71) },
        };

        /// <summary>
        /// The F group has the same rule type per key as NY8A050D and differs only in the numbers
        /// passed at key 12 (63) and key 15 (87). NY8A051B inherits this table unchanged, while
        /// NY8A051H replaces it.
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
            { 12 , new Rule_UnMove(RegisterStatus, Config, 63) },
            { 13 , new Rule_Alpha_FD(RegisterStatus, Config) },
            { 14 , new Rule_Alpha_FE(RegisterStatus, Config) },
            { 15 , new Rule_Alpha_FF(RegisterStatus, Config, 87) },
        };

        /// <summary>
        /// In the S group, keys 0–8 are unmoved and keys 9–15 move through Rule_Move_S, with no key
        /// passing an extra argument. NY8A051B and NY8A051H use their own S table instead of this
        /// one.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>
        {
            { 0 , new Rule_UnMove(RegisterStatus, Config) },
            { 1 , new Rule_UnMove(RegisterStatus, Config) },
            { 2 , new Rule_UnMove(RegisterStatus, Config) },
            { 3 , new Rule_UnMove(RegisterStatus, Config) },
            { 4 , new Rule_UnMove(RegisterStatus, Config) },
            { 5 , new Rule_UnMove(RegisterStatus, Config) },
            { 6 , new Rule_UnMove(RegisterStatus, Config) },
            { 7 , new Rule_UnMove(RegisterStatus, Config) },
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
