/*
 * Reuses every table of EM78P153K_NY8A054A except RegisterR. It replaces that table with a copy
 * that differs in one number only. RegisterF and RegisterS are inherited unchanged, and
 * EM78P153K_NY8A054E builds on this class in turn.
 */
using Quaneno.BelnoRen.Core.Rule;
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class EM78P153K_NY8A054D : EM78P153K_NY8A054A
    {
        /// <summary>
        /// Passes its arguments up the chain unchanged to the base class. The tables below read
        /// them from there.
        /// </summary>
        internal EM78P153K_NY8A054D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<Boolean>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// The entries are the same as EM78P153K_NY8A054A.RegisterR except key 15, where
        /// Rule_Elan_RF gets 39 instead of 7. An edit to the parent's RegisterR therefore has to be
        /// repeated here by hand. EM78P153K_NY8A054E inherits this version.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_UnMove(RegisterStatus, Config, 255) },
                    { 1, new Rule_UnMove(RegisterStatus, Config, 255) },
                    { 2, new Rule_UnMove(RegisterStatus, Config, 255) },
                    { 3, new Rule_Elan_R3(RegisterStatus, Config, 63, false) },
                    { 4, new Rule_Elan_R4(RegisterStatus, Config, 192, true) },
                    { 5, new Rule_UnMove(RegisterStatus, Config, 15) },
                    { 6, new Rule_UnMove(RegisterStatus, Config, 255) },
                    { 7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 8, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 9, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 10, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 11, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 12, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 13, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 14, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 15, new Rule_Elan_RF(RegisterStatus, Config, 39, false) }
                };
            }
        }

    }
}
