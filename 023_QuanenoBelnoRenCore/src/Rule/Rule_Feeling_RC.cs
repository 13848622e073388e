/*
 * Converts instructions on register 0x0C through WriteMaskRFegister, using the mask and complement
 * flag fixed at construction, which default to 0b11111111 and false. Any exception the helper
 * throws makes Excuse return false.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Feeling_RC : Abstract_ConvertRule
    {
        protected byte Mask { get; }

        protected bool ComplementSet { get; }

        public Rule_Feeling_RC(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0b11111111, bool complementSet = false)
            : base(registerStatus, config)
        {
            this.Mask = mask;
            this.ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return this.WriteMaskRFegister(instruction, 0x0C, this.Mask, this.ComplementSet);
            }
            catch
            {
                return false;
            }
        }

    }
}
