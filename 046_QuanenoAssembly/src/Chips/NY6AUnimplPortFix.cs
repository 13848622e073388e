/*
 * Adds a port check after the wrapped validation. A single-parameter instruction whose parameter
 * has low five bits naming a port in the disallowed list reports E00199 and fails.
 */
using Quaneno.Assembly.Asm;
using Quaneno.Core;
using System;
using System.Linq;

namespace Quaneno.Assembly.Chips
{
    class NY6AUnimplPortFix : AbstractRiscInstructionFix
    {
        private int[] not_allow_port = new int[] {
            0xA, // P4.2
            0x10, // P5.0
            0x11, // P5.1
            0x12, // P5.2
            0x13, // P5.3
            0x18, // P6.0
            0x19, // P6.1
            0x1A, // P6.2
            0b11011, 0b11100, 0b11101, 0b11110, 0b11111 }; // fpga only?

        public NY6AUnimplPortFix(IRiscInstImpl inst) : base(inst)
        {
        }

        public override bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            var baseRet = base.Validate(ec, loc, parameters, hasRelocation);
            if (!baseRet)
            {
                return false;
            }
            // Other parameter counts, and parameters with a relocation whose value is not yet
            // known, keep the base result.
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
            // Keeps bits 0 to 4, so 0x2A gives 0xA, which is rejected.
            return opcode & 0b00011111;
        }
    }
}
