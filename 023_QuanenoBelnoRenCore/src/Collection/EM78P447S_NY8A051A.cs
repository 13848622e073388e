/*
 * Supplies three lookup tables, keyed by register address byte, that tell the base conversion
 * which IConvertRule handles each register in the R, F and S groups. The constructor only forwards
 * the move table, register status and config to AbstractConversionDefinition, and each property
 * getter then builds its table from those inherited values. Only the Rule_Move_* rules receive
 * MoveRegisterTable; Rule_UnMove and the Rule_Elan_* rules get just RegisterStatus and Config, and
 * some of them also get a byte argument. EM78P447S_NY8A051H derives from this class and replaces
 * only RegisterF.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// extend of <see cref="AbstractConversionDefinition"/>
    /// </summary>
    class EM78P447S_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// Keeps no state of its own: all three arguments go straight to the base, so the tables
        /// below use whatever the base exposes as MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        internal EM78P447S_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// R-group table covering addresses 0x00–0x0F plus 0x3F, with no entries for 0x10–0x3E.
        /// Addresses 0x05 and 0x07–0x0F use Rule_Move_R, 0x03 and 0x3F get dedicated rules, and
        /// 0x00–0x02, 0x04 and 0x06 are Rule_UnMove with 0xFF.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // A new dictionary and new rule objects are created on every read, so no rule
                // instance is shared between reads. The collection initializer calls Add, so a
                // repeated key would throw ArgumentException when the getter runs.
                return new Dictionary<byte, IConvertRule>()
            {
                { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                { 0x03, new Rule_Elan_R3(RegisterStatus, Config, 0xFF) },
                { 0x04, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                { 0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0F, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },

                { 0x3F, new Rule_Elan_R3F(RegisterStatus, Config) }
            };
            }
        }

        /// <summary>
        /// F-group table covering 0x00–0x0F. Most addresses use Rule_Move_F, 0x06 is Rule_UnMove
        /// with 0xFF, and 0x0B, 0x0E and 0x0F get dedicated rules, with 0xF0 and 0xF3 as the byte
        /// arguments for 0x0B and 0x0E.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // A subclass that changes one entry must restate this whole table, because its
                // override replaces the getter instead of merging with it.
                return new Dictionary<byte, IConvertRule>()
            {
                { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0B, new Rule_Elan_FB_Second(RegisterStatus, Config, 0xF0) },
                { 0x0C, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0D, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0E, new Rule_Elan_FE_First(RegisterStatus, Config, 0xF3) },
                { 0x0F, new Rule_Elan_FF_Second(RegisterStatus, Config) }
            };
            }
        }

        /// <summary>
        /// S-group table: every address 0x00–0x0F maps to Rule_Move_S, so no S address uses
        /// Rule_UnMove or a dedicated rule.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                return new Dictionary<byte, IConvertRule>()
            {
                { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x06, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x07, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x08, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }
            };
            }
        }
    }
}
