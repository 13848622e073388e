/*
 * Supplies the same three per-key rule tables as FM8PE57_NY8A053A, with the same rule type at
 * every key but different byte arguments in eight entries: six in RegisterR and two in RegisterF.
 * RegisterS is again sixteen Rule_Move_S entries. FM8PE57_NY8A054D derives from this class and
 * FM8PE57_NY8A054E derives from that one, and both override only RegisterR, so their RegisterF and
 * RegisterS tables are the ones built here. Each property read builds a new dictionary with new
 * rules from the base members MoveRegisterTable, RegisterStatus and Config.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Two classes in the chain below inherit from this one, so any edit to RegisterF or RegisterS
    /// here also changes what instances of those classes return.
    /// </summary>
    internal class FM8PE57_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// Forwards all three arguments unchanged to the AbstractConversionDefinition constructor.
        /// The derived constructors in turn forward theirs to this one.
        /// </summary>
        internal FM8PE57_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }
        /// <summary>
        /// Compared with FM8PE57_NY8A053A, keys 0x03, 0x04, 0x09 and 0x0C take 0x3f instead of
        /// 0xff, key 0x0A takes 0x03 instead of 0x07, and key 0x0F takes 0x05 instead of 0xB5. The
        /// other ten entries are the same.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // FM8PE57_NY8A054D and FM8PE57_NY8A054E override this property without calling it,
                // so this table is built only for instances of this exact class.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x01, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x02, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x03, new Rule_Feeling_R3(this.RegisterStatus, this.Config, 0x3f) },
                    { 0x04, new Rule_Feeling_R4(this.RegisterStatus, this.Config, 0x3f) },
                    { 0x05, new Rule_UnMove(this.RegisterStatus, this.Config, 0x0f) },
                    { 0x06, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x07, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x08, new Rule_Feeling_R8_Third(this.RegisterStatus, this.Config, 0xD3) },
                    { 0x09, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3f) },
                    { 0x0A, new Rule_UnMove(this.RegisterStatus, this.Config, 0x03) },
                    { 0x0B, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff) },
                    { 0x0C, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3f) },
                    { 0x0D, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x0E, new Rule_Feeling_RE_Second(this.RegisterStatus, this.Config, 0x05) },
                    { 0x0F, new Rule_Feeling_RF(this.RegisterStatus, this.Config, 0x05)}
                };
            }
        }
        /// <summary>
        /// Uses the same rule types as FM8PE57_NY8A053A. Only the two Rule_UnMove entries differ:
        /// key 0x05 takes 0xff instead of 0x0f, and key 0x06 takes 0x3f instead of 0xff.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Neither derived class overrides RegisterF, so instances of FM8PE57_NY8A054D and
                // FM8PE57_NY8A054E also get this table, with new rule objects on each read.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x01, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x02, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x03, new Rule_Feeling_F3(this.RegisterStatus, this.Config)},
                    { 0x04, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config)},
                    { 0x05, new Rule_UnMove(this.RegisterStatus, this.Config, 0xff)},
                    { 0x06, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3f)},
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
        /// Matches the RegisterS of FM8PE57_NY8A053A entry for entry: one Rule_Move_S for each key
        /// from 0x00 to 0x0F, none taking a byte argument.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Because the derived classes inherit this getter, all three classes in the chain
                // return this same sixteen-entry layout.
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
