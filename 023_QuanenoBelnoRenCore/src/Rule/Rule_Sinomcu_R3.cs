using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Rule to handle write to status register
    /// </summary>
    class Rule_Sinomcu_R3 : Abstract_Rule_STATUS
    {
        /// <summary>
        /// Get read mask
        /// </summary>
        protected byte Mask { get; }

        /// <summary>
        /// Get should the complement of the bitwise mask is applied (To set zero)
        /// </summary>
        protected bool ComplementSet { get; }

        /// <summary>
        /// The default mask 0b1111111 has seven bits, so bit 7 is outside it unless a caller passes
        /// its own mask.
        /// </summary>
        public Rule_Sinomcu_R3(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0b1111111, bool complementSet = false) : base(registerStatus, config)
        {
            Mask = mask;
            ComplementSet = complementSet;
        }

        /// <summary>
        /// Excute rule
        /// </summary>
        /// <param name="instruction">Disassembly instruction object</param>
        /// <returns>Excution result</returns>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // Register number 3 is passed with the configured mask and flag. The last argument
                // is always false here.
                return WriteMaskRRegister(instruction, 3, Mask, ComplementSet, false);
            }
            catch
            {
                // Any exception becomes a false result, so the caller sees an unhandled
                // instruction instead of a crash.
                return false;
            }
        }
    }
}
