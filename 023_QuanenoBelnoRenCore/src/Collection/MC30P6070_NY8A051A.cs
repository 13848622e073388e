/*
 * Maps register addresses of one chip variant to the conversion rules that handle them, by
 * subclassing MC30P6070_NY8A050D and replacing only its RegisterR table. The constructor hands the
 * move table, status map and config to the base class, and every rule in the table is built from
 * those inherited members, so the table is only meaningful after construction. The three-argument
 * rules take a byte that is set separately for each register.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// 由 <see cref="MC30P6070_NY8A050D"/> 更改而成，变得与NY8A050D命名一样
    /// 1) 初始化寄存器的值不同
    /// 1.1) 初始化寄存器 R04 R05 R06 R07 R0C R0D R0E 值范围 取值范围
    /// </summary>
    internal class MC30P6070_NY8A051A : MC30P6070_NY8A050D
    {
        /// <summary>
        /// Adds no state of its own; all three arguments go to the base constructor unchanged.
        /// </summary>
        internal MC30P6070_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Because this is an expression-bodied property, every read builds a new dictionary and
        /// new rule objects, so no rule instance or state it holds is shared between reads. The
        /// keys cover 0x00 to 0x0F and 0x40 to 0x4F, 32 entries in all. Adding a key that is
        /// already present would make the collection initializer throw ArgumentException on the
        /// first read. Only the Rule_Move_R entries receive MoveRegisterTable.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>()
        {
            {0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
            {0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
            {0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
            {0x03, new Rule_Sinomcu_R3(RegisterStatus, Config, 0x7F)},
            {0x04, new Rule_Sinomcu_R4(RegisterStatus, Config)},
            {0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
            {0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x08, new Rule_UnMove(RegisterStatus, Config, 0xF7)},
            {0x09, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
            {0x0A, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
            {0x0B, new Rule_UnMove(RegisterStatus, Config, 0x7F)},
            {0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config, 0xFF)},
            {0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config, 0xFF)},
            {0x0E, new Rule_Sinomcu_RE(RegisterStatus, Config, 0x37)},
            {0x0F, new Rule_Sinomcu_RF(RegisterStatus, Config, 0xB7)},

            {0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x41, new Rule_Sinomcu_R41(RegisterStatus, Config)},
            {0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x45, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x46, new Rule_Sinomcu_R46(RegisterStatus, Config, 0xFF)},
            {0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x48, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x4B, new Rule_Sinomcu_R4B(RegisterStatus, Config)},
            {0x4C, new Rule_Sinomcu_R4C(RegisterStatus, Config)},
            {0x4D, new Rule_Sinomcu_R4D(RegisterStatus, Config)},
            {0x4E, new Rule_Sinomcu_R4E(RegisterStatus, Config)},
            {0x4F, new Rule_Sinomcu_R4F(RegisterStatus, Config)},
        };
    }
}
