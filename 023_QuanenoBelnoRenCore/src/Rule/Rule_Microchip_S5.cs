/*
 * Converts an instruction by passing it to the base WriteMaskSFegister with bit position 5 and
 * this rule's mask and complement setting, and returns false if that call throws.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// This rule can convert to S5,z = z & not(mask) or z = z | mask
    /// </summary>
    internal class Rule_Microchip_S5 : Abstract_ConvertRule
    {
        protected byte Mask { get; }
        protected bool ComplementSet { get; }

        /// <summary>
        /// By default the mask is 0xFF and complementSet is false; both values are fixed for the
        /// rule's lifetime.
        /// </summary>
        public Rule_Microchip_S5(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0xFF, bool complementSet = false) : base(registerStatus, config)
        {
            Mask = mask;
            ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return WriteMaskSFegister(instruction, 5, Mask, ComplementSet);
            }
            catch
            {
                return false;
            }
        }
    }
}
