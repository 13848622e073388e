/*
 * Converts an instruction through the inherited WriteMaskRRegister for register 0x03, using the
 * mask and complement flag fixed at construction, and returns that call's result.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Alpha Seriers R3 Special Function Action
    /// </summary>
    class Rule_Alpha_R3 : Abstract_Rule_STATUS
    {
        protected byte Mask { get; }

        protected bool ComplementSet { get; }

        public Rule_Alpha_R3(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0b0111_1111, bool complementSet = false) : base(registerStatus, config)
        {
            Mask = mask;
            ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return WriteMaskRRegister(instruction, 0x03, Mask, ComplementSet);
            }
            catch
            {
                // Any exception becomes false, so a failed masked write is reported as a false
                // result rather than thrown.
                return false;
            }
        }
    }
}
