/*
 * Converts instructions addressed to register 0x0f via WriteMaskRRegister, with a mask (default
 * 0xff) and a complement flag set at construction. Unlike the other rules, its base class is
 * Abstract_Rule_INTF rather than Abstract_ConvertRule.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Sinomcu File Register
    /// </summary>
    internal class Rule_Sinomcu_RF: Abstract_Rule_INTF
    {
        protected byte Mask { get;}

        protected bool ComplementSet { get; }

        public Rule_Sinomcu_RF(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config,byte mask = 0xff ,bool complementSet = false) : base(registerStatus, config)
        {
            Mask = mask;
            ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return WriteMaskRRegister(instruction, 0x0f, Mask, ComplementSet, false);
            }
            catch
            {
                // Any exception yields false, leaving the instruction unconverted by this rule.
                return false;
            }
        }
    }
}
