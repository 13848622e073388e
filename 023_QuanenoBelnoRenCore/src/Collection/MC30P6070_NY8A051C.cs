/*
 * Gives a further chip variant its register-to-rule table by subclassing MC30P6070_NY8A051A and
 * overriding RegisterR again. The table matches the parent's entry for entry except at address
 * 0x08, where Rule_UnMove is given 0xFF and the parent gives 0xF7. Constructor arguments flow to
 * the base class and come back as the inherited members the rules are built from.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// 在<see cref="MC30P6070_NY8A051A"/>的基础上，增加了16bit计数器、ADC的说明
    /// </summary>
    internal class MC30P6070_NY8A051C : MC30P6070_NY8A051A
    {
        /// <summary>
        /// Only forwards the move table, status map and config to the base constructor; nothing
        /// else is stored here.
        /// </summary>
        internal MC30P6070_NY8A051C(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Each read of this property allocates a new 32-entry dictionary and new rule instances.
        /// Because it fully replaces the parent's table instead of adjusting one entry, a change
        /// made to MC30P6070_NY8A051A.RegisterR does not carry over here and must be copied by
        /// hand. Keys must stay unique, or the initializer throws ArgumentException when the
        /// property is read.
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
            {0x08, new Rule_UnMove(RegisterStatus, Config, 0xFF)}, // 增加ADCON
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
