/*
 * Does the same shown work as Rule_MiconDesign_R3: one WriteMaskRRegister call on register 3, the
 * same value as 0x03, with the stored mask and complement flag.
 */
using Quaneno.Core;
using System.Collections.Generic;
namespace Quaneno.BelnoRen.Core.Rule {
    class Rule_Microchip_R3_First : Abstract_Rule_STATUS {
        protected byte Mask { get; }
        protected bool ComplementSet { get; }
        public Rule_Microchip_R3_First(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0xff, bool complementSet = false) : base(registerStatus, config) {
            Mask = mask;
            ComplementSet = complementSet;
        }
        public override bool Excuse(Instruction instruction) {
            try {
                // Exceptions are swallowed and reported as false.
                return WriteMaskRRegister(instruction, 3, Mask, ComplementSet);
            } catch {
                return false;
            }
        }
    }
}
