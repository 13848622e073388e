/*
 * Converts instructions on register 0x0A through WriteMaskRRegister, passing two mask and flag
 * pairs, 0x01 with false and 0x06 with true, and false as the final argument. The helper's result
 * is returned, and any exception becomes false.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Feeling_RA : Abstract_ConvertRule
    {
        public Rule_Feeling_RA(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config)
        {
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return this.WriteMaskRRegister(
                    instruction,
                    0x0A,
                    new List<Tuple<byte, bool>> 
                    {
                        Tuple.Create<byte, bool>(0x01, false),
                        Tuple.Create<byte, bool>(0x06, true)
                    },
                    false);
            }
            catch
            {
                return false;
            }
        }
    }
}
