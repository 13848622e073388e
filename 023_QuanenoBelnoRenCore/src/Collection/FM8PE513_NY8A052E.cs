/*
 * Provides a variant of FM8PE513_NY8A053A whose RegisterR table differs only in the byte argument
 * at key 0xF, keeping RegisterF and RegisterS from that parent.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class FM8PE513_NY8A052E : FM8PE513_NY8A053A
    {
        /// <summary>
        /// Forwards the arguments to FM8PE513_NY8A053A, which passes them on to
        /// AbstractConversionDefinition.
        /// </summary>
        internal FM8PE513_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// At key 0xF, Rule_Feeling_RF gets 0b1010_0111 where the parent passes 0b1011_0111, and
        /// every other key and argument repeats the parent. Since the whole dictionary is replaced,
        /// later edits to the parent's RegisterR are not picked up here.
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
                { 0x8, new Rule_Feeling_R8_First(RegisterStatus,Config) },
                { 0x9, new Rule_UnMove(RegisterStatus,Config, 0b1111_1111) },
                { 0xA, new Rule_UnMove(RegisterStatus,Config, 0b0000_0011) },
                { 0xB, new Rule_UnMove(RegisterStatus,Config, 0b1111_1111) },
                { 0xC, new Rule_Feeling_RC(RegisterStatus,Config, 0b1111_1111, false) },
                { 0xD, new Rule_Feeling_RD(RegisterStatus,Config, 0b1111_1111, false) },
                { 0xE, new Rule_Feeling_RE_First(RegisterStatus,Config) },
                { 0xF, new Rule_Feeling_RF(RegisterStatus,Config, 0b1010_0111, false) },
            };
    }
}
