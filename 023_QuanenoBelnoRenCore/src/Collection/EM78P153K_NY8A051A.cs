/*
 * Supplies one set of register rule tables for AbstractConversionDefinition. RegisterR, RegisterF
 * and RegisterS each map the byte keys 0 through 15 to an IConvertRule. Every rule is built from
 * the RegisterStatus and Config the base exposes, and the Move rules also receive
 * MoveRegisterTable, so all three tables work on the state handed to the constructor. Each
 * property body is an expression that runs on every get, so each access yields a fresh dictionary
 * holding fresh rule objects.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class EM78P153K_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// Keeps no state of its own and forwards all three arguments unchanged to the base
        /// constructor; the tables below reach that state only through the base's
        /// MoveRegisterTable, RegisterStatus and Config members.
        /// </summary>
        internal EM78P153K_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Keys 0–2 and 6 map to Rule_UnMove with 255, keys 5 and 7–14 to Rule_Move_R, and keys 3,
        /// 4 and 15 to the Elan rules, each with its own constant and flag. Key 5 is the one entry
        /// that differs from EM78P153K_NY8A053A, which uses Rule_UnMove with 15 there. Because the
        /// table is built by a collection initializer, listing a key twice compiles but throws
        /// ArgumentException on every read of this property.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR =>
            new Dictionary<byte, IConvertRule>
            {
                {0, new Rule_UnMove(RegisterStatus, Config, 255)},
                {1, new Rule_UnMove(RegisterStatus, Config, 255)},
                {2, new Rule_UnMove(RegisterStatus, Config, 255)},
                {3, new Rule_Elan_R3(RegisterStatus, Config, 127, false)},
                {4, new Rule_Elan_R4(RegisterStatus, Config, 192, true)},
                {5, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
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
        /// Every key except 6 and 11–15 maps to Rule_Move_F; key 6 is Rule_UnMove with 255 and key
        /// 12 is Rule_UnMove with 55. Keys 11 and 13 use the First variants of the FB and FD rules,
        /// which take no constant or flag, while key 14 passes 192 and false to Rule_Elan_FE_First.
        /// Editing a dictionary returned here has no lasting effect, since the next read builds a
        /// new one.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF =>
            new Dictionary<byte, IConvertRule>
            {
                {0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {3, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {5, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {6, new Rule_UnMove(RegisterStatus, Config, 255)},
                {7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                {11, new Rule_Elan_FB_First(RegisterStatus, Config)},
                {12, new Rule_UnMove(RegisterStatus, Config, 55)},
                {13, new Rule_Elan_FD_First(RegisterStatus, Config)},
                {14, new Rule_Elan_FE_First(RegisterStatus, Config, 192, false)},
                {15, new Rule_Elan_FF_First(RegisterStatus, Config)}
            };

        /// <summary>
        /// All sixteen keys map to Rule_Move_S, so no S position is handled by an UnMove or Elan
        /// rule; the table matches the one in EM78P153K_NY8A053A entry for entry.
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
