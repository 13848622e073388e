/*
 * Reuses the conversion tables of AM8EB151X_NY8A053A and swaps in a different RegisterF. RegisterR
 * and RegisterS come unchanged from the parent, while reads of RegisterF return this class's
 * rules.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB151X_NY8A053E : AM8EB151X_NY8A053A
    {
        /// <summary>
        /// Passes its arguments through the parent constructor unchanged and adds no state.
        /// </summary>
        public AM8EB151X_NY8A053E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Matches the parent's RegisterF entry for entry except at two keys: 0x0E passes 0xf8
        /// instead of 0xfc, and 0x0F passes 0xe7 instead of 0xf7. As in the parent, each read
        /// builds a fresh dictionary and fresh rule objects.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>
        {
            {0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            // Multiplication capable index offset 
            {0x06, new Rule_UnMove(RegisterStatus, Config, 0xff)},
            {0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x09, new Rule_Alpha_F9(RegisterStatus, Config, 0xff)},
            {0x0A, new Rule_UnMove(RegisterStatus, Config, 0xff)},
            {0x0B, new Rule_Alpha_FB(RegisterStatus, Config, 0xff)},
            {0x0C, new Rule_UnMove(RegisterStatus, Config, 0xff)},
            {0x0D, new Rule_Alpha_FD(RegisterStatus, Config, 0xff)},
            {0x0E, new Rule_Alpha_FE(RegisterStatus, Config, 0xf8)},
            {0x0F, new Rule_Alpha_FF(RegisterStatus, Config, 0xe7)}
        };
    }
}
