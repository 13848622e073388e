/*
 * Supplies the rule tables for converting EM78P447S code to the NY8A054A target. The constructor
 * hands the move table, register status and config to the base class. Each of the three overridden
 * properties maps a register address byte to an IConvertRule built from those values. Entries
 * using Rule_Move_R, Rule_Move_F or Rule_Move_S also receive the move table, while Rule_UnMove and
 * the Rule_Elan_* rules are built without it. The tables are rebuilt on every property read, so
 * callers get fresh rule objects each time, and the class keeps no state of its own beyond what
 * the base holds.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// EMC EM78P447S 轉 NY8A054A
    /// </summary>
    class EM78P447S_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// Adds nothing to construction: all three arguments go straight to the base, and the
        /// properties below read them back through MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        internal EM78P447S_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// EM78P447S 與 NY8A054A R 暫存器的相容性轉換規則
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Builds a new dictionary and new rule instances on every read, so a caller that wants
            // to reuse rule objects has to keep the result itself. The collection initializer
            // calls Add, so a repeated key would throw ArgumentException when this getter runs.
            get
            {
                // Keys 0x00 to 0x06 and 0x3F get fixed rules that take no move table, while 0x07
                // to 0x0F all use Rule_Move_R. Entries 0x03 and 0x04 pass 0x3F where the other
                // fixed byte arguments are 0xFF, and addresses 0x10 to 0x3E have no entry.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x03, new Rule_Elan_R3(RegisterStatus, Config, 0x3F) },
                    { 0x04, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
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

        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Also rebuilt on each read; this is the only getter that EM78P447S_NY8A054E replaces.
            get
            {
                // Only 0x05, 0x06, 0x0B, 0x0E and 0x0F avoid Rule_Move_F. Entries 0x05 and 0x06
                // use Rule_UnMove with 0x0F and 0x3F, 0x0B uses Rule_Elan_FB_Second with 0xF0, and
                // 0x0E and 0x0F use Elan rules that take no byte argument. The other eleven
                // addresses all go through the move table.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0F) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
                    { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0B, new Rule_Elan_FB_Second(RegisterStatus, Config, 0xF0) },
                    { 0x0C, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0D, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0E, new Rule_Elan_FE_Third(RegisterStatus, Config) },
                    { 0x0F, new Rule_Elan_FF_Second(RegisterStatus, Config) }
                };
            }
        }

        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // All sixteen S addresses, 0x00 to 0x0F, map to Rule_Move_S, so every S register
                // in this range is resolved through the move table and none is kept in place or
                // given a special rule.
                return new Dictionary<byte, IConvertRule>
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
