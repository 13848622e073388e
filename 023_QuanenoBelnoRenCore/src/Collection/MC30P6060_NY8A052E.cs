/*
 * Supplies the register-rule tables for one variant by deriving from MC30P6060_NY8A053E and
 * replacing only its RegisterR map. The RegisterF and RegisterS maps come unchanged from
 * MC30P6060_NY8A053A through that chain. RegisterR is expression-bodied, so every read builds a
 * new Dictionary and new rule objects from the instance's inherited RegisterStatus, Config and
 * MoveRegisterTable members. The map is restated in full rather than patched from the parent, so a
 * key left out here is absent for this variant.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Against its parent's RegisterR, six keys differ. Keys 5 and 0x45 take 0xCF instead of 0xFF,
    /// 0xA takes 0xBF instead of 0xFF, 0xE takes 0x27 instead of 0x37, and 0xF takes 0xA7 instead
    /// of 0xB7. Key 0x48 uses Rule_Sinomcu_R48_Third instead of Rule_Sinomcu_R48_First. Every
    /// changed byte is the parent's value with bits cleared; for example 0x37 with bit 4 (0x10)
    /// cleared gives 0x27. The remaining 26 keys match, including 8 with Rule_Sinomcu_R8_Third, and
    /// the collection initializer calls Add, so a duplicated key throws ArgumentException on each
    /// read.
    /// </summary>
    internal class MC30P6060_NY8A052E : MC30P6060_NY8A053E
    {
        /// <summary>
        /// Forwards all three arguments unchanged up the chain and does nothing else. The rule map
        /// reads them back later through the inherited MoveRegisterTable, RegisterStatus and Config
        /// members.
        /// </summary>
        internal MC30P6060_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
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
                             { 5, new Rule_UnMove(RegisterStatus, Config, 0xCF) },
                             { 6, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                             { 7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 8, new Rule_Sinomcu_R8_Third(RegisterStatus, Config) },
                             { 9, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
                             { 0xA, new Rule_UnMove(RegisterStatus, Config, 0xBF) },
                             { 0xB, new Rule_UnMove(RegisterStatus, Config, 0x7F) },
                             { 0xC, new Rule_Sinomcu_RC(RegisterStatus, Config, 0xFF) },
                             { 0xD, new Rule_Sinomcu_RD(RegisterStatus, Config, 0xFF) },
                             { 0xE, new Rule_Sinomcu_RE(RegisterStatus, Config, 0x27) },
                             { 0xF, new Rule_Sinomcu_RF(RegisterStatus, Config, 0xA7) },
                             { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },
                             { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x45, new Rule_Sinomcu_R45(RegisterStatus, Config, 0xCF) },
                             { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config, 0xFF) },
                             { 0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x48, new Rule_Sinomcu_R48_Third(RegisterStatus, Config) },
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
