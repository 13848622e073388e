/*
 * Supplies two rule tables, R and F, each mapping every byte key from 0x00 to 0x0F to a conversion
 * rule object. Move rules receive the move register table, register status and config. Rule_UnMove
 * and the Rule_Alpha variants receive only status and config, plus a per-key byte and, for Alpha
 * rules, a boolean flag.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Overrides both tables of AM8EB151X_NY8A054A and nothing else, so every other inherited
    /// member stays as the base defines it.
    /// </summary>
    internal class AM8EB151X_NY8A054D : AM8EB151X_NY8A054A
    {
        /// <summary>
        /// Holds no state of its own: all three arguments go straight to the base constructor, and
        /// the tables reach them through MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        public AM8EB151X_NY8A054D(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Expression-bodied, so every read builds a new dictionary with new rule instances rather
        /// than returning a cached one. Keys 0x00-0x02 and 0x06 map to Rule_UnMove with 0xFF, and
        /// keys 0x05 and 0x07-0x0E map to Rule_Move_R. Rule_Alpha_R4 at 0x04 is the only entry
        /// passed true.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>()
        {
            {0x00,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x01,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x02,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x03,new Rule_Alpha_R3(RegisterStatus,Config,0x3F,false)},
            {0x04,new Rule_Alpha_R4(RegisterStatus,Config,0xC0, true)},
            {0x05,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x06,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x07,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x08,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x09,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x0A,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x0B,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x0C,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x0D,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x0E,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x0F,new Rule_Alpha_RF(RegisterStatus,Config,0x67,false)},
        };

        /// <summary>
        /// Also rebuilt on each read. Move rules cover 0x00-0x05, 0x07 and 0x08. Keys 0x06 and 0x0C
        /// are Rule_UnMove with 0x3F and 0x0A with 0xFF, while 0x09, 0x0B and 0x0D-0x0F get Alpha
        /// rules, all passed false.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>()
        {
            {0x00,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x01,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x02,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x03,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x04,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x05,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x06,new Rule_UnMove(RegisterStatus,Config,0x3F)},
            {0x07,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x08,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x09,new Rule_Alpha_F9(RegisterStatus,Config,0x3F,false)},
            {0x0A,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x0B,new Rule_Alpha_FB(RegisterStatus,Config,0xFF,false)},
            {0x0C,new Rule_UnMove(RegisterStatus,Config,0x3F)},
            {0x0D,new Rule_Alpha_FD(RegisterStatus,Config,0x3F,false)},
            {0x0E,new Rule_Alpha_FE(RegisterStatus,Config,0xF8,false)},
            {0x0F,new Rule_Alpha_FF(RegisterStatus,Config,0xE7,false)},
        };
    }
}
