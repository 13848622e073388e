/*
 * Defines three rule tables, R, F and S, each mapping byte keys 0x00 through 0x0F to a conversion
 * rule built from the constructor's move register table, register status and config. It derives
 * directly from AbstractConversionDefinition rather than from the AM8EB151X_NY8A054 classes. Even
 * so, its R and F tables follow the same key layout as AM8EB151X_NY8A054D's and differ only in
 * some byte arguments. Only the move rules receive the move register table.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Unlike AM8EB151X_NY8A054D, this class also overrides RegisterS, so it supplies all three
    /// tables itself.
    /// </summary>
    internal class AM8EB151X_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Keeps no fields of its own; the arguments are forwarded unchanged to
        /// AbstractConversionDefinition.
        /// </summary>
        public AM8EB151X_NY8A056A(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Follows the same key-to-rule pattern as AM8EB151X_NY8A054D's R table, but with different
        /// bytes. Rule_Alpha_R3 gets 0x7F rather than 0x3F, key 0x06 is Rule_UnMove with 0x3F
        /// rather than 0xFF, and Rule_Alpha_RF gets 0x47 rather than 0x67. The table is rebuilt on
        /// every read.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>()
        {
            {0x00,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x01,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x02,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x03,new Rule_Alpha_R3(RegisterStatus,Config,0x7F,false)},
            {0x04,new Rule_Alpha_R4(RegisterStatus,Config,0xC0, true)},
            {0x05,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x06,new Rule_UnMove(RegisterStatus,Config,0x3F)},
            {0x07,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x08,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x09,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x0A,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x0B,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
            {0x0C,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x0D,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x0E,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
            {0x0F,new Rule_Alpha_RF(RegisterStatus,Config,0x47,false)},
        };

        /// <summary>
        /// Compared with AM8EB151X_NY8A054D's F table, keys 0x06, 0x09, 0x0C and 0x0D take 0xFF
        /// instead of 0x3F, and Rule_Alpha_FF takes 0xC7 instead of 0xE7. Key 0x0E keeps 0xF8, and
        /// the move-rule keys are the same.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>()
        {
            {0x00,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x01,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x02,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x03,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x04,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x05,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x06,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x07,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x08,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
            {0x09,new Rule_Alpha_F9(RegisterStatus,Config,0xFF,false)},
            {0x0A,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x0B,new Rule_Alpha_FB(RegisterStatus,Config,0xFF,false)},
            {0x0C,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x0D,new Rule_Alpha_FD(RegisterStatus,Config,0xFF,false)},
            {0x0E,new Rule_Alpha_FE(RegisterStatus,Config,0xF8,false)},
            {0x0F,new Rule_Alpha_FF(RegisterStatus,Config,0xC7,false)},
        };

        /// <summary>
        /// Thirteen keys, 0x00-0x05 and 0x09-0x0F, use Rule_Move_S with the move register table.
        /// Only 0x06, 0x07 and 0x08 are Rule_UnMove, and 0x07 is the only one given 0xFB instead of
        /// 0xFF. No Alpha rule appears in this table, and it too is recreated on each read.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>()
        {
            {0x00,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
            {0x01,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
            {0x02,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
            {0x03,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
            {0x04,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
            {0x05,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
            {0x06,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x07,new Rule_UnMove(RegisterStatus,Config,0xFB)},
            {0x08,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            {0x09,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
            {0x0A,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
            {0x0B,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
            {0x0C,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
            {0x0D,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
            {0x0E,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
            {0x0F,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
        };
    }
}
