/*
 * Converts one instruction through the base WriteMaskFRegister at register 0x08, the same register
 * Rule_Elan_FE_First uses, but with the form of the call that takes an ordered list of
 * byte-and-flag pairs.
 */
using Quaneno.Tool.IO.HEX;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Elan_FE_Fourth : Abstract_ConvertRule
    {
        public Rule_Elan_FE_Fourth(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config) { }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // HEX_2F is paired with true and HEX_AF with false, in that order.
                return WriteMaskFRegister(instruction, 0x08,
                    new List<System.Tuple<byte, bool>>
                {
                    System.Tuple.Create(HexDictionary.HEX_2F, true),
                    System.Tuple.Create(HexDictionary.HEX_AF, false)
                });
            }
            catch
            {
                return false;
            }
        }
    }
}
