/*
 * Overrides the RegisterR, RegisterF and RegisterS tables of AbstractConversionDefinition, each
 * mapping every key from 0x0 to 0xF to an IConvertRule built from the base's RegisterStatus and
 * Config, with the Rule_Move_* entries also getting MoveRegisterTable. It follows the layout of
 * EM78P173N_NY8A053A but is a separate subclass, and several entries differ. Each getter returns a
 * fresh dictionary holding fresh rule objects. EM78P173N_NY8A054D derives from it and replaces
 * only RegisterR.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// RegisterF and RegisterS defined here are also used by EM78P173N_NY8A054D, which does not
    /// override them.
    /// </summary>
    internal class EM78P173N_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes all three arguments unchanged to the base and keeps no fields of its own.
        /// </summary>
        internal EM78P173N_NY8A054A(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Compared with EM78P173N_NY8A053A, key 0x3 passes 0x3F instead of 0x7F and key 0x5 uses
        /// 0x0F instead of 0xFF. Key 0xE gets Rule_Elan_RE instead of Rule_Move_R, which leaves the
        /// seven keys 0x7–0xD as moves, and key 0xF passes 0x07 instead of 0xB7.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // EM78P173N_NY8A054D overrides this property with a copy whose only difference is
                // the byte given to Rule_Elan_RF at key 0xF.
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
                    { 0xF, new Rule_Elan_RF(RegisterStatus, this.Config, 0x07, false) }
                };

            }
        }


        /// <summary>
        /// Differs from the EM78P173N_NY8A053A table at four keys: 0x6 (0x3F instead of 0xFF), 0xC
        /// (0x37 instead of 0xF7), 0xD (Rule_Elan_FD_First with no byte instead of
        /// Rule_Elan_FD_Second) and 0xE (0xD3 instead of 0xF7). The nine Rule_Move_F keys are the
        /// same.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Each read creates sixteen new rules, so no rule object returned here is reused
                // by a later read.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x0, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x1, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x2, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x3, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x4, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x5, new Rule_UnMove(RegisterStatus, this.Config, 0x0F) },
                    { 0x6, new Rule_UnMove(RegisterStatus, this.Config, 0x3F) },
                    { 0x7, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x8, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x9, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xA, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xB, new Rule_Elan_FB_Second(RegisterStatus,this.Config, 0x08, true) },
                    { 0xC, new Rule_UnMove(RegisterStatus, this.Config, 0x37) },
                    { 0xD, new Rule_Elan_FD_First(RegisterStatus, this.Config) },
                    { 0xE, new Rule_Elan_FE_First(RegisterStatus, this.Config, 0xD3, false) },
                    { 0xF, new Rule_Elan_FF_First(RegisterStatus, this.Config) },
                };
            }
        }

        /// <summary>
        /// All sixteen keys map to Rule_Move_S, the same as the EM78P173N_NY8A053A table, but the
        /// table is written out again rather than shared.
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
