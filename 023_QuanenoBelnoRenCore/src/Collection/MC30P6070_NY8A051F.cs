/*
 * Supplies the register-to-rule table for another chip variant derived from MC30P6070_NY8A051A. It
 * keeps every entry of the parent except address 0x08. That address is handled by
 * Rule_Sinomcu_R8_Fourth, which is built from only the status map and config, with no byte
 * argument. As in the sibling classes, the constructor passes its inputs to the base class, and
 * RegisterR builds its rules from the inherited members.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// 由<see cref="MC30P6070_NY8A051A"/>更改而成，变得与NY8A051F R8 命名一样
    /// 1）会影响  NY8A051F R8_Fourth
    ///    ADCON0                   = 0x8,4
    /// </summary>
    internal class MC30P6070_NY8A051F : MC30P6070_NY8A051A
    {
        /// <summary>
        /// Forwards its three arguments to the base constructor unchanged and keeps no state of its
        /// own.
        /// </summary>
        internal MC30P6070_NY8A051F(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Overrides the parent's table completely rather than patching entry 0x08, so the other 31
        /// entries are repeated here, and any change to them in MC30P6070_NY8A051A must be repeated
        /// as well. Each read creates a new dictionary and new rule objects. A duplicated key would
        /// make the first read throw ArgumentException.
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
            // 因在ElbeTra则将ADCON还原（因NY8A051A中并无ACACC寄存器，则该rule生成不会发生冲突报错）
            {0x08, new Rule_Sinomcu_R8_Fourth(RegisterStatus, Config)},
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
