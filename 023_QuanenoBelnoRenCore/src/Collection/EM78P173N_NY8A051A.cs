/*
 * Builds the rule tables used to convert between the EM78P173N and NY8A051A register sets. It
 * fills three lookup tables, RegisterR, RegisterF and RegisterS, each mapping a register number
 * from 0 to 15 to the IConvertRule that handles it. Each table is an expression-bodied property,
 * so every read builds a new dictionary and new rule objects. Those objects are made from the
 * MoveRegisterTable, RegisterStatus and Config members of AbstractConversionDefinition. Subclasses
 * replace single tables and inherit the rest, so an edit here also reaches every subclass that
 * does not override that table.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    // XIAO_H8/EM78P173N   ELAN_SMART/NY8A051A

    class EM78P173N_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// Forwards all three arguments unchanged to the base constructor and adds no state of its
        /// own. Every rule built below therefore works only from what the base class exposes as
        /// MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        internal EM78P173N_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Only keys 5 and 7 to 14 get Rule_Move_R, the one rule type here that receives
        /// MoveRegisterTable. Keys 0, 1, 2 and 6 get Rule_UnMove with 255, and keys 3, 4 and 15 get
        /// their own Elan rules, each with its own number and flag. No key outside 0 to 15 exists,
        /// so indexing the returned dictionary with, say, 16 throws KeyNotFoundException.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>
            {
                {0, new Rule_UnMove(RegisterStatus, Config, 255) },
                {1, new Rule_UnMove(RegisterStatus, Config, 255) },
                {2, new Rule_UnMove(RegisterStatus, Config, 255) },
                {3, new Rule_Elan_R3(RegisterStatus, Config, 127, false) },
                {4, new Rule_Elan_R4(RegisterStatus, Config, 192, true) },
                {5, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {6, new Rule_UnMove(RegisterStatus, Config, 255) },
                {7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {8, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {9, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {10, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {11, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {12, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {13, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {14, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {15, new Rule_Elan_RF(RegisterStatus, Config, 183, false) }
            };

        /// <summary>
        /// Keys 0 to 5 and 7 to 10 get Rule_Move_F. Key 6 gets Rule_UnMove with 255 and key 12 gets
        /// Rule_UnMove with 247. Keys 11, 13 and 15 get Elan rules built from RegisterStatus and
        /// Config alone, and key 14 gets Rule_Elan_FE_First with 247 and false. The NY8A051F and
        /// NY8A051H subclasses copy this table and change only that key-14 number.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>
            {
                {0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {3, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {5, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {6, new Rule_UnMove(RegisterStatus, Config, 255) },
                {7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {11, new Rule_Elan_FB_Third(RegisterStatus, Config) },
                {12, new Rule_UnMove(RegisterStatus, Config, 247) },
                {13, new Rule_Elan_FD_First(RegisterStatus, Config) },
                {14, new Rule_Elan_FE_First(RegisterStatus, Config, 247, false) },
                {15, new Rule_Elan_FF_First(RegisterStatus, Config) }
            };

        /// <summary>
        /// Every key from 0 to 15 gets its own Rule_Move_S instance, so no S register has special
        /// handling. All sixteen instances receive the same three base references.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>
            {
                {0, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {1, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {2, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {3, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {4, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {5, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {6, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {7, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {8, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {9, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {10, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {11, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {12, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {13, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {14, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {15, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }
            };
    }
}
