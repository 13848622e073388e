/*
 * On the NY8B062D body only, warns with W32800 when a movar with one argument writes address 0x1D
 * or 0x1E. The message carries no source location, and no state is kept between instructions.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.Service.details.AbsInstValidate
{
    ///<summary>
    ///NY8B062D以movar寫入0x1D/0x1E時提出警告
    ///</summary>
    internal class NY8OsccalRule : IAbsInstValidateRule
    {

        readonly IAssemblingContext context;
        public NY8OsccalRule(IAssemblingContext context)
        {
            this.context = context;
        }

        public void Finish()
        {
        }

        public void Validate(ISrcLoc srcLoc, Chips.IRiscInstruction inst, int[] args, IExpression[] expressions)
        {
            if (context.Config.IcBody == MaskRomId.NY8B062D && //
                inst.Mnemonic.Equals("movar", System.StringComparison.OrdinalIgnoreCase) && //
                args.Length == 1 && (args[0] == 0x1d || args[0] == 0x1e))
            {
                context.AddMessage(MessageCode.W32800);
            }
        }
    }
}
