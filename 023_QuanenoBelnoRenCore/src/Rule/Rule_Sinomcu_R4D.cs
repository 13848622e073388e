/*
 * A conversion rule whose Excuse passes the instruction to the base WriteMaskRSRegister with 0x00
 * and 0xFF and returns that result. Any exception thrown on the way becomes false.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Sinomcu_R4D : Abstract_ConvertRule
    {
        public Rule_Sinomcu_R4D(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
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
