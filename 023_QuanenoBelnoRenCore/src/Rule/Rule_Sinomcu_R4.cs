using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Rule to handle write to indirect address register
    /// </summary>
    class Rule_Sinomcu_R4 : Abstract_Rule_FSR
    {
        public Rule_Sinomcu_R4(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config) { }

        /// <summary>
        /// Excute rule
        /// </summary>
        /// <param name="instruction">Disassembly instruction object</param>
        /// <returns>Excution result</returns>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // Register 4 with mask 0b11000000 and complement true covers only bits 7 and 6.
                return WriteMaskRRegister(instruction, 4, 0b11000000, true, false);
            }
            catch
            {
                // An exception is reported as false rather than thrown.
                return false;
            }
        }
    }
}
