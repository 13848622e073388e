/*
 * E13019 is added before base validation, so it appears on every call. The base result is still
 * returned, so Validate may return true after adding it.
 */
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
    class UnimplementInstFix : AbstractRiscInstructionFix
    {
        public UnimplementInstFix(IRiscInstImpl inst) : base(inst)
        {
        }

        public override bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            ec.AddMessage(loc, MessageCode.E13019);
            return base.Validate(ec, loc, parameters, hasRelocation);
        }
    }
}
