/*
 * Provides a variant of FM8PE513_NY8A051A whose RegisterR table differs only at key 0x8, and
 * inherits RegisterF and RegisterS from that class unchanged.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class FM8PE513_NY8A051C : FM8PE513_NY8A051A
    {
        /// <summary>
        /// Forwards the arguments to FM8PE513_NY8A051A, which passes them on to
        /// AbstractConversionDefinition.
        /// </summary>
        internal FM8PE513_NY8A051C(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Every entry except 0x8 repeats the parent's table, byte arguments included, while 0x8
        /// uses Rule_Feeling_R8_Second where the parent uses Rule_Feeling_R8_First. Because this
        /// override replaces the whole dictionary, a later change to the parent's RegisterR does
        /// not reach this class unless it is repeated here.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>()
            {
                { 0x0, new Rule_UnMove(RegisterStatus,Config, 0b1111_1111) },
                { 0x1, new Rule_UnMove(RegisterStatus,Config, 0b1111_1111) },
                { 0x2, new Rule_UnMove(RegisterStatus,Config, 0b1111_1111) },
                { 0x3, new Rule_Feeling_R3(RegisterStatus,Config, 0b0111_1111, false) },
                { 0x4, new Rule_Feeling_R4(RegisterStatus,Config, 0b1100_0000, true) },
                { 0x5, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                { 0x6, new Rule_UnMove(RegisterStatus,Config, 0b1111_1111) },
                { 0x7, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
                { 0x8, new Rule_Feeling_R8_Second(RegisterStatus,Config) },
                { 0x9, new Rule_UnMove(RegisterStatus,Config, 0b0011_1111) },
                { 0xA, new Rule_UnMove(RegisterStatus,Config, 0b0000_0011) },
                { 0xB, new Rule_UnMove(RegisterStatus,Config, 0b1111_0000) },
                { 0xC, new Rule_Feeling_RC(RegisterStatus,Config, 0b0011_1111, false) },
                { 0xD, new Rule_Feeling_RD(RegisterStatus,Config, 0b0011_0111, false) },
                { 0xE, new Rule_Feeling_RE_First(RegisterStatus,Config) },
                { 0xF, new Rule_Feeling_RF(RegisterStatus,Config, 0b1011_0111, false) },
            };
    }
}
