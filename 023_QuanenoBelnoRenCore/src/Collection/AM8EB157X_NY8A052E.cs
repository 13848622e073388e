/*
 * Defines three sixteen-entry rule tables, R, F and S, keyed by the bytes 0x00 to 0x0F, and
 * overrides those of its parent AM8EB157X_NY8A053E. Each getter builds new rule objects on every
 * read, and all of them share one RegisterStatus map and one Config. The Move_R, Move_F and Move_S
 * rules also receive MoveRegisterTable. The tables follow the same layout as AM8EB157X_NY8A053A
 * and differ from it only in four byte arguments and two S entries.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB157X_NY8A052E:AM8EB157X_NY8A053E
    {
        /// <summary>
        /// Holds no state of its own; the move table, status map and config all pass unchanged to
        /// the AM8EB157X_NY8A053E constructor.
        /// </summary>
        public AM8EB157X_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Keys 0x07 through 0x0E map to Rule_Move_R and the rest to rules that take a byte.
        /// Compared with AM8EB157X_NY8A053A, only key 0x04 changes: its Rule_Alpha_R4 gets 0xBF
        /// rather than 0xFF.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // The collection initializer calls Add for each pair, so a duplicated key throws
                // ArgumentException the first time the property is read, not at construction.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x03, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x04, new Rule_Alpha_R4(RegisterStatus, Config, 0xBF) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0F, new Rule_Alpha_RF(RegisterStatus, Config, 0x47) },
                };
            }
        }

        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Seven keys (0x00 to 0x04, 0x07 and 0x08) use Rule_Move_F, and the others take a
                // byte. Three of those bytes differ from AM8EB157X_NY8A053A: 0x05 gets 0x3F (0x0F
                // there), 0x0E gets 0xF8 (0xFC there), and 0x0F gets 0x47 (0x57 there).
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x09, new Rule_Alpha_F9(RegisterStatus, Config, 0xFF) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x0B, new Rule_Alpha_FB(RegisterStatus, Config, 0xFF) },
                    { 0x0C, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x0D, new Rule_Alpha_FD(RegisterStatus, Config, 0xFF) },
                    { 0x0E, new Rule_Alpha_FE(RegisterStatus, Config, 0xF8) },
                    { 0x0F, new Rule_Alpha_FF(RegisterStatus, Config, 0x47) },
                };
            }
        }

        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Keys 0x0A and 0x0C are Rule_UnMove here, with 0xF8 and 0xFF. At those keys
                // AM8EB157X_NY8A053A uses Rule_Move_S, and AM8EB157X_NY8A051J uses Alpha_SA and
                // Alpha_SC with the same bytes. That leaves five keys here that receive
                // MoveRegisterTable: 0x09, 0x0B, 0x0D, 0x0E and 0x0F.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x03, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x04, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x08, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config, 0xF8) },
                    { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0C, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }
    }
}
