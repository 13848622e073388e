using System.Reflection;
using QUT;
using Quaneno.Audio.Core;
using Quaneno.Bin.DataStructure.Arithmetic;
using Quaneno.Core;
using Quaneno.QFile.PsFile;
using Quaneno.Core.Core;
using Quaneno.Core.Constants;
using Quaneno.ElfFormat;
using Quaneno.Assembly.Chips;
using Quaneno.Tools.Misc;
using Quaneno.Tools;
using System.IO.Abstractions;
using Quaneno.Core.FileIo;
using Quaneno.Assembly.Asm;
using Quaneno.Assembly.Processor;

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

        /// <summary>
        /// Base validation runs first so operand errors are still reported, then E00207 is added
        /// and validation always fails.
        /// </summary>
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
