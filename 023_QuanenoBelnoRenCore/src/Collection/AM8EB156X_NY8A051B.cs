/*
 * Specialises AM8EB156X_NY8A051A by replacing only the S group and keeping the inherited R and F
 * tables. The constructor forwards its arguments unchanged up the chain.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB156X_NY8A051B : AM8EB156X_NY8A051A
    {
        #region Constructor
        /// <summary>
        /// Adds no state, and everything is passed to the AM8EB156X_NY8A051A constructor.
        /// </summary>
        internal AM8EB156X_NY8A051B(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Matches the parent's S table except at 0x06, where Rule_UnMove receives 0x7F instead of
        /// 0xFF. Index 0x07 keeps 0xFB, and 0x09 to 0x0F still use Rule_Move_S.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // This table is built anew on each access, like the parent's tables.
                // AM8EB156X_NY8A051H inherits it unchanged, while AM8EB156X_NY8A051J and
                // AM8EB156X_NY8A051L replace it.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x03, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x04, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF)},
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0x7F)},
                    {0x07, new Rule_UnMove(RegisterStatus, Config, 0xFB)},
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
