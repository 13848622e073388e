/*
 * Inherits RegisterR from NY8A051A and RegisterS from NY8A051B, and replaces RegisterF. The new
 * RegisterF is identical to NY8A051A's except for the numeric arguments of the Rule_Alpha_FE and
 * Rule_Alpha_FF entries.
 */
using Quaneno.BelnoRen.Core.Rule;
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// J derives from this class, and L derives from J. Neither overrides RegisterF, so this table
    /// is the one both of them use.
    /// </summary>
    class AM8EB151X_NY8A051H : AM8EB151X_NY8A051B
    {
        /// <summary>
        /// Only forwards its arguments to the base chain.
        /// </summary>
        public AM8EB151X_NY8A051H(List<KeyValuePair<RegisterTypes, List<Byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Keys 0x00 to 0x0D carry the same rule types and arguments as the parent's RegisterF.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Key 0x0E passes 0b11111000 instead of 0b11111100, and 0x0F passes 0b11100111
                // instead of 0b11110111. Both keep the false flag, and the table is rebuilt on
                // each read.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 255) },
                    {0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x09, new Rule_Alpha_F9(RegisterStatus, Config, 63, false) },
                    {0x0A, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x0B, new Rule_Alpha_FB(RegisterStatus, Config, 15, true) },
                    {0x0C, new Rule_UnMove(RegisterStatus, Config, 63) },
                    {0x0D, new Rule_Alpha_FD(RegisterStatus, Config, 63, false) },
                    {0x0E, new Rule_Alpha_FE(RegisterStatus, Config, 0b11111000, false) },
                    {0x0F, new Rule_Alpha_FF(RegisterStatus, Config, 0b11100111, false) }
                };
            }
        }
    }
}
