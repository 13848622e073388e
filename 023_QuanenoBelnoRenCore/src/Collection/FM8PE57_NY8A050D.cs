/*
 * Supplies the R, F and S rule tables for this definition directly on
 * AbstractConversionDefinition. Each table is keyed 0 to 15 and is rebuilt with new rule objects
 * on every read. All rules share the base's status map and config, and the Rule_Move ones also
 * share the move table. The S table matches FM8PE56_NY8A056A entry for entry, while the R and F
 * tables differ from that class in which kind of rule serves certain indexes, not only in byte
 * arguments.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class FM8PE57_NY8A050D : AbstractConversionDefinition
    {
        /// <summary>
        /// Keeps nothing itself; the move table, status map and config are handed to the base and
        /// read back through its properties whenever a table is built.
        /// </summary>
        internal FM8PE57_NY8A050D(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config)
            : base(
                  moveRegisterTable,
                  registerStatus,
                  config)
        {
        }

        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Compared with FM8PE56_NY8A056A, R5 and RD use Rule_Move_R instead of Rule_UnMove
                // and Rule_Feeling_RD, RC uses Rule_UnMove instead of Rule_Feeling_RC, and R4 gets
                // 0xFF with false rather than 0xC0 with true. Byte arguments also differ at R8
                // (0xD3 versus 0xD0), R9, RA, RB, RE and RF. Three entries here take the move
                // table: R5, R7 and RD.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R0
                    { 1, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R1
                    { 2, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R2
                    { 3, new Rule_Feeling_R3(RegisterStatus, Config, 0xFF, false) },          // R3
                    { 4, new Rule_Feeling_R4(RegisterStatus, Config, 0xFF, false) },          // R4
                    { 5, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },          // R5
                    { 6, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R6
                    { 7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },          // R7
                    { 8, new Rule_Feeling_R8_Third(RegisterStatus, Config, 0xD3) },          // R8
                    { 9, new Rule_UnMove(RegisterStatus, Config, 0x3F) },           // R9
                    { 10, new Rule_UnMove(RegisterStatus, Config, 0x07) },           // RA
                    { 11, new Rule_UnMove(RegisterStatus, Config, 0xF0) },          // RB
                    { 12, new Rule_UnMove(RegisterStatus, Config, 0x3F) },          // RC
                    { 13, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },          // RD
                    { 14, new Rule_Feeling_RE_Second(RegisterStatus, Config, 0x05, false) },          // RE
                    { 15, new Rule_Feeling_RF(RegisterStatus, Config, 0xFD, false) },          // RF
                };
            }
        }
        /// <summary>
        /// In the F table, only F3 (Rule_Feeling_F3) and F6 (Rule_UnMove, 0xFF) depart from
        /// Rule_Move_F. F5 is a moving rule here, whereas FM8PE56_NY8A056A gives it Rule_UnMove.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // The rule at index 3 is built without a byte argument and without the move table,
                // unlike its neighbours.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // F0
                    { 1 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // F1
                    { 2 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // F2
                    { 3 , new Rule_Feeling_F3(RegisterStatus, Config) },                     // F3
                    { 4 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // F4
                    { 5 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // F5
                    { 6 , new Rule_UnMove(RegisterStatus, Config, 0xFF) },          // F6
                    { 7 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // F7
                    { 8 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // F8
                    { 9 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // F9
                    { 10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // FA
                    { 11, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // FB
                    { 12, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // FC
                    { 13, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // FD
                    { 14, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // FE
                    { 15, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // FF
                };
            }
        }
        /// <summary>
        /// This S table is identical to the one in FM8PE56_NY8A056A, with Rule_Move_S for all
        /// sixteen indexes.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // None of these constructors receives its index. The sixteen instances are built
                // from identical arguments and differ only in the key they sit under.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // S0
                    { 1 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // S1
                    { 2 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // S2
                    { 3 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // S3
                    { 4 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // S4
                    { 5 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // S5
                    { 6 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // S6
                    { 7 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // S7
                    { 8 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // S8
                    { 9 , new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // S9
                    { 10, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // SA
                    { 11, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // SB
                    { 12, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // SC
                    { 13, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // SD
                    { 14, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // SE
                    { 15, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },      // SF
                };
            }
        }
    }
}
