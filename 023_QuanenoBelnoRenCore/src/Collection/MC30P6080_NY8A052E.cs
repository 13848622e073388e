/*
 * Supplies a register-rule variant that reuses MC30P6080_NY8A053E and replaces only its R-register
 * rule map. The F and S maps are inherited unchanged from MC30P6080_NY8A053A through the 053E
 * parent. The map here differs from the 053E map at six keys. Keys 5, 10 and 69 take 207, 191 and
 * 207 instead of 255. Keys 14 and 15 take 39 and 167 instead of 55 and 183. Key 72 uses
 * Rule_Sinomcu_R48_Third instead of Rule_Sinomcu_R48_First.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class MC30P6080_NY8A052E : MC30P6080_NY8A053E
    {
        /// <summary>
        /// Forwards all three arguments unchanged to MC30P6080_NY8A053E and adds no state of its
        /// own, so the rules below see exactly what the base stores.
        /// </summary>
        internal MC30P6080_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
        Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) :
        base(moveRegisterTable, registerStatus, config)
        {

        }

        /// <summary>
        /// The property is expression-bodied, so each read builds a new dictionary with new rule
        /// objects. A key repeated in this initializer would make the dictionary's Add throw
        /// ArgumentException when the property is read, not at compile time.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>
        {
            { 0, new Rule_UnMove(RegisterStatus, Config, 255) },
            { 1, new Rule_UnMove(RegisterStatus, Config, 255) },
            { 2, new Rule_UnMove(RegisterStatus, Config, 255) },
            { 3, new Rule_Sinomcu_R3(RegisterStatus, Config, 127) },
            { 4, new Rule_Sinomcu_R4(RegisterStatus, Config) },
            { 5, new Rule_UnMove(RegisterStatus, Config, 207) },
            { 6, new Rule_UnMove(RegisterStatus, Config, 255) },
            { 7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 8, new Rule_Sinomcu_R8_Third(RegisterStatus, Config) },
            { 9, new Rule_UnMove(RegisterStatus, Config, 255) },
            { 10, new Rule_UnMove(RegisterStatus, Config, 191) },
            { 11, new Rule_UnMove(RegisterStatus, Config, 127) },
            { 12, new Rule_Sinomcu_RC(RegisterStatus, Config, 255) },
            { 13, new Rule_Sinomcu_RD(RegisterStatus, Config, 255) },
            { 14, new Rule_Sinomcu_RE(RegisterStatus, Config, 39) },
            { 15, new Rule_Sinomcu_RF(RegisterStatus, Config, 167) },
            { 64, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 65, new Rule_Sinomcu_R41(RegisterStatus, Config) },
            { 66, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 67, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 68, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 69, new Rule_Sinomcu_R45(RegisterStatus, Config, 207) },
            { 70, new Rule_Sinomcu_R46(RegisterStatus, Config, 255) },
            { 71, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 72, new Rule_Sinomcu_R48_Third(RegisterStatus, Config) },
            { 73, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 74, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 75, new Rule_Sinomcu_R4B(RegisterStatus, Config) },
            { 76, new Rule_Sinomcu_R4C(RegisterStatus, Config) },
            { 77, new Rule_Sinomcu_R4D(RegisterStatus, Config) },
            { 78, new Rule_Sinomcu_R4E(RegisterStatus, Config) },
            { 79, new Rule_Sinomcu_R4F(RegisterStatus, Config) },
        };
    }
}
