/*
 * Converts instructions on register 0x0F through WriteMaskRRegister with the constructor's mask
 * and complement flag, which default to 0b11111111 and false, and builds on Abstract_Rule_INTF
 * instead of Abstract_ConvertRule. Any exception makes Excuse return false.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Feeling_RF : Abstract_Rule_INTF
    {
        protected byte Mask { get; }

        protected bool ComplementSet { get; }

        public Rule_Feeling_RF(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0b11111111, bool complementSet = false)
            : base(registerStatus, config)
        {
            this.Mask = mask;
            this.ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return this.WriteMaskRRegister(instruction, 0x0F, this.Mask, this.ComplementSet, false);
            }
            catch
            {
                return false;
            }
        }
    }
}
