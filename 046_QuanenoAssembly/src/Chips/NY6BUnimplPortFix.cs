/*
 * Applies the same check as the NY6A wrapper with a shorter list. After the wrapped validation
 * passes, a single non-relocated parameter whose low five bits are 0x1C to 0x1F reports E00199 and
 * fails.
 */
using Quaneno.Assembly.Asm;
using Quaneno.Core;
using System;
using System.Linq;

namespace Quaneno.Assembly.Chips
{
    class NY6BUnimplPortFix : AbstractRiscInstructionFix
    {
        private int[] not_allow_port = new int[] { 0b11100, 0b11101, 0b11110, 0b11111 }; // port 8-11 are fpga only

        public NY6BUnimplPortFix(IRiscInstImpl inst) : base(inst)
        {
        }

        public override bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            var baseRet = base.Validate(ec, loc, parameters, hasRelocation);
            if (!baseRet)
            {
                return false;
            }
            // Any other parameter count returns the base result, which is true at this point.
            if (parameters.Length != 1)
            {
                return baseRet;
            }
            if (!hasRelocation)
            {
                var opc = GetPortOperand(parameters[0]);
                if (not_allow_port.Contains(opc))
                {
                    ec.AddMessage(loc, MessageCode.E00199, Array.Empty<string>());
                    return false;
                }
            }
            return true;
        }

        private int GetPortOperand(int opcode)
        {
            // For example, 0x3D masks to 0x1D, which is rejected.
            return opcode & 0b00011111;
        }
    }
}
