/*
 * Supplies three rule tables, RegisterR, RegisterF and RegisterS, each mapping the byte keys 0x0
 * through 0xF to a rule object. The constructor only forwards the move table, the status
 * dictionary and the config to AbstractConversionDefinition. The rules are then built from the
 * base's MoveRegisterTable, RegisterStatus and Config properties. Rule_Move_* entries also receive
 * MoveRegisterTable, while Rule_UnMove and Rule_Feeling_* entries receive only RegisterStatus and
 * Config. FM8PE513_NY8A051C derives from this class and replaces only RegisterR.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    
    /// <summary>
    /// RegisterF and RegisterS match FM8PE513_NY8A053A entry for entry, and RegisterR differs from
    /// it only in the byte argument at keys 0x9, 0xB, 0xC and 0xD.
    /// </summary>
    internal class FM8PE513_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes all three arguments on unchanged and makes no checks of its own. The move table
        /// is a list of pairs, so it keeps its order and may hold the same RegisterTypes more than
        /// once.
        /// </summary>
        internal FM8PE513_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Because the property is expression-bodied, every read builds a new dictionary and
        /// sixteen new rules, so state kept inside a rule does not carry over to the next read.
        /// Only keys 0x5 and 0x7 receive MoveRegisterTable. Keys must stay distinct, since the
        /// initializer's Add throws ArgumentException on a duplicate when the property is read, not
        /// at compile time.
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
                { 0x9, new Rule_UnMove(RegisterStatus,Config, 0b0011_1111) },
                { 0xA, new Rule_UnMove(RegisterStatus,Config, 0b0000_0011) },
                { 0xB, new Rule_UnMove(RegisterStatus,Config, 0b1111_0000) },
                { 0xC, new Rule_Feeling_RC(RegisterStatus,Config, 0b0011_1111, false) },
                { 0xD, new Rule_Feeling_RD(RegisterStatus,Config, 0b0011_0111, false) },
                { 0xE, new Rule_Feeling_RE_First(RegisterStatus,Config) },
                { 0xF, new Rule_Feeling_RF(RegisterStatus,Config, 0b1011_0111, false) },
            };

        /// <summary>
        /// Fourteen keys use Rule_Move_F. Only 0x3 (Rule_Feeling_F3) and 0x6 (Rule_UnMove with
        /// 0b0011_1111) differ.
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
        /// All sixteen keys get a separate Rule_Move_S with identical arguments, so every key from
        /// 0x0 to 0xF is handled alike.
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
