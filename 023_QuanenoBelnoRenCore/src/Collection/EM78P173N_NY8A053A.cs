/*
 * Overrides the RegisterR, RegisterF and RegisterS tables of AbstractConversionDefinition, each
 * mapping every key from 0x0 through 0xF to an IConvertRule. Every rule is built from the base's
 * RegisterStatus and Config, and the Rule_Move_* entries also receive MoveRegisterTable. Each
 * getter builds a new dictionary and new rule objects on every read, so nothing is cached.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// EM78P173N_NY8A053E inherits this class's RegisterR and RegisterS unchanged, so any edit to
    /// those two tables changes both classes.
    /// </summary>
    internal class EM78P173N_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Adds no state of its own and passes all three arguments unchanged to
        /// AbstractConversionDefinition.
        /// </summary>
        internal EM78P173N_NY8A053A(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) :base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Only Rule_Move_R, at the eight keys 0x7–0xE, also receives MoveRegisterTable. The other
        /// keys use Rule_UnMove or a per-key Rule_Elan_* rule, each with its own byte, and 0x4 is
        /// the only one passed true.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // A new dictionary is built on every read, so a caller that adds or removes
                // entries changes only its own copy.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x0, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x1, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x2, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x3, new Rule_Elan_R3(RegisterStatus,this.Config,0x7F, false) },
                    { 0x4, new Rule_Elan_R4(RegisterStatus,this.Config,0xC0,true) },
                    { 0x5, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x6, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x7, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x8, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x9, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xA, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xB, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xC, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xD, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xE, new Rule_Move_R(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xF, new Rule_Elan_RF(RegisterStatus, this.Config, 0xB7, false) }
                };

            }
        }


        /// <summary>
        /// Nine keys (0x0–0x4 and 0x7–0xA) use Rule_Move_F, while 0x5, 0x6 and 0xC use Rule_UnMove
        /// with 0x0F, 0xFF and 0xF7. EM78P173N_NY8A053E overrides this with a copy that differs
        /// only at key 0xE.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Keys 0xB and 0xD both pass the value eight, written as 0x08 and 0x8, together
                // with true. Rule_Elan_FF_First at 0xF is the only Rule_Elan_* rule here that gets
                // no byte.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x0, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x1, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x2, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x3, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x4, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x5, new Rule_UnMove(RegisterStatus, this.Config, 0x0F) },
                    { 0x6, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x7, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x8, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x9, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xA, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xB, new Rule_Elan_FB_Second(RegisterStatus,this.Config, 0x08, true) },
                    { 0xC, new Rule_UnMove(RegisterStatus, this.Config, 0xF7) },
                    { 0xD, new Rule_Elan_FD_Second(RegisterStatus, this.Config, 0x8, true) },
                    { 0xE, new Rule_Elan_FE_First(RegisterStatus, this.Config, 0xF7, false) },
                    { 0xF, new Rule_Elan_FF_First(RegisterStatus, this.Config) },
                };
            }
        }

        /// <summary>
        /// All sixteen keys map to Rule_Move_S. EM78P173N_NY8A054A writes out the same table
        /// separately, so a change here does not reach it.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x0, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x1, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x2, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x3, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x4, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x5, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x6, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x7, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x8, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x9, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xA, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xB, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xC, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xD, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xE, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xF, new Rule_Move_S(MoveRegisterTable,RegisterStatus,this.Config)}
                };

            }
        }
    }
}
