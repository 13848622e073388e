/*
 * Limits the wrapped instruction's single operand to the ports the chip allows. The allowed set
 * comes from GetAllowPort for the chip body and is fetched once, at construction.
 */
using System;
using System.Reflection;
using System.Linq;
using QUT;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.Assembly.Chips;
using Quaneno.Tools;
using Quaneno.Assembly.Asm;

namespace Quaneno.Assembly.Chips
{
    partial class NY9TUnimplPortFix : AbstractRiscInstructionFix
    {
        readonly MicronPort[] allowPort;

        public NY9TUnimplPortFix(IRiscInstImpl inst,MaskRomId body) : base(inst)
        {
            allowPort = GetAllowPort(body);
        }

        /// <summary>
        /// Only the low four bits matter, and each pair of values names one port. 0x23 has low bits
        /// 3 and gives PORT1. Values 12 to 15 give INVALID, which fails unless the allowed set
        /// lists it.
        /// </summary>
        private MicronPort GetPortOperand(int opcode)
        {
            switch(opcode & 0xf)
            {
                case 0:
                case 1:
                    return MicronPort.PORT0;
                case 2:
                case 3:
                    return MicronPort.PORT1;
                case 4:
                case 5:
                    return MicronPort.PORT2;
                case 6:
                case 7:
                    return MicronPort.PORT3;
                case 8:
                case 9:
                    return MicronPort.PORT4;
                case 10:
                case 11:
                    return MicronPort.PORT5;
            }
            return MicronPort.INVALID;
        }

        /// <summary>
        /// A base failure, or any operand count other than one, returns the base result unchanged.
        /// Under relocation the port value is not known yet, so the check is skipped.
        /// </summary>
        public override bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            bool res = base.Validate(ec, loc, parameters, hasRelocation);
            if(!res || parameters.Length != 1)
            {
                return res;
            }

            if(!hasRelocation)
            {
                MicronPort portOperand = GetPortOperand(parameters[0]);
                if(!allowPort.Contains(portOperand))
                {
                    ec.AddMessage(loc, MessageCode.E00199);
                    return false;
                }
            }

            return true;
        }
    }
}
