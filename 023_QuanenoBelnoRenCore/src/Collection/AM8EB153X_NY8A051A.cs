/*
 * Defines a second full set of R, F and S rule tables on AbstractConversionDefinition, keyed 0x0
 * to 0xF. AM8EB153X_NY8A051B, and through it AM8EB153X_NY8A051H, build on this class by each
 * overriding a single table. The constructor forwards its three arguments to the base unchanged.
 * Each table is rebuilt with new IConvertRule objects every time its property is read. Compared
 * with AM8EB153X_NY8A050D, its tables differ at R 0xF, at F 0xC and 0xF, and at S 0x6 and 0x7.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// The class is not sealed and its tables are protected overrides, so a subclass can replace
    /// one table and inherit the other two. An edit to a table here reaches every subclass that
    /// does not override that table.
    /// </summary>
    internal class AM8EB153X_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// Keeps the base's three-argument shape so that subclasses can chain straight through it,
        /// and stores nothing itself.
        /// </summary>
        internal AM8EB153X_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Matches AM8EB153X_NY8A050D's R table except at 0xF, which here gets Rule_Alpha_RF with
        /// 0b01000111 and false instead of Rule_UnMove. Neither AM8EB153X_NY8A051B nor
        /// AM8EB153X_NY8A051H overrides this table, so both use it as it stands.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>() {
            {0x0,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0x1,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0x2,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0x3,new Rule_Alpha_R3(      RegisterStatus, Config               ,0b01111111 ,false) },
            {0x4,new Rule_Alpha_R4(      RegisterStatus, Config               ,0b11000000 ,true ) },
            {0x5,new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config               ) },
            {0x6,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0x7,new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config               ) },
            {0x8,new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config               ) },
            {0x9,new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config               ) },
            {0xA,new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config               ) },
            {0xB,new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config               ) },
            {0xC,new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config               ) },
            {0xD,new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config               ) },
            {0xE,new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config               ) },
            {0xF,new Rule_Alpha_RF(      RegisterStatus, Config               ,0b01000111, false ) },
        };

        /// <summary>
        /// AM8EB153X_NY8A051B inherits this table unchanged, while AM8EB153X_NY8A051H replaces it
        /// with one that differs only at 0xE and 0xF. Compared with AM8EB153X_NY8A050D, the
        /// Rule_UnMove at 0xC uses 0b00111111 and the Rule_Alpha_FF at 0xF uses 0b11110111, and
        /// every other entry matches.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>() {
            {0x0,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x1,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x2,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x3,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x4,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x5,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x6,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111) },
            {0x7,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x8,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x9,new Rule_Alpha_F9(      RegisterStatus, Config               ,0b00111111, false ) },
            {0xA,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0xB,new Rule_Alpha_FB(      RegisterStatus, Config               ,0b00001111, true  ) },
            {0xC,new Rule_UnMove(        RegisterStatus, Config               ,0b00111111 ) },
            {0xD,new Rule_Alpha_FD(      RegisterStatus, Config               ,0b00111111, false ) },
            {0xE,new Rule_Alpha_FE(      RegisterStatus, Config               ,0b11111100, false ) },
            {0xF,new Rule_Alpha_FF(      RegisterStatus, Config               ,0b11110111 ,false) },
        };

        /// <summary>
        /// Keys 0x6 to 0x8 are Rule_UnMove and the remaining thirteen keys are Rule_Move_S. Key 0x7
        /// carries 0b11111011 where its neighbours carry 0b11111111. AM8EB153X_NY8A051B overrides
        /// this table, so neither it nor AM8EB153X_NY8A051H uses it.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>() {
            {0x0,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x1,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x2,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x3,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x4,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x5,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x6,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0x7,new Rule_UnMove(        RegisterStatus, Config               ,0b11111011 ) },
            {0x8,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0x9,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xA,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xB,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xC,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xD,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xE,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xF,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
        };
    }
}
