/*
 * Converts instructions addressed to register 0x0c through the inherited WriteMaskRFegister
 * helper, using a bit mask (default 0xff) and a complement flag that are both fixed at
 * construction.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Sinomcu File Register
    /// </summary>
    internal class Rule_Sinomcu_RC : Abstract_ConvertRule
    {

        protected byte Mask { get;}
        protected bool ComplementSet { get;}

        public Rule_Sinomcu_RC(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0xff, bool complementSet = false) : base(registerStatus, config)
        {
            this.Mask = mask;
            this.ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return WriteMaskRFegister(instruction, 0x0c, Mask, ComplementSet);
            }
            catch
            {
                // Any exception from the helper is swallowed and reported as not converted, so the
                // caller sees the rule as not handling this instruction.
                return false;
            }
        }
    }
}
