/*
 * Supplies three lookup tables, RegisterR, RegisterF and RegisterS, that map each byte key from
 * 0x00 to 0x0F to a conversion rule object, overriding members of AbstractConversionDefinition.
 * The constructor only forwards its move table, status map and config to the base constructor.
 * Every getter then builds its rules from the base members MoveRegisterTable, RegisterStatus and
 * Config. Only the rule types whose names start with Rule_Move_ are given MoveRegisterTable. Every
 * Rule_UnMove and Feeling rule except Rule_Feeling_F3 also takes a byte argument chosen per key.
 * Each property read builds a new dictionary with new rule objects, and nothing is cached between
 * reads.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// At every key it uses the same rule types as FM8PE57_NY8A054A; the two classes differ only in
    /// some byte arguments.
    /// </summary>
    internal class FM8PE57_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Adds no state of its own. All three arguments go unchanged to the base constructor, and
        /// the getters below read them back through the base members.
        /// </summary>
        internal FM8PE57_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }
        /// <summary>
        /// Has sixteen entries: nine Rule_UnMove, two Rule_Move_R at keys 0x07 and 0x0D, and five
        /// Feeling rules at 0x03, 0x04, 0x08, 0x0E and 0x0F. Rule_UnMove takes 0x0f at key 0x05,
        /// 0x07 at key 0x0A and 0xff at its other seven keys.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // The collection initializer calls Add for each pair, so a repeated key would
                // throw ArgumentException on every read, not at compile time. Keys above 0x0F have
                // no entry.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x01, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x02, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x03, new Rule_Feeling_R3(this.RegisterStatus, this.Config, 0xff) },
                    { 0x04, new Rule_Feeling_R4(this.RegisterStatus, this.Config, 0xff) },
                    { 0x05, new Rule_UnMove(this.RegisterStatus, this.Config, 0x0f) },
                    { 0x06, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x07, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x08, new Rule_Feeling_R8_Third(this.RegisterStatus, this.Config, 0xD3) },
                    { 0x09, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x0A, new Rule_UnMove(this.RegisterStatus, this.Config, 0x07) },
                    { 0x0B, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x0C, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x0D, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x0E, new Rule_Feeling_RE_Second(this.RegisterStatus, this.Config, 0x05) },
                    { 0x0F, new Rule_Feeling_RF(this.RegisterStatus, this.Config, 0xB5) }
                };
            }
        }
        /// <summary>
        /// Thirteen keys map to Rule_Move_F. The exceptions are 0x03, which holds Rule_Feeling_F3,
        /// the only rule in this class built without a byte argument, and 0x05 and 0x06, which hold
        /// Rule_UnMove with 0x0f and 0xff.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // A new dictionary is built on each read, so changes a caller makes to a returned
                // table are not seen by later reads of RegisterF.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x01, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x02, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x03, new Rule_Feeling_F3(this.RegisterStatus, this.Config)},
                    { 0x04, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x05, new Rule_UnMove(this.RegisterStatus, this.Config, 0x0f)},
                    { 0x06, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff)},
                    { 0x07, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x08, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x09, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x0A, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x0B, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x0C, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x0D, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x0E, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x0F, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)}
                };
            }
        }
        /// <summary>
        /// All sixteen keys from 0x00 to 0x0F map to Rule_Move_S with the same three arguments, so
        /// in this group the key never changes which rule type is chosen.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // The initializer creates sixteen separate instances even though their arguments
                // are identical, so the entries at any two keys are distinct objects.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x01, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x02, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x03, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x04, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x05, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x06, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x07, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x08, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x09, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x0A, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x0B, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x0C, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x0D, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x0E, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x0F, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config)}
                };
            }
        }
    }
}
