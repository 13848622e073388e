/*
 * Supplies the root register-rule tables for this family of conversion definitions by overriding
 * three maps of AbstractConversionDefinition, keyed by byte register number: R, F and S. Each
 * value is a rule object built from the base's RegisterStatus and Config members, and the Move
 * rules also take MoveRegisterTable. The R map mixes Rule_UnMove entries that take a numeric
 * argument, register-specific Rule_Sinomcu rules and Rule_Move_R entries. The F and S maps send
 * every key from 0 to 15 to a single Move rule type. MC30P6080_NY8A053E and MC30P6080_NY8A052E
 * override only R, so the F and S maps here serve them too.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class MC30P6080_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes the move table, status map and config straight to AbstractConversionDefinition
        /// and keeps nothing itself; the rule maps below read them back through the base members.
        /// </summary>
        internal MC30P6080_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
        Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) :
        base(moveRegisterTable, registerStatus, config)
        {

        }

        /// <summary>
        /// Keys cover only 0 to 15 and 64 to 79; nothing in between has an entry. Only the
        /// Rule_Move_R entries (keys 7, 64, 66 to 68, 71, 73 and 74) receive MoveRegisterTable. The
        /// numeric argument varies by key: 247 for key 8, 127 for keys 3 and 11, 55 and 183 for
        /// keys 14 and 15, and 255 for the rest that take one.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>
        {
            { 0, new Rule_UnMove(RegisterStatus, Config, 255) },
            { 1, new Rule_UnMove(RegisterStatus, Config, 255) },
            { 2, new Rule_UnMove(RegisterStatus, Config, 255) },
            { 3, new Rule_Sinomcu_R3(RegisterStatus, Config, 127) },
            { 4, new Rule_Sinomcu_R4(RegisterStatus, Config) },
            { 5, new Rule_UnMove(RegisterStatus, Config, 255) },
            { 6, new Rule_UnMove(RegisterStatus, Config, 255) },
            { 7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 8, new Rule_UnMove(RegisterStatus, Config, 247) },
            { 9, new Rule_UnMove(RegisterStatus, Config, 255) },
            { 10, new Rule_UnMove(RegisterStatus, Config, 255) },
            { 11, new Rule_UnMove(RegisterStatus, Config, 127) },
            { 12, new Rule_Sinomcu_RC(RegisterStatus, Config, 255) },
            { 13, new Rule_Sinomcu_RD(RegisterStatus, Config, 255) },
            { 14, new Rule_Sinomcu_RE(RegisterStatus, Config, 55) },
            { 15, new Rule_Sinomcu_RF(RegisterStatus, Config, 183) },
            { 64, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 65, new Rule_Sinomcu_R41(RegisterStatus, Config) },
            { 66, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 67, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 68, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 69, new Rule_Sinomcu_R45(RegisterStatus, Config, 255) },
            { 70, new Rule_Sinomcu_R46(RegisterStatus, Config, 255) },
            { 71, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 72, new Rule_Sinomcu_R48_First(RegisterStatus, Config) },
            { 73, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 74, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 75, new Rule_Sinomcu_R4B(RegisterStatus, Config) },
            { 76, new Rule_Sinomcu_R4C(RegisterStatus, Config) },
            { 77, new Rule_Sinomcu_R4D(RegisterStatus, Config) },
            { 78, new Rule_Sinomcu_R4E(RegisterStatus, Config) },
            { 79, new Rule_Sinomcu_R4F(RegisterStatus, Config) },
        };

        /// <summary>
        /// Every F-register number from 0 to 15 gets its own Rule_Move_F built with identical
        /// arguments. Because the property is expression-bodied, each read creates sixteen new rule
        /// objects, so rule identity is not kept from one read to the next.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>
        {
            { 0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 3, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 5, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 6, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 11, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 12, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 13, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 14, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 15, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
       };

        /// <summary>
        /// Same shape as RegisterF but with Rule_Move_S. No Rule_UnMove or register-specific rule
        /// appears, so every S register in this family goes through the move rule with
        /// MoveRegisterTable.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>
        {
            { 0, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 1, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 2, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 3, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 4, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 5, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 6, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 7, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 8, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 9, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 10, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 11, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 12, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 13, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 14, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 15, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
        };
    }
}
