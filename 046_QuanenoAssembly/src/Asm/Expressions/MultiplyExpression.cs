/*
 * Multiplication "*" in the expression tree, with floats allowed on both sides. The two-operand
 * base class evaluates the operands. The product comes from AsmNumber's * operator, and the ELF
 * form is a multiply node.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class MultiplyExpression : AbstractNumberExpr2Op
    {
        private readonly IExpression _rhs;
        private readonly IExpression _lhs;

        public MultiplyExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
            : base(srcLoc, rhs, lhs)
        {
            _rhs = rhs;
            _lhs = lhs;
        }

        protected override AsmNumber CalcNum(AsmNumber lhsR, AsmNumber rhsR)
        {
            // AsmNumber's * operator decides whether the product is an integer or a float; this
            // class does not.
            return (lhsR * rhsR);
        }

        protected override string GetOperator()
        {
            return "*";
        }

        protected override ielf.IExpr CreateElfExpr(ielf.IExpr lhsExpr, ielf.IExpr rhsExpr)
        {
            return new xelf.Exprs.MultiplyExpr(lhsExpr, rhsExpr);
        }

        protected override bool LhsCanFloat()
        {
            return true;
        }

        protected override bool RhsCanFloat()
        {
            return true;
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            // The expanded rhs goes first because the constructor takes the right operand before
            // the left.
            return new MultiplyExpression(Location, _rhs.ExpandExpression(context), _lhs.ExpandExpression(context));
        }
    }
}
