/*
 * Derives from AM8EB156X_NY8A051B and replaces only the F group. It therefore takes the R table
 * from AM8EB156X_NY8A051A and the S table from AM8EB156X_NY8A051B. The constructor only forwards
 * its arguments.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB156X_NY8A051H : AM8EB156X_NY8A051B
    {
        #region Constructor
        internal AM8EB156X_NY8A051H(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Same layout as the F table of AM8EB156X_NY8A051A: Rule_Move_F at 0x00 to 0x05, 0x07 and
        /// 0x08, Rule_UnMove at 0x06, 0x0A and 0x0C, and Alpha rules at the other five indices.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // The table differs at 0x0E, where Rule_Alpha_FE gets 0xF8 instead of 0xFC, and at
                // 0x0F, where Rule_Alpha_FF gets 0xE7 instead of 0xF7. AM8EB156X_NY8A051J and
                // AM8EB156X_NY8A051L inherit this table.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x09, new Rule_Alpha_F9(RegisterStatus, Config, 0x3F, false)},
                    {0x0A, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x0B, new Rule_Alpha_FB(RegisterStatus, Config, 0xF0, false)},
                    {0x0C, new Rule_UnMove(RegisterStatus, Config, 0x3F)},
                    {0x0D, new Rule_Alpha_FD(RegisterStatus, Config, 0x3F, false)},
                    {0x0E, new Rule_Alpha_FE(RegisterStatus, Config, 0xF8, false)},
                    {0x0F, new Rule_Alpha_FF(RegisterStatus, Config, 0xE7, false)}
                };
            }
        }
        #endregion
    }
}
