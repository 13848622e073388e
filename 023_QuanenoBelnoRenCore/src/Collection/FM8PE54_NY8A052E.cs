/*
 * Defines the R and F tables for a definition built on FM8PE54_NY8A053A, while the S table is
 * taken from that parent as is. Compared with the FM8PE54_NY8A051A tables, R slot 5 becomes
 * Rule_UnMove, several R slots get 0xFF as their byte argument, and F slot 5 becomes Rule_UnMove
 * with 0x3F. Both getters create new dictionaries and rule objects each time they are read.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class FM8PE54_NY8A052E : FM8PE54_NY8A053A
    {
        /// <summary>
        /// Forwards its arguments unchanged to the FM8PE54_NY8A053A constructor.
        /// </summary>
        internal FM8PE54_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }
        /// <summary>
        /// Slot 7 is the only Rule_Move_R entry here. Slots 9, 11, 12 and 13 take 0xFF where
        /// FM8PE54_NY8A051A uses 0x3F, 0xF0, 0x3F and 0x37, and slot 15 takes 0xA7 instead of 0xB7.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR { get => new Dictionary<byte, IConvertRule>()
        {
            {0, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {1, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {2, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {3, new Rule_Feeling_R3(RegisterStatus,Config, 0xFF, false)},
            {4, new Rule_Feeling_R4(RegisterStatus,Config, 0xC0, true)},
            {5, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {6, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            {8, new Rule_Feeling_R8_Third(RegisterStatus, Config, 0xD0) },
            {9, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {10, new Rule_UnMove(RegisterStatus,Config, 0x01)},
            {11, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {12, new Rule_Feeling_RC(RegisterStatus,Config, 0xFF, false)},
            {13, new Rule_Feeling_RD(RegisterStatus,Config, 0xFF, false)},
            {14, new Rule_Feeling_RE_Second(RegisterStatus,Config, 0x07, false)},
            {15, new Rule_Feeling_RF(RegisterStatus,Config, 0xA7, false)}
        };
        }
        /// <summary>
        /// Slot 5 is the only difference from the FM8PE54_NY8A051A F table: it becomes Rule_UnMove
        /// with 0x3F. As a result, slots 3, 5 and 6 are the only ones not using Rule_Move_F.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF { get => new Dictionary<byte, IConvertRule>()
        {
            {0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {3, new Rule_Feeling_F3(RegisterStatus, Config) },
            {4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            {5, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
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
    }
}
