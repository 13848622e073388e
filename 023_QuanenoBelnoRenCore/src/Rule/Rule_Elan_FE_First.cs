/*
 * Converts one instruction through the base WriteMaskFRegister at register 0x08, using the mask
 * and complement flag set once in the constructor, and turns any exception into false.
 */
using Quaneno.Tool.IO.HEX;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Elan_FE_First : Abstract_ConvertRule
    {
        protected byte Mask { get; }
        protected bool ComplementSet { get; }

        /// <summary>
        /// Without explicit arguments, the mask is 0xFF and complementSet is false.
        /// </summary>
        public Rule_Elan_FE_First(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0xFF, bool complementSet = false)
            : base(registerStatus, config)
        {
            this.Mask = mask;
            this.ComplementSet = complementSet;
        }
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return this.WriteMaskFRegister(instruction, 0x08, Mask, ComplementSet);
            }
            catch
            {
                return false;
            }
        }
    }
}
