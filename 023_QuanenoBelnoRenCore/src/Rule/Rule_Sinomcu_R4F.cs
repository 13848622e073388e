/*
 * Excuse hands the instruction to WriteMaskRSRegister and returns its result, turning any
 * exception into false. It differs from the R4D and R4E rules only in its first value, 0x03.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Sinomcu_R4F : Abstract_ConvertRule
    {
        public Rule_Sinomcu_R4F(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
          : base(registerStatus, config)
        {
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return WriteMaskRSRegister(instruction, 0x03, 0xFF);
            }
            catch
            {
                return false;
            }
        }
    }
}
