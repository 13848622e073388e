/*
 * Rounds a numeric subexpression up to an integer, written as ceil(...). Integer values and errors
 * pass through untouched, and only float results are rounded. The ELF form wraps the operand's
 * expression in a ceiling node that keeps its success flag.
 */
using System;
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class CeilExpression : AbstractNumberExpression
    {
        private readonly IExpression _expr;

        public CeilExpression(ISrcLoc srcLoc, IExpression expr)
            : base(srcLoc)
        {
            _expr = expr;
        }

        public override EvalResult EvalAsNumber(IAssemblingContext context)
        {
            EvalResult exprEval = _expr.EvalAsNumber(context);
            if (!exprEval.EvalOk)
            {
                return exprEval;
            }
            // An integer operand is returned as its own result, unchanged.
            if (!exprEval.ResultAsNumber.IsFloat)
            {
                return exprEval;
            }
            // Math.Ceiling rounds toward positive infinity, so 2.1 gives 3 and -2.1 gives -2. The
            // value is then cast to int.
            return new EvalResult((int)Math.Ceiling(exprEval.ResultAsNumber.Float));
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            return new CeilExpression(Location, _expr.ExpandExpression(context));
        }

        public override string ToListingString()
        {
            return string.Format("ceil({0})", _expr.ToListingString());
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            IElfExpr exprExpr = _expr.GetElfExpr(context);
            return new ElfExpr(new xelf.Exprs.CeilExpr(exprExpr.Expr), exprExpr.Success);
        }
    }
}
