/*
 * Adjusts the NY8A051A conversion for NY8A051F by reusing EM78P173N_NY8A051A's RegisterR and
 * RegisterS tables unchanged and replacing only RegisterF. Any edit to the base class's R or S
 * tables therefore applies to this pairing as well.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    // XIAO_H8/EM78P173N   ELAN_SMART/NY8A051F

    class EM78P173N_NY8A051F : EM78P173N_NY8A051A
    {
        /// <summary>
        /// Adds no fields; the three arguments pass through EM78P173N_NY8A051A to
        /// AbstractConversionDefinition as given.
        /// </summary>
        internal EM78P173N_NY8A051F(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// This table matches the base RegisterF entry for entry except at key 14, where
        /// Rule_Elan_FE_First gets 215 instead of 247. The override replaces the whole dictionary
        /// rather than patching one key, so an edit to any other key in the base table has to be
        /// repeated here.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>
            {
                {0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {3, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {5, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {6, new Rule_UnMove(RegisterStatus, Config, 255) },
                {7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {11, new Rule_Elan_FB_Third(RegisterStatus, Config) },
                {12, new Rule_UnMove(RegisterStatus, Config, 247) },
                {13, new Rule_Elan_FD_First(RegisterStatus, Config) },
                {14, new Rule_Elan_FE_First(RegisterStatus, Config, 215, false) },
                {15, new Rule_Elan_FF_First(RegisterStatus, Config) }
            };
    }
}
