/*
 * Reuses RegisterR and RegisterF from NY8A051A and rebuilds only RegisterS, where key 0x06 now
 * passes 127 to Rule_UnMove instead of 0xFF. Every other entry matches the parent table.
 */
using Quaneno.BelnoRen.Core.Rule;
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// NY8A051H derives from this class and does not override RegisterS. The 127 at 0x06 and the
    /// 0b11111011 at 0x07 therefore also apply to H, until J replaces the table.
    /// </summary>
    class AM8EB151X_NY8A051B : AM8EB151X_NY8A051A
    {
        /// <summary>
        /// Only forwards its arguments. All state lives in the base chain.
        /// </summary>
        public AM8EB151X_NY8A051B(List<KeyValuePair<RegisterTypes, List<Byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Keys 0x00 to 0x05 and 0x09 to 0x0F stay Rule_Move_S with the inherited move-register
        /// table, exactly as in the parent.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Like the parent's tables, this one is rebuilt with fresh rule objects on each
                // get.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 127) },
                    {0x07, new Rule_UnMove(RegisterStatus, Config, 0b11111011) },
                    {0x08, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }
                };
            }
        }
    }
}
