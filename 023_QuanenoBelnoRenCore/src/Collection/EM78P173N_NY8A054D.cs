/*
 * Takes RegisterF and RegisterS from EM78P173N_NY8A054A and replaces RegisterR with a copy. The
 * copy is identical except that key 0xF passes 0x27 to Rule_Elan_RF instead of 0x07.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// RegisterR is a full copy, so changes to the RegisterR of EM78P173N_NY8A054A do not reach
    /// this class, while changes to its other two tables do.
    /// </summary>
    internal class EM78P173N_NY8A054D : EM78P173N_NY8A054A
    {
        /// <summary>
        /// Holds no state. The arguments go through EM78P173N_NY8A054A to
        /// AbstractConversionDefinition.
        /// </summary>
        internal EM78P173N_NY8A054D(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {

        }

        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // The table is built anew on each read, so every caller gets its own dictionary
                // and its own rule instances. As in the parent table, all keys 0x0–0xF are
                // present.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x0, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x1, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x2, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x3, new Rule_Elan_R3(RegisterStatus,this.Config,0x3F, false) },
                    { 0x4, new Rule_Elan_R4(RegisterStatus,this.Config,0xC0,true) },
                    { 0x5, new Rule_UnMove(RegisterStatus, this.Config, 0x0F) },
                    { 0x6, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x7, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x8, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x9, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xA, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xB, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xC, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xD, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xE, new Rule_Elan_RE(RegisterStatus, this.Config) },
                    { 0xF, new Rule_Elan_RF(RegisterStatus, this.Config, 0x27, false) }
                };

            }
        }
    }
}
