/*
 * Maps each key 0 through 15 to a conversion rule in three tables, R, F and S, which override the
 * base class's table properties of the same names. Each table is a getter that builds a new
 * dictionary and new rule objects on every read, so changes made to a returned dictionary do not
 * carry over to the next read. The Rule_Move_R, Rule_Move_F and Rule_Move_S rules receive
 * MoveRegisterTable along with RegisterStatus and Config. The other rules receive RegisterStatus,
 * Config and, except for Rule_Feeling_F3, a byte argument.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PE54_NY8A051C derives from this class and replaces only the R table, so it keeps the F
    /// and S tables defined here.
    /// </summary>
    internal class FM8PE54_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes all three arguments straight to the base constructor and keeps no extra state, so
        /// the tables below are built only from the base class's MoveRegisterTable, RegisterStatus
        /// and Config.
        /// </summary>
        internal FM8PE54_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }
        /// <summary>
        /// Slots 5 and 7 are the only Rule_Move_R entries in this table. Slots 3, 4, 8 and 12
        /// through 15 use dedicated feeling rules. The rest are Rule_UnMove, each with its own byte
        /// argument; for example, slot 10 gets 0x01.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR { get => new Dictionary<byte, IConvertRule>()
        {
            {0, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {1, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {2, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {3, new Rule_Feeling_R3(RegisterStatus,Config, 0xFF, false)},
            {4, new Rule_Feeling_R4(RegisterStatus, Config, 0xC0, true) },
            {5, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            {6, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            {8, new Rule_Feeling_R8_Third(RegisterStatus, Config, 0xD0) },
            {9, new Rule_UnMove(RegisterStatus,Config, 0x3F) },
            {10, new Rule_UnMove(RegisterStatus,Config, 0x01)},
            {11, new Rule_UnMove(RegisterStatus,Config, 0xF0) },
            {12, new Rule_Feeling_RC(RegisterStatus,Config, 0x3F, false) },
            {13, new Rule_Feeling_RD(RegisterStatus,Config, 0x37, false) },
            {14, new Rule_Feeling_RE_Second(RegisterStatus,Config, 0x07, false) },
            {15, new Rule_Feeling_RF(RegisterStatus,Config, 0xB7, false) }
        };
        }
        /// <summary>
        /// Every slot uses Rule_Move_F except two: slot 3 uses Rule_Feeling_F3, which takes no byte
        /// argument, and slot 6 is Rule_UnMove with 0xFF.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF { get => new Dictionary<byte, IConvertRule>()
        {
            {0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {3, new Rule_Feeling_F3(RegisterStatus, Config) },
            {4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {5, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {6, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
            {7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {11, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {12, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {13, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {14, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {15, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }
        };
        }
        /// <summary>
        /// All sixteen slots get an identical Rule_Move_S, so no key in this table is treated
        /// differently from another.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS { get => new Dictionary<byte, IConvertRule>()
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
}
