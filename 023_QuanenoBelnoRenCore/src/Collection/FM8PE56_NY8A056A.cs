/*
 * Defines the full rule set for three register groups, R, F and S, each keyed 0 to 15, directly on
 * AbstractConversionDefinition. Each getter builds a new dictionary of new rule objects, all fed
 * the same move table, status map and config held by the base. Only the Rule_Move family receives
 * MoveRegisterTable; Rule_UnMove and the Rule_Feeling rules get the status map and config, plus a
 * byte argument for all but Rule_Feeling_F3. The S group is uniform, while R and F mix rule kinds
 * from index to index.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class FM8PE56_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Forwards its three arguments to AbstractConversionDefinition without keeping copies of
        /// its own.
        /// </summary>
        internal FM8PE56_NY8A056A(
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
                // Compared with FM8PE56_NY8A054D, each index uses the same kind of rule. The byte
                // arguments differ at R3, R9, RC and RD (0xFF here, 0x3F there) and at RF (0x87
                // here, 0x27 there). R7 is the only R entry that is given the move table.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R0
                    { 1, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R1
                    { 2, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R2
                    { 3, new Rule_Feeling_R3(RegisterStatus, Config, 0xFF, false) },          // R3
                    { 4, new Rule_Feeling_R4(RegisterStatus, Config, 0xC0, true) },           // R4
                    { 5, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R5
                    { 6, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R6
                    { 7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },          // R7
                    { 8, new Rule_Feeling_R8_Third(RegisterStatus, Config, 0xD0) },          // R8
                    { 9, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R9
                    { 10, new Rule_UnMove(RegisterStatus, Config, 0x03) },          // RA
                    { 11, new Rule_UnMove(RegisterStatus, Config, 0xFF) },          // RB
                    { 12, new Rule_Feeling_RC(RegisterStatus, Config, 0xFF, false) },          // RC
                    { 13, new Rule_Feeling_RD(RegisterStatus, Config, 0xFF, false) },          // RD
                    { 14, new Rule_Feeling_RE_Second(RegisterStatus, Config, 0x07, false) },          // RE
                    { 15, new Rule_Feeling_RF(RegisterStatus, Config, 0x87, false) },          // RF
                };
            }
        }
        /// <summary>
        /// In the F table, Rule_Move_F is the default. The exceptions are index 3, which uses
        /// Rule_Feeling_F3, and indexes 5 and 6, which use Rule_UnMove with byte 0xFF.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Like RegisterR, this returns a new dictionary on each read. A duplicate key in
                // this initializer would throw ArgumentException when the getter runs, not when
                // the class is compiled.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // F0
                    { 1 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // F1
                    { 2 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // F2
                    { 3 , new Rule_Feeling_F3(RegisterStatus, Config) },                     // F3
					{ 4 , new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },      // F4
					{ 5 , new Rule_UnMove(RegisterStatus, Config, 0xFF) },          // F5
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
        /// The S table maps all sixteen indexes to Rule_Move_S, and each of those rules receives
        /// the move table.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // The entries differ only by key. The dictionary holds exactly the indexes 0 to
                // 15, so removing a line leaves that S index with no rule at all.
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
