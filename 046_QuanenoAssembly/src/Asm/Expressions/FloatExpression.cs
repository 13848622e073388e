/*
 * Floating-point literal leaf that holds a double, taken either directly or from a parsed float
 * token. It evaluates to its value as a number, fails as a string, and emits an ELF float
 * constant. A literal has nothing to expand, so expansion returns the same instance.
 */
using Quaneno.Assembly.Asm.Parser;
using System;
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class FloatExpression : IExpression
    {
        protected double Num;

        public FloatExpression(ISrcLoc srcLoc, double number)
        {
            Location = srcLoc;
            Num = number;
        }

        public FloatExpression(ISrcLoc srcLoc, FloatNumberToken number)
        {
            Location = srcLoc;
            Num = number.Number;
        }

        public EvalResult EvalAsNumber(IAssemblingContext context)
        {
            return new EvalResult(Num);
        }

        public EvalResult EvalAsString(IAssemblingContext context)
        {
            EvalResult eval = new EvalResult();
            eval.SetMessage(MessageCode.E11261);
            return eval;
        }

        public IElfExpr GetElfExpr(IAssemblingContext context)
        {
            return new ElfExpr(new xelf.Exprs.FloatExpr(Num));
        }

        public IExpression ExpandExpression(IAssemblingContext context)
        {
            return this;
        }

        public EvalResult EvalAsBool(IAssemblingContext context)
        {
            // Only strictly positive values are true, so 0.0 and any negative value evaluate as
            // false.
            return new EvalResult(Num > 0);
        }

        public virtual string ToListingString()
        {
            // Values within 0.00001 of a whole number are listed as "$" followed by the int's
            // hexadecimal digits. For example, 255.0 gives "$FF" and -1.0 gives "$FFFFFFFF". Other
            // values, such as 2.5, use default double formatting.
            if (Math.Abs(Num % 1) < 0.00001)
            {
                return "$" + ((int)Num).ToString("X");
            }
            return Num.ToString();
        }

        public ISrcLoc Location { get; set; }
    }
}
