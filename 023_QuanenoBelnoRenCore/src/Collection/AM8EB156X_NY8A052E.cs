/*
 * Derives from AM8EB156X_NY8A053E and overrides only the F group, inheriting the R and S tables
 * from that class. The constructor does nothing beyond passing its arguments on.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB156X_NY8A052E : AM8EB156X_NY8A053E
    {
        #region Constructor
        internal AM8EB156X_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Follows the pattern of the F table of AM8EB156X_NY8A051H, but index 0x05 is Rule_UnMove
        /// with 0x3F instead of Rule_Move_F. That leaves seven Rule_Move_F entries: 0x00 to 0x04,
        /// 0x07 and 0x08.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Entries 0x09, 0x0B, 0x0C and 0x0D receive 0xFF here, where AM8EB156X_NY8A051H
                // passes 0x3F, 0xF0, 0x3F and 0x3F. Entries 0x0E (0xF8) and 0x0F (0xE7) are
                // unchanged from it.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x05, new Rule_UnMove(RegisterStatus, Config, 0x3F)},
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0x09, new Rule_Alpha_F9(RegisterStatus, Config, 0xFF, false)},
                    {0x0A, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x0B, new Rule_Alpha_FB(RegisterStatus, Config, 0xFF, false)},
                    {0x0C, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x0D, new Rule_Alpha_FD(RegisterStatus, Config, 0xFF, false)},
                    {0x0E, new Rule_Alpha_FE(RegisterStatus, Config, 0xF8, false)},
                    {0x0F, new Rule_Alpha_FF(RegisterStatus, Config, 0xE7, false)}
                };
            }
        }
        #endregion
    }
}
