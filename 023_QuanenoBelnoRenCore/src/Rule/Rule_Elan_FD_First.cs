/*
 * Converts one instruction through the base WriteMaskFRegister at register 0x0C with two ordered
 * byte-and-flag pairs; Rule_Elan_FD_Second targets the same register 0x0C through the single-mask
 * form of that call.
 */
using Quaneno.Tool.IO.HEX;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Elan_FD_First : Abstract_ConvertRule
    {
        public Rule_Elan_FD_First(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config) { }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return this.WriteMaskFRegister(instruction, 0x0C,
                    new List<System.Tuple<byte, bool>>
                {
                    System.Tuple.Create(HexDictionary.HEX_08, true),
                    System.Tuple.Create(HexDictionary.HEX_37, false)
                });
            }
            catch
            {
                // Exceptions raised during conversion become a false result instead of
                // propagating.
                return false;
            }
        }
    }
}
