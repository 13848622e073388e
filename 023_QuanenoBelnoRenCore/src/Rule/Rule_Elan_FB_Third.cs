/*
 * Converts one instruction by passing it to the base class's WriteMaskFRegister with register 0x0B
 * and an ordered list of two byte-and-flag pairs, and reports the result as a bool.
 */
using Quaneno.Tool.IO.HEX;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{    
    internal class Rule_Elan_FB_Third : Abstract_ConvertRule
    {
        public Rule_Elan_FB_Third(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config) { }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // The pairs go in the order written: HEX_08 with true, then HEX_F0 with false.
                return this.WriteMaskFRegister(instruction, 0x0B,
                    new List<System.Tuple<byte, bool>>
                {
                    System.Tuple.Create(HexDictionary.HEX_08, true),
                    System.Tuple.Create(HexDictionary.HEX_F0, false)
                });
            }
            catch
            {
                // Any exception thrown during the call is caught and reported as false, the same
                // as a refused conversion.
                return false;
            }
        } 
    }  
}
