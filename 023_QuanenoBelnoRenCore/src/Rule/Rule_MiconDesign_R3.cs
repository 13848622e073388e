/*
 * Rule for register 0x03 whose whole conversion is one WriteMaskRRegister call with the stored
 * mask (default 0xff) and complement flag (default false).
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule {
    class Rule_MiconDesign_R3 : Abstract_Rule_STATUS {
        protected byte Mask { get; }
        protected bool ComplementSet { get; }
        public Rule_MiconDesign_R3(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0xff, bool complementSet = false) : base(registerStatus, config) {
            Mask = mask;
            ComplementSet = complementSet;
        }
        public override bool Excuse(Instruction instruction) {
            try {
                // Any exception from the masked write becomes a false result instead of escaping
                // Excuse.
                return WriteMaskRRegister(instruction, 0x03, Mask, ComplementSet);
            } catch {
                return false;
            }
        }
    }
}
