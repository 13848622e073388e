/*
 * Defines the NY8A054E variant of the EM78P447S conversion by reusing the NY8A054A definition and
 * replacing only the F-register table, so the R and S rules are inherited unchanged from
 * EM78P447S_NY8A054A.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    class EM78P447S_NY8A054E : EM78P447S_NY8A054A
    {
        /// <summary>
        /// Passes its arguments through the NY8A054A constructor to the base with no extra setup.
        /// </summary>
        internal EM78P447S_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Matches the NY8A054A F table entry for entry except at 0x0E, which uses
                // Rule_Elan_FE_Fifth instead of Rule_Elan_FE_Third. Because this getter replaces
                // the parent's whole table, any change to another F entry in the parent must be
                // copied here as well.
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
                    { 0x0E, new Rule_Elan_FE_Fifth(RegisterStatus, Config) },
                    { 0x0F, new Rule_Elan_FF_Second(RegisterStatus, Config) }
                };
            }
        }
    }
}
