/*
 * Inherits from EM78P153K_NY8A054D and overrides only RegisterF, with a copy that differs from the
 * inherited one in a single number. RegisterR comes from EM78P153K_NY8A054D, and RegisterS comes
 * from EM78P153K_NY8A054A.
 */
using Quaneno.BelnoRen.Core.Rule;
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class EM78P153K_NY8A054E : EM78P153K_NY8A054D
    {
        /// <summary>
        /// Only forwards its arguments to the base class. There are no other construction steps.
        /// </summary>
        internal EM78P153K_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<Boolean>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// The entries are the same as EM78P153K_NY8A054A.RegisterF except key 14, where
        /// Rule_Elan_FE_First gets 128 instead of 192. A change to the inherited RegisterF must be
        /// copied here to take effect for this class. Because RegisterR is inherited from
        /// EM78P153K_NY8A054D, key 15 of RegisterR uses 39 here.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 3, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 5, new Rule_UnMove(RegisterStatus, Config, 15) },
                    { 6, new Rule_UnMove(RegisterStatus, Config, 63) },
                    { 7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 11, new Rule_Elan_FB_Second(RegisterStatus, Config, 136, true) },
                    { 12, new Rule_UnMove(RegisterStatus, Config, 55) },
                    { 13, new Rule_Elan_FD_First(RegisterStatus, Config) },
                    { 14, new Rule_Elan_FE_First(RegisterStatus, Config, 128, false) },
                    { 15, new Rule_Elan_FF_First(RegisterStatus, Config) }
                };
            }
        }

    }
}
