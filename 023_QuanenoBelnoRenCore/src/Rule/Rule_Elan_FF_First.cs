/*
 * Converts one instruction through the base WriteMaskFRegister at register 0x0E, with the fixed
 * mask HEX_F8 and the complement flag set to true.
 */
using Quaneno.Tool.IO.HEX;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Elan_FF_First : Abstract_ConvertRule
    {
        public Rule_Elan_FF_First(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config) { }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return WriteMaskFRegister(instruction, 0x0E, HexDictionary.HEX_F8, true);
            }
            catch
            {
                // A thrown exception is reported as false rather than propagated.
                return false;
            }
        }
    }
}
