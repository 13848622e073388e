/*
 * Supplies the conversion rules for three register groups, R, F and S, each as a map from the
 * indices 0x00 to 0x0F to an IConvertRule. The constructor only hands the move table, register
 * status and config to AbstractConversionDefinition, and every getter then builds its rules from
 * those base members. Subclasses that override one group inherit the other two from here, so
 * editing a table here changes every descendant that does not replace it.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB156X_NY8A051A : AbstractConversionDefinition
    {
        #region Constructor
        /// <summary>
        /// Adds no state and no checks of its own, so null or empty arguments are left to the base
        /// class and the rules.
        /// </summary>
        internal AM8EB156X_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Nine indices (0x05 and 0x07 to 0x0E) use Rule_Move_R with the move table, 0x00 to 0x02
        /// and 0x06 use Rule_UnMove with 0xFF, and 0x03, 0x04 and 0x0F get Alpha rules, of which
        /// only Rule_Alpha_R4 receives true.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Each read of the property builds a new dictionary and new rule objects, and a
                // repeated key in this initializer would throw ArgumentException when the getter
                // runs.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x03, new Rule_Alpha_R3(RegisterStatus, Config, 0x7F, false)},
                    {0x04, new Rule_Alpha_R4(RegisterStatus, Config, 0xC0, true)},
                    {0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0F, new Rule_Alpha_RF(RegisterStatus, Config, 0x47, false)}
                };
            }
        }

        /// <summary>
        /// Rule_Move_F covers 0x00 to 0x05, 0x07 and 0x08, Rule_UnMove covers 0x06, 0x0A and 0x0C,
        /// and the remaining five indices each get their own Alpha rule.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // AM8EB156X_NY8A051H repeats this table except at 0x0E and 0x0F, where it passes
                // 0xF8 and 0xE7 instead of 0xFC and 0xF7.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x09, new Rule_Alpha_F9(RegisterStatus, Config, 0x3F, false)},
                    {0x0A, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x0B, new Rule_Alpha_FB(RegisterStatus, Config, 0xF0, false)},
                    {0x0C, new Rule_UnMove(RegisterStatus, Config, 0x3F)},
                    {0x0D, new Rule_Alpha_FD(RegisterStatus, Config, 0x3F, false)},
                    {0x0E, new Rule_Alpha_FE(RegisterStatus, Config, 0xFC, false)},
                    {0x0F, new Rule_Alpha_FF(RegisterStatus, Config, 0xF7, false)}
                };
            }
        }

        /// <summary>
        /// Rule_UnMove fills 0x00 to 0x08, all with 0xFF except 0x07 with 0xFB, and Rule_Move_S
        /// fills 0x09 to 0x0F.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // AM8EB156X_NY8A051B overrides this table, so none of its descendants reach this
                // version.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x03, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x04, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x07, new Rule_UnMove(RegisterStatus, Config, 0xFB)},
                    {0x08, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)}
                };
            }
        }
        #endregion
    }
}
