/*
 * Defines the rule tables that EM78P153K_NY8A052E builds on. RegisterR, RegisterF and RegisterS
 * each map the byte keys 0 to 15 to an IConvertRule built from the base's RegisterStatus and
 * Config, with MoveRegisterTable added for the Move rules. The tables are overrides, so a subclass
 * that replaces one of them, as EM78P153K_NY8A052E does with R and F, leaves the rest in force.
 * Every get constructs a new dictionary and new rule objects.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Left unsealed because EM78P153K_NY8A052E derives from it and inherits RegisterS unchanged.
    /// </summary>
    internal class EM78P153K_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Forwards its three arguments to AbstractConversionDefinition; EM78P153K_NY8A052E also
        /// reaches the base through this constructor.
        /// </summary>
        internal EM78P153K_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Key 5 maps to Rule_UnMove with 15 rather than to a move rule, so only keys 7 to 14 use
        /// Rule_Move_R. Keys 3, 4 and 15 keep the Elan rules with 127 and false, 192 and true, and
        /// 183 and false, and keys 0–2 and 6 use Rule_UnMove with 255.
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
                {15, new Rule_Elan_RF(RegisterStatus, Config, 183, false)}
            };

        /// <summary>
        /// Keys 5 and 6 both map to Rule_UnMove with 255. Keys 11 and 13 use the Second variants of
        /// the FB and FD rules with 136 and 8, each with true, where EM78P153K_NY8A051A uses the
        /// First variants without arguments. Key 12 passes 247 to Rule_UnMove rather than 55, while
        /// keys 14 and 15 match EM78P153K_NY8A051A.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF =>
            new Dictionary<byte, IConvertRule>
            {
                {0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {3, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {5, new Rule_UnMove(RegisterStatus, Config, 255)},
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

        /// <summary>
        /// Every key maps to Rule_Move_S. EM78P153K_NY8A052E does not override this property, so
        /// this table serves that class as well, and editing it changes both.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS =>
            new Dictionary<byte, IConvertRule>
            {
                {0, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {1, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {2, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {3, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {4, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {5, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {6, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {7, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {8, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {9, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {10, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {11, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {12, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {13, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {14, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {15, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)}
            };
    }
}
