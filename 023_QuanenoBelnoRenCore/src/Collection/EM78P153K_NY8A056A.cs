/*
 * Supplies the same three 16-key rule tables as EM78P153K_NY8A054A, in the same layout. It derives
 * directly from AbstractConversionDefinition and not from that class. RegisterS is identical:
 * every key maps to Rule_Move_S. RegisterR and RegisterF use different numbers on several keys,
 * and key 13 of RegisterF uses a different rule type.
 */
using Quaneno.BelnoRen.Core.Rule;
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Because this class does not inherit from EM78P153K_NY8A054A, an edit to the shared entries
    /// in either class must be made in both by hand.
    /// </summary>
    internal class EM78P153K_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Hands the move table, status map and config to the base class. The rules below read them
        /// through the inherited members.
        /// </summary>
        internal EM78P153K_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<Boolean>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Compared with EM78P153K_NY8A054A, key 3 passes 127 instead of 63 to Rule_Elan_R3, and
        /// key 15 passes 135 instead of 7 to Rule_Elan_RF. All other keys match.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // A new dictionary with new rule instances is returned on every read. A duplicate
                // key in this initializer would throw ArgumentException at that read.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_UnMove(RegisterStatus, Config, 255) },
                    { 1, new Rule_UnMove(RegisterStatus, Config, 255) },
                    { 2, new Rule_UnMove(RegisterStatus, Config, 255) },
                    { 3, new Rule_Elan_R3(RegisterStatus, Config, 127, false) },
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
                    { 15, new Rule_Elan_RF(RegisterStatus, Config, 135, false) }
                };
            }
        }

        /// <summary>
        /// Compared with EM78P153K_NY8A054A, key 6 passes 255 instead of 63, and key 12 passes 247
        /// instead of 55. Key 13 uses Rule_Elan_FD_Second with 8 and true instead of
        /// Rule_Elan_FD_First, which takes no number or flag. The other keys match, including key
        /// 14 at 192.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Keys 0 to 4 and 7 to 10 map to Rule_Move_F, the only rules here that receive
                // MoveRegisterTable.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 3, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 5, new Rule_UnMove(RegisterStatus, Config, 15) },
                    { 6, new Rule_UnMove(RegisterStatus, Config, 255) },
                    { 7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 11, new Rule_Elan_FB_Second(RegisterStatus, Config, 136, true) },
                    { 12, new Rule_UnMove(RegisterStatus, Config, 247) },
                    { 13, new Rule_Elan_FD_Second(RegisterStatus, Config, 8, true) },
                    { 14, new Rule_Elan_FE_First(RegisterStatus, Config, 192, false) },
                    { 15, new Rule_Elan_FF_First(RegisterStatus, Config) }
                };
            }
        }

        /// <summary>
        /// All sixteen keys map to Rule_Move_S, the same as in EM78P153K_NY8A054A. Each of them
        /// receives the move table, status map and config.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Key 15 is the last entry. Keys run contiguously from 0 with no gaps.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 1, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 2, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 3, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 4, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 5, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 6, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 7, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 8, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 9, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 10, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 11, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 12, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 13, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 14, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 15, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }
                };
            }
        }
    }
}
