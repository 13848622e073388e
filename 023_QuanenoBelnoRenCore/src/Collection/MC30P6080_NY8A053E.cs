/*
 * Derives a variant of MC30P6080_NY8A053A that changes only the R-register rule map and keeps the
 * inherited F and S maps. The replacement map matches the parent's except at key 8, where
 * Rule_Sinomcu_R8_Third replaces Rule_UnMove with 247. The class also serves as the parent of
 * MC30P6080_NY8A052E, which restates this map once more with further changes.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class MC30P6080_NY8A053E : MC30P6080_NY8A053A
    {
        /// <summary>
        /// Passes its arguments straight to MC30P6080_NY8A053A and keeps nothing itself;
        /// MC30P6080_NY8A052E reaches AbstractConversionDefinition through this chain.
        /// </summary>
        internal MC30P6080_NY8A053E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
        Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) :
        base(moveRegisterTable, registerStatus, config)
        {

        }

        /// <summary>
        /// Restates the whole map rather than changing key 8 alone, because an override replaces
        /// the parent's property outright. Edits to the parent's R map therefore do not reach this
        /// class or MC30P6080_NY8A052E and must be copied into each. Each read returns a fresh
        /// dictionary.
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
            { 8, new Rule_Sinomcu_R8_Third(RegisterStatus, Config) },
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
    }
}
