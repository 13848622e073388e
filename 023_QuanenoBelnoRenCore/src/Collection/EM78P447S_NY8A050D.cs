/*
 * Supplies R, F and S rule tables by overriding AbstractConversionDefinition, each keyed by a
 * register byte. Every getter builds a new dictionary of rules from the base's RegisterStatus and
 * Config, and the Rule_Move_* rules also get MoveRegisterTable. The constructor only forwards its
 * arguments to the base. Compared with the EM78P173N definitions in this folder, this one
 * registers an extra R key, 63, moves more F registers, and uses the Second variants of the FE and
 * FF rules.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Conversion of ProType EM78P447S -> NY8A050D
    /// </summary>
    internal class EM78P447S_NY8A050D:AbstractConversionDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EM78P447S_NY8A050D"/> class.
        /// </summary>
        /// <param name="moveRegisterTable">The move register table.</param>
        /// <param name="registerStatus">The register status.</param>
        /// <param name="config">The config.</param>
        internal EM78P447S_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {

        }


        /// <summary>
        /// Gets the register R.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // A new dictionary holding seventeen fresh rules is built on each read.
            get
            {
                // This R table holds seventeen entries: keys 0–15 plus 63, which maps to
                // Rule_Elan_R3F, so keys 16 through 62 are absent. Rule_UnMove with 255 is used at
                // keys 0, 1, 2, 4 and 6. Key 3 passes 255, false to Rule_Elan_R3, and keys 5 and
                // 7–15 use Rule_Move_R with the shared MoveRegisterTable.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0, new Rule_UnMove(RegisterStatus,Config,255)},
                    {1, new Rule_UnMove(RegisterStatus,Config,255)},
                    {2, new Rule_UnMove(RegisterStatus,Config,255)},
                    {3, new Rule_Elan_R3(RegisterStatus,Config,255,false)},
                    {4, new Rule_UnMove(RegisterStatus,Config,255)},
                    {5, new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {6, new Rule_UnMove(RegisterStatus,Config,255)},
                    {7, new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {8, new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {9, new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {10,new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {11,new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {12,new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {13,new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {14,new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {15,new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {63,new Rule_Elan_R3F(RegisterStatus,Config)}
                };
            }
        }

        /// <summary>
        /// Gets the register F.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Rebuilt on each access, so no rule instance is shared between reads or with
            // RegisterR.
            get
            {
                // Rule_Move_F handles keys 0–5, 7–10, 12 and 13, and only key 6 uses Rule_UnMove
                // (255). Key 11 takes Rule_Elan_FB_Second with 240, false, where
                // EM78P173N_NY8A056A passes 8, true. Keys 14 and 15 use the Second variants of the
                // FE and FF rules, which take no extra arguments.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {1, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {2, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {3, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {4, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {5, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {6, new Rule_UnMove(RegisterStatus,Config,255)},
                    {7, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {8, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {9, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {10,new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {11,new Rule_Elan_FB_Second(RegisterStatus,Config,240,false)},
                    {12,new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {13,new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {14,new Rule_Elan_FE_Second(RegisterStatus,Config)},
                    {15,new Rule_Elan_FF_Second(RegisterStatus,Config)}
                };
            }
        }

        /// <summary>
        /// Gets the register S.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // Allocates sixteen new Rule_Move_S objects per read.
            get
            {
                // This is the same S mapping as in EM78P173N_NY8A056A: keys 0–15 all go to
                // Rule_Move_S built with MoveRegisterTable, so no S register gets a special case.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0, new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {1, new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {2, new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {3, new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {4, new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {5, new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {6, new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {7, new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {8, new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {9, new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {10,new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {11,new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {12,new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {13,new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {14,new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)},
                    {15,new Rule_Move_S(this.MoveRegisterTable,RegisterStatus,Config)}
                };
            }
        }
    }
}
