/*
 * Derives from AM8EB156X_NY8A051J and again swaps out just the S group. R comes from
 * AM8EB156X_NY8A051A and F from AM8EB156X_NY8A051H. Construction forwards all arguments unchanged.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB156X_NY8A051L : AM8EB156X_NY8A051J
    {
        #region Constructor
        internal AM8EB156X_NY8A051L(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Differs from the S table of AM8EB156X_NY8A051J only at 0x06, which goes back to 0xFF.
        /// Among the Rule_UnMove entries, 0x00 with 0xF7 is now the only one whose argument is not
        /// 0xFF.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Each read creates new rule objects from the base members. The sixteen keys 0x00
                // to 0x0F must stay unique, or the initializer throws when the getter runs.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_UnMove(RegisterStatus, Config, 0xF7)},
                    {0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x03, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x04, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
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
