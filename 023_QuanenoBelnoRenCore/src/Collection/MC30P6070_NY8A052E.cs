/*
 * Provides the register-to-rule table for a chip variant built on MC30P6070_NY8A053E rather than
 * on the NY8A051A classes. Compared with MC30P6070_NY8A051A's table, it uses Rule_UnMove instead
 * of Rule_Move_R at 0x05 and Rule_Sinomcu_R48_Third at 0x08. It also passes different byte
 * arguments at 0x06, at 0x09 through 0x0F and at 0x46, while the remaining entries match.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// 该芯片提供6 bits I/O
    /// 8HN 8LS
    /// </summary>
    internal class MC30P6070_NY8A052E : MC30P6070_NY8A053E
    {
        /// <summary>
        /// Passes the move table, status map and config straight to the MC30P6070_NY8A053E
        /// constructor; the rules below read them back through inherited members.
        /// </summary>
        internal MC30P6070_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Each read builds a new 32-entry dictionary, so rules are not shared between reads.
        /// Because 0x05 is Rule_UnMove here, MoveRegisterTable reaches only the Rule_Move_R entries
        /// at 0x07, 0x40, 0x42 to 0x45 and 0x47 to 0x4A.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>()
        {
            {0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
            {0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
            {0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
            {0x03, new Rule_Sinomcu_R3(RegisterStatus, Config, 0x7F)},
            {0x04, new Rule_Sinomcu_R4(RegisterStatus, Config)},
            {0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
            {0x06, new Rule_UnMove(RegisterStatus, Config, 0x3F)},
            {0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x08, new Rule_Sinomcu_R48_Third(RegisterStatus, Config)},
            {0x09, new Rule_UnMove(RegisterStatus, Config, 0x3F)},
            {0x0A, new Rule_UnMove(RegisterStatus, Config, 0xBF)},
            {0x0B, new Rule_UnMove(RegisterStatus, Config, 0x70)},
            {0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config, 0x3F)},
            {0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config, 0x3F)},
            {0x0E, new Rule_Sinomcu_RE(RegisterStatus, Config, 0x27)},
            {0x0F, new Rule_Sinomcu_RF(RegisterStatus, Config, 0xA7)},

            {0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x41, new Rule_Sinomcu_R41(RegisterStatus, Config)},
            {0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x45, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            {0x46, new Rule_Sinomcu_R46(RegisterStatus, Config, 0x3F)},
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
