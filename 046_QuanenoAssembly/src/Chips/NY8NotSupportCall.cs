/*
 * Rejects every use of the wrapped instruction. Once base validation passes it always adds E00207
 * and returns false; a base failure returns false with only the base's messages.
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
    /// <summary>
	/// ny8 禁用 CALL
	/// </summary>
    class NY8NotSupportCall : AbstractRiscInstructionFix
    {
        public NY8NotSupportCall(IRiscInstImpl inst) : base(inst)
        {
        }

        public override bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            if(!base.Validate(ec, loc, parameters, hasRelocation))
            {
                return false;
            }
            ec.AddMessage(loc, MessageCode.E00207);
            return false;
        }
    }
}
