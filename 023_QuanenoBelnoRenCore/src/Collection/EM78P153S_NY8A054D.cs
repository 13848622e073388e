/*
 * Narrows EM78P153S_NY8A054A to one change. EM78P153S_NY8A054D overrides only RegisterR, so
 * RegisterF and RegisterS come unchanged from EM78P153S_NY8A054A.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Also the base of EM78P153S_NY8A054E, which therefore takes its RegisterR from here.
    /// </summary>
    internal class EM78P153S_NY8A054D : EM78P153S_NY8A054A
    {
        internal EM78P153S_NY8A054D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable
            , Dictionary<RegisterTypes, List<bool>> registerStatus
            , ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Matches the RegisterR of EM78P153S_NY8A054A entry for entry except key 0x0F,
                // which carries 39 instead of 7. Keys 0x03 (63) and 0x07 to 0x0E are the same. As
                // in every table here, each read builds fresh rules from the shared values.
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
                        {0x0F, new Rule_Elan_RF(RegisterStatus, Config, 39)}
                    };
            }
        }
    }
}
