/*
 * Handles the NY8A052E pairing by deriving from EM78P173N_NY8A053E rather than the NY8A051A family
 * and overriding only RegisterR. Its RegisterF and RegisterS tables are whatever that base class
 * supplies.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    // XIAO_H8/EM78P173N   ELAN_SMART/NY8A052E

    class EM78P173N_NY8A052E : EM78P173N_NY8A053E
    {
        /// <summary>
        /// Forwards the three arguments unchanged through EM78P173N_NY8A053E and keeps nothing of
        /// its own.
        /// </summary>
        internal EM78P173N_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Compared with EM78P173N_NY8A051A's RegisterR, three entries differ here. Key 5 becomes
        /// Rule_UnMove with 207 instead of Rule_Move_R, key 14 becomes Rule_Elan_RE instead of
        /// Rule_Move_R, and key 15 passes 167 rather than 183. As a result only keys 7 to 13
        /// consult MoveRegisterTable.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>
            {
                {0, new Rule_UnMove(RegisterStatus, Config, 255) },
                {1, new Rule_UnMove(RegisterStatus, Config, 255) },
                {2, new Rule_UnMove(RegisterStatus, Config, 255) },
                {3, new Rule_Elan_R3(RegisterStatus, Config, 127, false) },
                {4, new Rule_Elan_R4(RegisterStatus, Config, 192, true) },
                {5, new Rule_UnMove(RegisterStatus, Config, 207) },
                {6, new Rule_UnMove(RegisterStatus, Config, 255) },
                {7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {8, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {9, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {10, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {11, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {12, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {13, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {14, new Rule_Elan_RE(RegisterStatus, Config) },
                {15, new Rule_Elan_RF(RegisterStatus, Config, 167, false) }
            };
    }
}
