/*
 * Overrides the register-S table of AM8EB157X_NY8A051J with one that differs in a single entry:
 * key 0x06 builds Rule_UnMove with 0xFF instead of 0x7F. The other keys, 0x00 through 0x0F, keep
 * the same rule types and bytes, and every other inherited member stays as the parent defines it.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB157X_NY8A051L : AM8EB157X_NY8A051J
    {
        /// <summary>
        /// Forwards its arguments to the AM8EB157X_NY8A051J constructor and adds nothing else.
        /// </summary>
        public AM8EB157X_NY8A051L(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Keys 0x00 to 0x08 hold UnMove rules, with 0x00 given 0xF7 and the rest 0xFF.
                // Keys 0x0A and 0x0C hold the Alpha_SA and Alpha_SC rules. The remaining five keys
                // hold Rule_Move_S, the only rules here given MoveRegisterTable.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xF7) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x03, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x04, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x08, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0A, new Rule_Alpha_SA(RegisterStatus, Config, 0xF8) },
                    { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0C, new Rule_Alpha_SC(RegisterStatus, Config, 0xFF) },
                    { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }
    }
}
