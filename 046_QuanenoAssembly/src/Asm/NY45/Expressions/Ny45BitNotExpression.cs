/*
 * Narrows the base bitwise NOT result to the RAM bus width and keeps any symbol from the
 * evaluation.
 */
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    internal class Ny45BitNotExpression : BitNotExpression
    {
        public Ny45BitNotExpression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc, expr)
        {
        }

        public override EvalResult EvalAsNumber(IAssemblingContext context)
        {
            var result = base.EvalAsNumber(context);
            if (!result.EvalOk)
            {
                return result;
            }

            // The width is 4 bits unless the RAM bus is 8 bits wide. For example, a base result of
            // -4 becomes 0xC on a 4-bit bus and 0xFC on an 8-bit bus.
            int busWidth = 4;
            if (context.Config.GetMaskRom().RamBusWidth == 8)
            {
                busWidth = 8;
            }

            int mask = (1 << busWidth) - 1;
            return new EvalResult(result.ResultAsNumber.Number & mask, result.EvalSymbol);

        }
    }
}
