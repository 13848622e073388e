/*
 * Derives from EM78P153K_NY8A053A, replaces its RegisterR and RegisterF tables and inherits
 * RegisterS, which maps every key 0–15 to Rule_Move_S. The constructor only forwards its
 * arguments, so the rules read the MoveRegisterTable, RegisterStatus and Config held further up
 * the base chain. Compared with the parent, just one entry differs in each overridden table.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class EM78P153K_NY8A052E : EM78P153K_NY8A053A
    {
        /// <summary>
        /// Adds no state; the parent constructor passes the same three arguments on to
        /// AbstractConversionDefinition.
        /// </summary>
        internal EM78P153K_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Same as the parent's RegisterR except key 15, where Rule_Elan_RF gets 167 instead of
        /// 183; key 5 stays Rule_UnMove with 15. The whole dictionary is rebuilt here rather than
        /// derived from base.RegisterR, so a later change to the parent's R table does not reach
        /// this class.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR =>
            new Dictionary<byte, IConvertRule>
            {
                {0, new Rule_UnMove(RegisterStatus, Config, 255)},
                {1, new Rule_UnMove(RegisterStatus, Config, 255)},
                {2, new Rule_UnMove(RegisterStatus, Config, 255)},
                {3, new Rule_Elan_R3(RegisterStatus, Config, 127, false)},
                {4, new Rule_Elan_R4(RegisterStatus, Config, 192, true)},
                {5, new Rule_UnMove(RegisterStatus, Config, 15)},
                {6, new Rule_UnMove(RegisterStatus, Config, 255)},
                {7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                {8, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                {9, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                {10, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                {11, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                {12, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                {13, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                {14, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                {15, new Rule_Elan_RF(RegisterStatus, Config, 167, false)}
            };
        

        /// <summary>
        /// Matches the parent's RegisterF except key 5, which passes 207 to Rule_UnMove where the
        /// parent passes 255. Keys 11 and 13 keep the Second variants with 136 and 8, each with
        /// true, and as in the R table, parent edits do not carry over.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF =>
            new Dictionary<byte, IConvertRule>
            {
                {0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {3, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {5, new Rule_UnMove(RegisterStatus, Config, 207)},
                {6, new Rule_UnMove(RegisterStatus, Config, 255)},
                {7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {11, new Rule_Elan_FB_Second(RegisterStatus, Config, 136, true)},
                {12, new Rule_UnMove(RegisterStatus, Config, 247)},
                {13, new Rule_Elan_FD_Second(RegisterStatus, Config, 8, true)},
                {14, new Rule_Elan_FE_First(RegisterStatus, Config, 192, false)},
                {15, new Rule_Elan_FF_First(RegisterStatus, Config)}
            };
    }
}
