/*
 * Warns with W32797 whenever clrr targets address 0x08 without relocation, and leaves the
 * validation result unchanged. Decorate wraps only clrr, matched in any letter case, and passes
 * other instructions through, so the private constructor is reached only from there.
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
    class Ny8LvrDisableCLRRFix : AbstractRiscInstructionFix
    {
        private Ny8LvrDisableCLRRFix(IRiscInstImpl inst) : base(inst)
        {
        }

        public static IRiscInstImpl Decorate(IRiscInstImpl inst)
        {
            if (inst.Mnemonic.Equals("clrr", StringComparison.OrdinalIgnoreCase))
            {
                return new Ny8LvrDisableCLRRFix(inst);
            }

            return inst;
        }

        public override bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            if (!base.Validate(ec, loc, parameters, hasRelocation))
            {
                return false;
            }

            if (!hasRelocation && parameters[0] == 0x08)
            {
                ec.AddMessage(loc, MessageCode.W32797);
            }

            return true;
        }
    }
}
