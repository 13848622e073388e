/*
 * Keeps RegisterR from NY8A051A and RegisterF from NY8A051H, and rebuilds RegisterS so that all
 * three Rule_UnMove entries, at 0x06, 0x07 and 0x08, pass 0xFF. This removes the 127 at 0x06 that
 * it would otherwise inherit through J.
 */
using Quaneno.BelnoRen.Core.Rule;
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Last class in the chain A, B, H, J, L. Each table it exposes comes from the nearest class
    /// that overrides it.
    /// </summary>
    class AM8EB151X_NY8A051L : AM8EB151X_NY8A051J
    {
        /// <summary>
        /// Only forwards its arguments to the base chain.
        /// </summary>
        public AM8EB151X_NY8A051L(List<KeyValuePair<RegisterTypes, List<Byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Differs from J's RegisterS only at 0x06. Against NY8A051A's table, only 0x07 differs,
        /// where 0xFF replaces 0b11111011.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // The thirteen Rule_Move_S keys match every other RegisterS in the chain. The
                // table is rebuilt with new rule objects on each read.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x07, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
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
