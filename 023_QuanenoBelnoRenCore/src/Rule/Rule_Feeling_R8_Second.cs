/*
 * Converts an instruction on register 8 through WriteMaskRRegister using two masks: 192 (bits 7
 * and 6) paired with false and 31 (bits 0 to 4) paired with true.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    class Rule_Feeling_R8_Second : Abstract_ConvertRule
    {
        public Rule_Feeling_R8_Second(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {

        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return WriteMaskRRegister(instruction, 8, new List<Tuple<byte, bool>>{
                    Tuple.Create((byte)192, false),
                    Tuple.Create((byte)31, true)}
                , false);
            }
            catch
            {
                // An exception from the mask writer is reported as a failed conversion.
                return false;
            }
        }
    }
}
