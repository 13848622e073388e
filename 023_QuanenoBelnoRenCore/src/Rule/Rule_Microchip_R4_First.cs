/*
 * Hands every instruction to WriteMaskRRegister for register 4 with mask 224 (binary 11100000) and
 * flag true, and reports false if that call throws.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Microchip_R4_First : Abstract_Rule_FSR
    {
        public Rule_Microchip_R4_First(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return WriteMaskRRegister(instruction, 4, (byte)224, true);
            }
            catch
            {
                return false;
            }
        }
    }
}
