/*
 * Converts one instruction through the base WriteMaskFRegister at register 0x0C, using a single
 * mask and complement flag that are fixed when the rule is constructed.
 */
using Quaneno.Tool.IO.HEX;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Elan_FD_Second : Abstract_ConvertRule
    {
        protected byte Mask { get; }
        protected bool ComplementSet { get; }

        /// <summary>
        /// Callers that leave out the optional arguments get mask 0xFF and complementSet false.
        /// </summary>
        public Rule_Elan_FD_Second(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0xFF, bool complementSet = false)
            : base(registerStatus, config) 
        {
            this.Mask = mask;
            this.ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return this.WriteMaskFRegister(instruction, 0x0C,
                    Mask, ComplementSet);
            }
            catch
            {
                // A thrown exception is reported as false.
                return false;
            }
        }
    }
}
