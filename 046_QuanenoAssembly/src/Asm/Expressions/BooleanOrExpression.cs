/*
 * Logical OR "||", written directly against IExpression rather than the boolean base class. Its
 * boolean evaluation tolerates an error on one side when the other side is true. Its numeric form
 * maps the result to 1 or 0, and string evaluation always fails. It has no ELF counterpart, so
 * GetElfExpr returns a zero constant flagged as failed.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class BooleanOrExpression : IExpression
    {
        private readonly IExpression _lhs;
        private readonly IExpression _rhs;

        public BooleanOrExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
        {
            Location = srcLoc;
            _lhs = lhs;
            _rhs = rhs;
        }

        /// <summary>
        /// Numeric use converts true to 1 and false to 0, and errors pass through unchanged.
        /// </summary>
        public EvalResult EvalAsNumber(IAssemblingContext context)
        {
            EvalResult boolEval = EvalAsBool(context);
            if (!boolEval.EvalOk)
            {
                return boolEval;
            }
            return new EvalResult(boolEval.ResultAsBool ? 1 : 0);
        }

        public EvalResult EvalAsString(IAssemblingContext context)
        {
            EvalResult eval = new EvalResult();
            eval.SetMessage(MessageCode.E11261);
            return eval;
        }

        public IElfExpr GetElfExpr(IAssemblingContext context)
        {
            return new ElfExpr(new xelf.Exprs.NumberExpr(0), false);
        }

        public IExpression ExpandExpression(IAssemblingContext context)
        {
            // The expanded rhs goes first to match the constructor's parameter order.
            return new BooleanOrExpression(Location,
               _rhs.ExpandExpression(context),
               _lhs.ExpandExpression(context));
        }

        public EvalResult EvalAsBool(IAssemblingContext context)
        {
            // Both flags start false, so a failed side counts as false until its error is reported
            // at the end.
            bool lBool = false;
            bool rBool = false;

            EvalResult lEval = _lhs.EvalAsBool(context);
            if (lEval.EvalOk)
            {
                lBool = lEval.ResultAsBool;
            }

            // A true left returns at once without evaluating the right.
            if (lBool)
            {
                return new EvalResult(true);
            }

            EvalResult rEval = _rhs.EvalAsBool(context);
            if (rEval.EvalOk)
            {
                rBool = rEval.ResultAsBool;
            }

            if (rBool)
            {
                return new EvalResult(true);
            }

            // Errors are reported only when neither side was true, and the left error wins when
            // both sides failed. For example, a failing left with a true right gives true with no
            // message.
            if (!lEval.EvalOk)
            {
                return lEval;
            }
            else if (!rEval.EvalOk)
            {
                return rEval;
            }
            return new EvalResult(false);
        }

        public string ToListingString()
        {
            return string.Format("{0}||{1}", _lhs.ToListingString(), _rhs.ToListingString());
        }

        public ISrcLoc Location { get; set; }
    }
}
