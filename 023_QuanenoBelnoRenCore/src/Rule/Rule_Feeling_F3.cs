/*
 * Converts instructions on register 0x03 by handing them to WriteMaskFRegister with mask
 * 0b01111111 and false, and returns its result; any exception the helper throws makes Excuse
 * return false instead.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Feeling_F3 : Abstract_ConvertRule
    {
        public Rule_Feeling_F3(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config)
        {
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return this.WriteMaskFRegister(instruction, 0x03, 0b01111111, false);
            }
            catch
            {
                return false;
            }
        }
    }
}
