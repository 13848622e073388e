/*
 * Builds the per-address conversion rule tables for one conversion definition: three maps, keyed
 * by register address byte, that pair each address with an IConvertRule object. The constructor
 * hands the move-register table, register status map and config to AbstractConversionDefinition.
 * Every rule created here is given those same inherited members, so rules in all three maps work
 * against one shared set of tables and settings. Each map is an expression-bodied property, so
 * every read builds a new dictionary and new rule objects. A caller that needs the same instances
 * across several lookups must keep the dictionary it received. A subclass can replace one map and
 * inherit the others.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// The RegisterR keys cover 0x00–0x0F and 0x40–0x4F, which is 32 entries. RegisterF and
    /// RegisterS each cover 0x00–0x0F, which is 16 entries. An address outside these ranges has no
    /// entry in the corresponding map.
    /// </summary>
    internal class MC30P6040_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// All three arguments go to the base unchanged, and this type keeps no fields of its own.
        /// The maps below reach these values only through the inherited MoveRegisterTable,
        /// RegisterStatus and Config members.
        /// </summary>
        internal MC30P6040_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) :
            base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Three kinds of rule fill this map. Rule_UnMove entries take a per-address byte argument:
        /// 0xFF at 0x00–0x02, 0x05 and 0x0A, 0x3F at 0x06 and 0x09, 0xF7 at 0x08, and 0x70 at 0x0B.
        /// Rule_Move_R is the only kind here that also receives MoveRegisterTable; it sits at 0x07,
        /// 0x40, 0x42–0x45 and 0x47–0x4F. Address-specific Rule_Sinomcu_* rules sit at 0x03, 0x04,
        /// 0x0C–0x0F, 0x41 and 0x46, and some of them take a byte argument and a false flag.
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
                new Rule.Rule_UnMove(RegisterStatus, Config, 0xF7)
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

        /// <summary>
        /// Every key from 0x00 to 0x0F gets its own Rule_Move_F, and each one is given
        /// MoveRegisterTable. No address in this map uses Rule_UnMove or an address-specific rule,
        /// so all sixteen entries behave alike apart from the key they are stored under. Each read
        /// of the property allocates sixteen new rule objects. The collection initializer adds
        /// entries one by one through Dictionary.Add, so a key written twice would throw
        /// ArgumentException every time this property is read.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterF => new()
        {
            {
                0x00,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x01,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x02,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x03,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x04,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x05,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x06,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x07,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x08,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x09,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x0A,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x0B,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x0C,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x0D,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x0E,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x0F,
                new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
            }
        };

        /// <summary>
        /// This map has the same shape as RegisterF but holds Rule_Move_S entries for keys 0x00
        /// through 0x0F. Each entry is given MoveRegisterTable, RegisterStatus and Config. Adding
        /// an address beyond 0x0F means adding a new initializer entry with a distinct key. A
        /// repeated key fails at read time with ArgumentException, not at compile time.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterS => new()
        {
            {
                0x00,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x01,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x02,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x03,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x04,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x05,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x06,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x07,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x08,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x09,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x0A,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x0B,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x0C,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x0D,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x0E,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            },
            {
                0x0F,
                new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
            }
        };
    }
}
