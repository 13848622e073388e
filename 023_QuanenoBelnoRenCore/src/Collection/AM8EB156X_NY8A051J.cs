/*
 * Extends AM8EB156X_NY8A051H with a new S group. It keeps the R table from AM8EB156X_NY8A051A and
 * the F table from AM8EB156X_NY8A051H. The constructor adds nothing and passes everything to the
 * base.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB156X_NY8A051J : AM8EB156X_NY8A051H
    {
        #region Constructor
        internal AM8EB156X_NY8A051J(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Compared with the S table of AM8EB156X_NY8A051B, index 0x00 now passes 0xF7 instead of
        /// 0xFF, and 0x07 passes 0xFF instead of 0xFB. Index 0x06 keeps 0x7F.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // As in the parent tables, 0x00 to 0x08 are Rule_UnMove entries and 0x09 to 0x0F
                // use Rule_Move_S with the move table. A new set of rule objects is made on every
                // read. AM8EB156X_NY8A051L overrides this table again.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_UnMove(RegisterStatus, Config, 0xF7)},
                    {0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x03, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x04, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0x7F)},
                    {0x07, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x08, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)}
                };
            }
        }
        #endregion
    }
}
