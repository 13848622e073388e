/*
 * Warns with W32797 when movar writes register R8 while the shared NY8GuessAccRule reports a known
 * accumulator with bit 3 clear. The address is masked to 7 bits first. Example: movia 0x00
 * followed by movar 0x88 warns, because 0x88 & 0x7f is 0x08 and 0x00 & 0x08 is 0. An unknown
 * accumulator never warns.
 */
namespace Quaneno.Assembly.Asm.Service.details.AbsInstValidate
{
    ///<summary>
    ///是否在ACC為低電位配置LVREN
    ///</summary>
    ///<remarks>
    ///使用NY8GuessAccRule來猜測ACC狀態
    ///</remarks>
    internal class NY8LvrDisableRule : IAbsInstValidateRule
    {

        readonly IAssemblingContext context;
        readonly NY8GuessAccRule guessAcc;

        public NY8LvrDisableRule(IAssemblingContext context, NY8GuessAccRule guessAcc)
        {
            this.context = context;
            this.guessAcc = guessAcc;
        }

        public void Finish()
        {
        }

        public void Validate(ISrcLoc srcLoc, Chips.IRiscInstruction inst, int[] args, IExpression[] expressions)
        {
            if (inst.Mnemonic.Equals("movar", System.StringComparison.OrdinalIgnoreCase) && //
                (args[0] & 0x7f) == 0x08 /* R8 IOCR respective to ic*/ && //
                guessAcc.KnownAcc && (guessAcc.AccValue & 0x08) == 0)
            {
                context.AddMessage(MessageCode.W32797);
            }
        }
    }
}
