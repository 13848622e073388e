/*
 * Defines a variant of the MC30P6040_NY8A053A conversion definition that changes only the rule at
 * key 0x08 of RegisterR. The RegisterF and RegisterS maps are inherited unchanged. RegisterR is
 * overridden as a complete new dictionary rather than derived from the parent's, so the other 31
 * entries are restated with the same rule types and arguments. Because the property is virtual,
 * code in the base classes that reads RegisterR on an instance of this type receives this map.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// This override does not call the parent's RegisterR. A change to any shared R entry in the
    /// parent therefore has to be repeated here by hand, or this type keeps the old rule.
    /// </summary>
    internal class MC30P6040_NY8A053E : MC30P6040_NY8A053A
    {
        /// <summary>
        /// Forwards the same three arguments unchanged through the parent constructor to
        /// AbstractConversionDefinition. Both types therefore end up with identical inherited
        /// MoveRegisterTable, RegisterStatus and Config members.
        /// </summary>
        internal MC30P6040_NY8A053E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) :
            base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// This map matches the parent's RegisterR except at 0x08. There, Rule_Sinomcu_R8_First
        /// replaces Rule_UnMove with 0xF7; it is built from RegisterStatus and Config only, with no
        /// byte argument. As in the parent, each read creates a new dictionary holding 32 new rule
        /// objects.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterR => new()
        {
            {
                0x00,
                new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF)
            },
            {
                0x01,
                new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF)
            },
            {
                0x02,
                new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF)
            },
            {
                0x03,
                new Rule.Rule_Sinomcu_R3(RegisterStatus, Config, 0x7F, false)
            },
            {
                0x04,
                new Rule.Rule_Sinomcu_R4(RegisterStatus, Config)
            },
            {
                0x05,
                new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF)
            },
            {
                0x06,
                new Rule.Rule_UnMove(RegisterStatus, Config, 0x3F)
            },
            {
                0x07,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x08,
                new Rule.Rule_Sinomcu_R8_First(RegisterStatus, Config)
            },
            {
                0x09,
                new Rule.Rule_UnMove(RegisterStatus, Config, 0x3F)
            },
            {
                0x0A,
                new Rule.Rule_UnMove(RegisterStatus, Config, 0xFF)
            },
            {
                0x0B,
                new Rule.Rule_UnMove(RegisterStatus, Config, 0x70)
            },
            {
                0x0C,
                new Rule.Rule_Sinomcu_RC(RegisterStatus, Config, 0x3F, false)
            },
            {
                0x0D,
                new Rule.Rule_Sinomcu_RD(RegisterStatus, Config, 0x3F, false)
            },
            {
                0x0E,
                new Rule.Rule_Sinomcu_RE(RegisterStatus, Config, 0x37)
            },
            {
                0x0F,
                new Rule.Rule_Sinomcu_RF(RegisterStatus, Config, 0xB7, false)
            },
            {
                0x40,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x41,
                new Rule.Rule_Sinomcu_R41(RegisterStatus, Config)
            },
            {
                0x42,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x43,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x44,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x45,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x46,
                new Rule.Rule_Sinomcu_R46(RegisterStatus, Config, 0x3F, false)
            },
            {
                0x47,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x48,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x49,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x4A,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x4B,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x4C,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x4D,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x4E,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x4F,
                new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
            }
        };
    }
}
