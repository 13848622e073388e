/*
 * Defines the base rule set that the other two variants build on. It maps each R register number
 * to a conversion rule, and gives every F and S register from 0 to 0xF a move rule of the matching
 * kind. All three maps are expression-bodied overrides, so every read constructs a fresh
 * Dictionary and fresh IConvertRule objects, and callers that read a map repeatedly pay for a full
 * rebuild each time. Only the Rule_Move_* entries receive MoveRegisterTable. The other rules get
 * just RegisterStatus and Config, some with an extra byte argument that is fixed per key in the
 * table itself.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// RegisterR holds 32 keys, 0 to 0xF and 0x40 to 0x4F. Nine of them (0, 1, 2, 5, 6, 8, 9, 0xA,
    /// 0xB) use Rule_UnMove with a byte argument. Eight (7, 0x40, 0x42, 0x43, 0x44, 0x47, 0x49,
    /// 0x4A) use Rule_Move_R, and the other fifteen use a Rule_Sinomcu_* class, some with a byte
    /// argument and some without. RegisterF and RegisterS each give all 16 keys a separate instance
    /// of one rule type. Because the initializers call Add, a duplicated key throws
    /// ArgumentException on every read of that map rather than once at construction, and subclasses
    /// that override RegisterR do not see edits made here.
    /// </summary>
    internal class MC30P6060_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes the move table, status map and config straight to AbstractConversionDefinition
        /// without checking or copying them here. MC30P6060_NY8A053E and MC30P6060_NY8A052E chain
        /// through this constructor with the same three arguments, so every variant hands identical
        /// values to the abstract base. The rule maps then use the inherited members rather than
        /// these parameters, and each map read builds its rules from whatever those members hold at
        /// that moment.
        /// </summary>
        internal MC30P6060_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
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
                             { 7, new Rule_Move_R(MoveRegisterTable,RegisterStatus, Config) },
                             { 8, new Rule_UnMove(RegisterStatus, Config, 0xF7) },
                             { 9, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
                             { 0xA, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                             { 0xB, new Rule_UnMove(RegisterStatus, Config, 0x7F) },
                             { 0xC, new Rule_Sinomcu_RC(RegisterStatus, Config, 0xFF) },
                             { 0xD, new Rule_Sinomcu_RD(RegisterStatus, Config, 0xFF) },
                             { 0xE, new Rule_Sinomcu_RE(RegisterStatus, Config, 0x37) },
                             { 0xF, new Rule_Sinomcu_RF(RegisterStatus, Config, 0xB7) },
                             { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },
                             { 0x42, new Rule_Move_R(MoveRegisterTable,RegisterStatus, Config) },
                             { 0x43, new Rule_Move_R(MoveRegisterTable,RegisterStatus, Config) },
                             { 0x44, new Rule_Move_R(MoveRegisterTable,RegisterStatus, Config) },
                             { 0x45, new Rule_Sinomcu_R45(RegisterStatus, Config, 0xFF) },
                             { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config, 0xFF) },
                             { 0x47, new Rule_Move_R(MoveRegisterTable,RegisterStatus, Config) },
                             { 0x48, new Rule_Sinomcu_R48_First(RegisterStatus, Config) },
                             { 0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                             { 0x4B, new Rule_Sinomcu_R4B(RegisterStatus, Config) },
                             { 0x4C, new Rule_Sinomcu_R4C(RegisterStatus, Config) },
                             { 0x4D, new Rule_Sinomcu_R4D(RegisterStatus, Config) },
                             { 0x4E, new Rule_Sinomcu_R4E(RegisterStatus, Config) },
                             { 0x4F, new Rule_Sinomcu_R4F(RegisterStatus, Config) }
            };

        /// <summary>
        /// 内核F寄存器常规规则
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF =>
            new Dictionary<byte, IConvertRule>
            {
                             { 0, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                             { 1, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                             { 2, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                             { 3, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                             { 4, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                             { 5, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                             { 6, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                             { 7, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                             { 8, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                             { 9, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                                { 0xA, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                             { 0xB, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                             { 0xC, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                             { 0xD, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                             { 0xE, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) },
                             { 0xF, new Rule_Move_F(MoveRegisterTable,RegisterStatus, Config) }
            };

        /// <summary>
        /// 内核S寄存器常规规则
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS =>
            new Dictionary<byte, IConvertRule>
            {
                             { 0, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 1, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 2, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 3, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 4, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 5, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 6, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 7, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 8, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 9, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 0xA, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 0xB, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 0xC, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 0xD, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                             { 0xE, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) },
                             { 0xF, new Rule_Move_S(MoveRegisterTable,RegisterStatus, Config) }
            };
    }
}
