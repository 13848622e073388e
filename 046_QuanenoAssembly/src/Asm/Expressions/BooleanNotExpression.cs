/*
 * Logical NOT "!" over one boolean subexpression. It inverts the evaluated value and wraps the
 * operand's ELF form in a NOT node that keeps the operand's success flag.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class BooleanNotExpression : AbstractBoolExpression
    {
        private readonly IExpression _expr;

        public BooleanNotExpression(ISrcLoc srcLoc, IExpression expr)
            : base(srcLoc)
        {
            _expr = expr;
        }
        
        public override EvalResult EvalAsBool(IAssemblingContext context)
        {
            
            EvalResult exprEval = _expr.EvalAsBool(context);
            // A failed operand's result is returned unchanged rather than inverted, so its message
            // is kept.
            if (!exprEval.EvalOk)
            {
                return exprEval;
            }

            return new EvalResult(!exprEval.ResultAsBool);
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            IElfExpr exprExpr = _expr.GetElfExpr(context);
            return new ElfExpr(new xelf.Exprs.BoolNotExpr(exprExpr.Expr), exprExpr.Success);
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            // Expansion rebuilds the node around the expanded operand and keeps the same source
            // location.
            return new BooleanNotExpression(Location, _expr.ExpandExpression(context));
        }

        public override string ToListingString()
        {
            return string.Format("!{0}", _expr.ToListingString());
        }

    }
}
