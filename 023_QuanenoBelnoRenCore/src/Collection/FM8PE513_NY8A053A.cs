/*
 * Supplies RegisterR, RegisterF and RegisterS rule tables keyed 0x0 through 0xF, each entry built
 * from the base's MoveRegisterTable, RegisterStatus and Config. The constructor hands its
 * arguments to AbstractConversionDefinition, and the three properties rebuild their dictionaries
 * on every read. FM8PE513_NY8A052E derives from this class and overrides only RegisterR, so the
 * RegisterF and RegisterS defined here serve both classes.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Set against FM8PE513_NY8A051A, this RegisterR passes 0b1111_1111 at keys 0x9, 0xB, 0xC and
    /// 0xD, and the other two tables are the same.
    /// </summary>
    internal class FM8PE513_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// No validation happens here. The references go straight to the base, and the rules below
        /// read them back through the base's properties rather than through these parameters.
        /// </summary>
        internal FM8PE513_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Rule_Feeling_R3 gets false and Rule_Feeling_R4 gets true as the last argument. The R8
        /// and RE rules take no byte argument. Keys 0x0 to 0x2, 0x6, 0x9 and 0xB all pass
        /// 0b1111_1111 to Rule_UnMove, while 0xA passes 0b0000_0011. A repeated key would make the
        /// initializer's Add throw ArgumentException at read time.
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
                { 0xF, new Rule_Feeling_RF(RegisterStatus,Config, 0b1011_0111, false) },
            };

        /// <summary>
        /// Only keys 0x3 and 0x6 avoid Rule_Move_F: 0x3 uses Rule_Feeling_F3, which gets no move
        /// table, and 0x6 uses Rule_UnMove with 0b0011_1111.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>()
            {
                { 0x0, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                { 0x1, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                { 0x2, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                { 0x3, new Rule_Feeling_F3(RegisterStatus,Config) },
                { 0x4, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                { 0x5, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                { 0x6, new Rule_UnMove(RegisterStatus,Config, 0b0011_1111) },
                { 0x7, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                { 0x8, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                { 0x9, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                { 0xA, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                { 0xB, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                { 0xC, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                { 0xD, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                { 0xE, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                { 0xF, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
            };

        /// <summary>
        /// Each key maps to its own Rule_Move_S built with the same three arguments. A byte outside
        /// 0x0 to 0xF has no entry in this table.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>()
            {
                { 0x0, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0x1, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0x2, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0x3, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0x4, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0x5, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0x6, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0x7, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0x8, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0x9, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0xA, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0xB, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0xC, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0xD, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0xE, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                { 0xF, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
            };
    }
}
