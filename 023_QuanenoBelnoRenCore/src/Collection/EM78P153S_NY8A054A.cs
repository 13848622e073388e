/*
 * Defines the fullest rule set in this group. EM78P153S_NY8A054A fills RegisterF, RegisterR and
 * RegisterS, each mapping keys 0x00 to 0x0F to a rule built from the shared move table, status map
 * and config. The two classes after it derive from this one and replace a single table each. Any
 * entry changed here therefore also reaches EM78P153S_NY8A054D and EM78P153S_NY8A054E, unless they
 * override that table.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Derives directly from AbstractConversionDefinition. Its three tables are the defaults that
    /// EM78P153S_NY8A054D and EM78P153S_NY8A054E inherit.
    /// </summary>
    internal class EM78P153S_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// Only forwards the three shared values to AbstractConversionDefinition. All lookup logic
        /// lives in the table properties.
        /// </summary>
        internal EM78P153S_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable
            , Dictionary<RegisterTypes, List<bool>> registerStatus
            , ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Each read returns a new dictionary with new rule objects. Keys 0x05, 0x06, 0x0C
                // and 0x0D carry 15, 63, 55 and 55, against 207, 255, 255 and 247 in
                // EM78P153S_NY8A052E. Key 0x0E carries 211 here, and EM78P153S_NY8A054E swaps it
                // for 131.
                return new
                    Dictionary<byte, IConvertRule>
                    {
                        {0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x05, new Rule_UnMove(RegisterStatus, Config, 15)},
                        {0x06, new Rule_UnMove(RegisterStatus, Config, 63)},
                        {0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0B, new Rule_Elan_FB_Second(RegisterStatus, Config, 119)},
                        {0x0C, new Rule_UnMove(RegisterStatus, Config, 55)},
                        {0x0D, new Rule_Elan_FD_Second(RegisterStatus, Config, 55)},
                        {0x0E, new Rule_Elan_FE_First(RegisterStatus, Config, 211)},
                        {0x0F, new Rule_Elan_FF_First(RegisterStatus, Config)}
                    };
            }
        }

        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Keys 0x00 to 0x06 get fixed numbers and 0x07 to 0x0E get Rule_Move_R. Key 0x03
                // carries 63 and 0x0F carries 7. EM78P153S_NY8A054D keeps every entry except 0x0F,
                // which it sets to 39.
                return new
                    Dictionary<byte, IConvertRule>
                    {
                        {0x00, new Rule_UnMove(RegisterStatus, Config, 255)},
                        {0x01, new Rule_UnMove(RegisterStatus, Config, 255)},
                        {0x02, new Rule_UnMove(RegisterStatus, Config, 255)},
                        {0x03, new Rule_Elan_R3(RegisterStatus, Config, 63)},
                        {0x04, new Rule_Elan_R4(RegisterStatus, Config, 255)},
                        {0x05, new Rule_UnMove(RegisterStatus, Config, 15)},
                        {0x06, new Rule_UnMove(RegisterStatus, Config, 255)},
                        {0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                        {0x0F, new Rule_Elan_RF(RegisterStatus, Config, 7)}
                    };
            }
        }

        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // All sixteen keys map to Rule_Move_S, so unlike RegisterF and RegisterR this
                // table has no entry with a fixed number. Neither subclass in this document
                // overrides it.
                return new
                    Dictionary<byte, IConvertRule>
                    {
                        {0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                        {0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                        {0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                        {0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                        {0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                        {0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                        {0x06, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                        {0x07, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                        {0x08, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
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
    }
}
