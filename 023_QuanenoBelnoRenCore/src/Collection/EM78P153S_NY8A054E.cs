/*
 * Narrows EM78P153S_NY8A054D further by replacing only RegisterF. Through the chain
 * EM78P153S_NY8A054E, EM78P153S_NY8A054D, EM78P153S_NY8A054A, it takes RegisterR from
 * EM78P153S_NY8A054D and RegisterS from EM78P153S_NY8A054A.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Its constructor only forwards the three shared values up the chain to
    /// AbstractConversionDefinition.
    /// </summary>
    internal class EM78P153S_NY8A054E : EM78P153S_NY8A054D
    {
        internal EM78P153S_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable
            , Dictionary<RegisterTypes, List<bool>> registerStatus
            , ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Matches the RegisterF of EM78P153S_NY8A054A except key 0x0E, which carries 131
                // instead of 211. Keys 0x05, 0x06, 0x0C and 0x0D keep 15, 63, 55 and 55. Key 0x0F
                // still takes no number.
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
                        {0x0E, new Rule_Elan_FE_First(RegisterStatus, Config, 131)},
                        {0x0F, new Rule_Elan_FF_First(RegisterStatus, Config)}
                    };
            }
        }
    }
}
