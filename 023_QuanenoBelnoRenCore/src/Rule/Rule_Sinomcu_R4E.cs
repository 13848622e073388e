/*
 * Excuse hands the instruction to WriteMaskRSRegister with 0x00 and 0xFF and returns its result.
 * Any exception is caught and reported as false instead of being propagated.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Sinomcu_R4E : Abstract_ConvertRule
    {
        public Rule_Sinomcu_R4E(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
          : base(registerStatus, config)
        {
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return WriteMaskRSRegister(instruction, 0x00, 0xFF);
            }
            catch
            {
                return false;
            }
        }
    }
}
