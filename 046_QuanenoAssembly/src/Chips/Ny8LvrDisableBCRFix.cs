/*
 * Warns with W32797 when bcr is given the operands 0x08 and 0x03 without relocation; the warning
 * never fails validation. Decorate wraps only bcr, in any letter case, and returns every other
 * instruction unchanged, so the private constructor is reached only through Decorate.
 */
using System;
using System.Reflection;
using QUT;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.Assembly.Chips;
using Quaneno.Tools;
using Quaneno.Assembly.Asm;

namespace Quaneno.Assembly.Chips
{
    class Ny8LvrDisableBCRFix : AbstractRiscInstructionFix
    {
        private Ny8LvrDisableBCRFix(IRiscInstImpl inst) : base(inst)
        {
        }

        public static IRiscInstImpl Decorate(IRiscInstImpl inst)
        {
            if (inst.Mnemonic.Equals("bcr", StringComparison.OrdinalIgnoreCase))
            {
                return new Ny8LvrDisableBCRFix(inst);
            }

            return inst;
        }

        public override bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            if (!base.Validate(ec, loc, parameters, hasRelocation))
            {
                return false;
            }

            if (!hasRelocation && parameters[0] == 0x08 && parameters[1] == 0x03)
            {
                ec.AddMessage(loc, MessageCode.W32797);
            }

            return true;
        }
    }
}
