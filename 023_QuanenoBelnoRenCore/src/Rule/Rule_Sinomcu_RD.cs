/*
 * Converts instructions addressed to register 0x0c through the inherited WriteMaskRRegister
 * helper, unlike the RC rule's WriteMaskRFegister. It uses a mask (default 0xff) and a complement
 * flag set at construction.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Sinomcu File Register
    /// </summary>
    internal class Rule_Sinomcu_RD: Abstract_ConvertRule
    {
        protected byte Mask { get;}

        protected bool ComplementSet { get;}

        public Rule_Sinomcu_RD(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0xff, bool complementSet = false) : base(registerStatus, config)
        {
            Mask = mask;
            ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return WriteMaskRRegister(instruction, 0x0c, Mask, ComplementSet, false);
            }
            catch
            {
                // Exceptions are swallowed, and false means this rule did not convert the
                // instruction.
                return false;
            }
        }
    }
}
