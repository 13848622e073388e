/*
 * Derives a variant from MC30P6060_NY8A053A that changes a single R-register entry and keeps the
 * inherited RegisterF and RegisterS maps. It is also the parent of MC30P6060_NY8A052E, which
 * replaces this RegisterR without calling it. An edit to this map therefore affects only instances
 * of this exact class, and each read still builds a new Dictionary with new rules.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Against MC30P6060_NY8A053A, key 8 switches from Rule_UnMove with byte 0xF7 to
    /// Rule_Sinomcu_R8_Third, which takes no byte argument. The other 31 entries are identical,
    /// including 0x48 with Rule_Sinomcu_R48_First and 0xE and 0xF with 0x37 and 0xB7. Since the
    /// whole map is restated, a change to any shared entry in the parent has to be copied here, and
    /// into MC30P6060_NY8A052E, to reach those variants.
    /// </summary>
    internal class MC30P6060_NY8A053E : MC30P6060_NY8A053A
    {
        /// <summary>
        /// Forwards its arguments untouched to MC30P6060_NY8A053A and adds no state of its own.
        /// Construction order and stored values therefore match the parent exactly.
        /// </summary>
        internal MC30P6060_NY8A053E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// 内核R寄存器常规规则
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR =>
            new Dictionary<byte, IConvertRule>
            {
                             { 0, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                             { 1, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                             { 2, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                             { 3, new Rule_Sinomcu_R3(RegisterStatus, Config, 0x7F) },
                             { 4, new Rule_Sinomcu_R4(RegisterStatus, Config) },
                             { 5, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                             { 6, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                             { 7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 8, new Rule_Sinomcu_R8_Third(RegisterStatus, Config) },
                             { 9, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
                             { 0xA, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                             { 0xB, new Rule_UnMove(RegisterStatus, Config, 0x7F) },
                             { 0xC, new Rule_Sinomcu_RC(RegisterStatus, Config, 0xFF) },
                             { 0xD, new Rule_Sinomcu_RD(RegisterStatus, Config, 0xFF) },
                             { 0xE, new Rule_Sinomcu_RE(RegisterStatus, Config, 0x37) },
                             { 0xF, new Rule_Sinomcu_RF(RegisterStatus, Config, 0xB7) },
                             { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },
                             { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x45, new Rule_Sinomcu_R45(RegisterStatus, Config, 0xFF) },
                             { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config, 0xFF) },
                             { 0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x48, new Rule_Sinomcu_R48_First(RegisterStatus, Config) },
                             { 0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x4B, new Rule_Sinomcu_R4B(RegisterStatus, Config) },
                             { 0x4C, new Rule_Sinomcu_R4C(RegisterStatus, Config) },
                             { 0x4D, new Rule_Sinomcu_R4D(RegisterStatus, Config) },
                             { 0x4E, new Rule_Sinomcu_R4E(RegisterStatus, Config) },
                             { 0x4F, new Rule_Sinomcu_R4F(RegisterStatus, Config) }
            };
    }
}
