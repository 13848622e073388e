/*
 * Unary minus over one numeric subexpression. It keeps the operand's kind, float or integer, and
 * passes along the evaluated symbol. Its ELF form wraps the operand's expression in a negation
 * node that keeps the operand's success flag.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class NegativeExpression : AbstractNumberExpression
    {
        private readonly IExpression _expr;

        public NegativeExpression(ISrcLoc srcLoc, IExpression expr)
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
            // Float results stay floats, so 2.5 becomes -2.5; integers have their Number negated
            // instead.
            if (exprEval.ResultAsNumber.IsFloat)
            {
                // The operand's EvalSymbol is copied into the new result in both branches.
                return new EvalResult(-exprEval.ResultAsNumber.Float,exprEval.EvalSymbol);
            }
            return new EvalResult(-exprEval.ResultAsNumber.Number,exprEval.EvalSymbol);
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            return new NegativeExpression(Location, _expr.ExpandExpression(context));
        }

        public override string ToListingString()
        {
            return "-" + _expr.ToListingString();
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            IElfExpr exprExpr = _expr.GetElfExpr(context);
            return new ElfExpr(new xelf.Exprs.NegativeExpr(exprExpr.Expr), exprExpr.Success);
        }
    }
}
