/*
 * After the wrapped validation passes, rejects a single non-relocated parameter whose low five
 * bits are 0x1C to 0x1F, reporting E00199.
 */
using Quaneno.Assembly.Asm;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Chips
{
    class NY6PUnimplPortFix : AbstractRiscInstructionFix
    {
        private int[] not_allow_port = new int[] { 0x1C, 0x1D, 0x1E, 0x1F }; // port8-11 are non-existent

        public NY6PUnimplPortFix(IRiscInstImpl inst, IMicronMaskRom mask) : base(inst)
        {
            var not_exist_port = new List<int>();
            if( !mask.Pins.Any(x=>x.Port==MicronPort.Port4) )
            {
                not_exist_port.Add(0x1B);
                not_exist_port.Add(0x1C);
            }
            if (!mask.Pins.Any(x => x.Port == MicronPort.Port5))
            {
                not_exist_port.Add(0x1E);
                not_exist_port.Add(0x1F);
            }
        }

        public override bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            // The wrapped validation runs first. If it fails, its own messages stand and no port
            // check is made.
            var baseRet = base.Validate(ec, loc, parameters, hasRelocation);
            if (!baseRet)
            {
                return false;
            }
            // Instructions with any count other than one parameter skip the port check.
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
            // Keeps bits 0 to 4, so 0x5E gives 0x1E, which is in the list.
            return opcode & 0b00011111;
        }
    }
}
