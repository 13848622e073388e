/*
 * Reuses the FM8PE54_NY8A051A definition and changes only the R table, so the F and S tables come
 * unchanged from that parent.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class FM8PE54_NY8A051C : FM8PE54_NY8A051A
    {
        /// <summary>
        /// Forwards all three arguments to the parent constructor and adds no state of its own.
        /// </summary>
        internal FM8PE54_NY8A051C(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }
        /// <summary>
        /// Matches the parent's R table slot for slot except slot 8. There, a plain Rule_UnMove
        /// with 0xD0 takes the place of Rule_Feeling_R8_Third with the same byte.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // As in the parent, each read builds a new dictionary and new rule objects.
            get => new Dictionary<byte, IConvertRule>()
        {
            {0, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {1, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {2, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {3, new Rule_Feeling_R3(RegisterStatus,Config, 0xFF, false)},
            {4, new Rule_Feeling_R4(RegisterStatus,Config, 0xC0, true)},
            {5, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            {6, new Rule_UnMove(RegisterStatus,Config, 0xFF) },
            {7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            {8, new Rule_UnMove(RegisterStatus,Config, 0xD0) },
            {9, new Rule_UnMove(RegisterStatus,Config, 0x3F) },
            {10, new Rule_UnMove(RegisterStatus,Config, 0x01)},
            {11, new Rule_UnMove(RegisterStatus,Config, 0xF0) },
            {12, new Rule_Feeling_RC(RegisterStatus,Config, 0x3F, false)},
            {13, new Rule_Feeling_RD(RegisterStatus,Config, 0x37, false)},
            {14, new Rule_Feeling_RE_Second(RegisterStatus,Config, 0x07, false)},
            {15, new Rule_Feeling_RF(RegisterStatus,Config, 0xB7, false)}
        };
        }
    }
}
