/*
 * Converts instructions on register 0x0C through WriteMaskRRegister with the constructor's mask
 * and complement flag, which default to 0b11111111 and false, and with false as the last argument.
 * An exception from the helper makes Excuse return false.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Feeling_RD : Abstract_ConvertRule
    {
        protected byte Mask { get; }

        protected bool ComplementSet { get; }

        public Rule_Feeling_RD(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0b11111111, bool complementSet = false)
            : base(registerStatus, config)
        {
            this.Mask = mask;
            this.ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return this.WriteMaskRRegister(instruction, 0x0C, this.Mask, this.ComplementSet, false);
            }
            catch
            {
                return false;
            }
        }
    }
}
