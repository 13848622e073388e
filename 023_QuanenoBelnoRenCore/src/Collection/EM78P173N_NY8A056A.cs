/*
 * Supplies its own R, F and S rule tables by overriding all three in AbstractConversionDefinition.
 * Each table maps a byte key to an IConvertRule. Every rule is constructed from the RegisterStatus
 * and Config held by the base, and the Rule_Move_* rules also receive MoveRegisterTable. The
 * constructor does nothing beyond handing its three arguments to the base, so all behaviour
 * specific to this pairing lives in the three getters below.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Unlike EM78P447S_NY8A050D, the R table here stops at key 15, and the F table uses the First
    /// variants of the FE and FF rules rather than the Second ones.
    /// </summary>
    internal class EM78P173N_NY8A056A:AbstractConversionDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EM78P173N_NY8A056A"/> class.
        /// </summary>
        /// <param name="moveRegisterTable">The move register table.</param>
        /// <param name="registerStatus">The register status.</param>
        /// <param name="config">The config.</param>
        internal EM78P173N_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Gets the register R.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Returns a new dictionary on each read, so rule objects are not kept between reads
            // and any change a caller makes to the table is gone on the next read.
            get
            {
                // Keys 0 through 15, one entry each. Keys 0, 1, 2 and 6 use Rule_UnMove with 255,
                // and key 5 uses it with 15. Keys 3, 4, 14 and 15 go to Elan-specific rules, with
                // R3 and R4 taking opposite boolean flags. Only keys 7 through 13 are handled by
                // Rule_Move_R and so depend on MoveRegisterTable.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0, new Rule_UnMove(RegisterStatus,Config,255)},
                    {1, new Rule_UnMove(RegisterStatus,Config,255)},
                    {2, new Rule_UnMove(RegisterStatus,Config,255)},
                    {3, new Rule_Elan_R3(RegisterStatus,Config,127,false)},
                    {4, new Rule_Elan_R4(RegisterStatus,Config,192,true)},
                    {5, new Rule_UnMove(RegisterStatus,Config,15)},
                    {6, new Rule_UnMove(RegisterStatus,Config,255)},
                    {7, new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {8, new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {9, new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {10,new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {11,new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {12,new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {13,new Rule_Move_R(this.MoveRegisterTable,RegisterStatus,Config)},
                    {14,new Rule_Elan_RE(RegisterStatus,Config)},
                    {15,new Rule_Elan_RF(RegisterStatus,Config,135,false)}
                };
            }
        }

        /// <summary>
        /// Gets the register F.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Rebuilt on every access like RegisterR, so the F and R tables never share a rule
            // instance, even for the same key.
            get
            {
                // Rule_Move_F covers keys 0–4 and 7–10. Key 12 passes 247 to Rule_UnMove, whereas
                // key 12 in the R table moves. Keys 11 and 13 take Rule_Elan_FB_Second and
                // Rule_Elan_FD_Second with the same arguments (8, true), while key 14 uses
                // Rule_Elan_FE_First with 243, false.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {1, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {2, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {3, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {4, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {5, new Rule_UnMove(RegisterStatus,Config,15)},
                    {6, new Rule_UnMove(RegisterStatus,Config,255)},
                    {7, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {8, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {9, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {10,new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {11,new Rule_Elan_FB_Second(RegisterStatus,Config,8,true)},
                    {12,new Rule_UnMove(RegisterStatus,Config,247)},
                    {13,new Rule_Elan_FD_Second(RegisterStatus,Config,8,true)},
                    {14,new Rule_Elan_FE_First(RegisterStatus,Config,243,false)},
                    {15,new Rule_Elan_FF_First(RegisterStatus,Config)}
                };
            }
        }

        /// <summary>
        /// Gets the register S.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // Every read constructs sixteen new Rule_Move_S objects.
            get
            {
                // All sixteen keys, 0 through 15, map to Rule_Move_S, so every S register goes
                // through MoveRegisterTable with no per-key special case. Only the key differs
                // between entries.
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
