/*
 * Hands the instruction to the inherited WriteMaskRRegister for register 0x04, with the mask and
 * complement flag set at construction; the default mask keeps all eight bits.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Alpha Seriers R4 Special Function Action
    /// </summary>
    class Rule_Alpha_R4 : Abstract_Rule_FSR
    {
        protected byte Mask { get; }

        protected bool ComplementSet { get; }

        public Rule_Alpha_R4(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0b1111_1111, bool complementSet = false) : base(registerStatus, config)
        {
            Mask = mask;
            ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return WriteMaskRRegister(instruction, 0x04, Mask, ComplementSet);
            }
            catch
            {
                // Any exception becomes a false result instead of propagating to the caller.
                return false;
            }
        }
    }
}
