/*
 * Division "/" in the expression tree, with a check that flags a divisor close to zero. Both
 * operands may be floats. The quotient comes from AsmNumber's division operator, and the ELF node
 * is a divide node.
 */
using Quaneno.ElfFormat.Core.Exprs;
using System;
using ielf = Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.Expressions
{
    class DivideExpression : AbstractNumberExpr2Op
    {
        private readonly IExpression _rhs;
        private readonly IExpression _lhs;

        public DivideExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
            : base(srcLoc, rhs, lhs)
        {
            _rhs = rhs;
            _lhs = lhs;
        }

        protected override AsmNumber CalcNum(AsmNumber lhsR, AsmNumber rhsR)
        {
            return (lhsR / rhsR);
        }

        protected override string GetOperator()
        {
            return "/";
        }

        protected override ielf.IExpr CreateElfExpr(ielf.IExpr lhsExpr, ielf.IExpr rhsExpr)
        {
            return new DivideExpr(lhsExpr, rhsExpr);
        }

        protected override bool LhsCanFloat()
        {
            return true;
        }

        protected override bool RhsCanFloat()
        {
            return true;
        }

        protected override void CheckResult(EvalResult result, EvalResult lhsR, EvalResult rhsR)
        {
            double rval;
            // The divisor is read as a double from whichever of Float or Number holds it.
            if (rhsR.ResultAsNumber.IsFloat)
            {
                rval = rhsR.ResultAsNumber.Float;
            }
            else
            {
                rval = rhsR.ResultAsNumber.Number;
            }
            // The threshold is 0.001, not exact zero. A divisor of 0.0005 is therefore flagged
            // with E00020, while 0.002 is not.
            if (Math.Abs(rval) < 0.001)
            {
                result.SetMessage(MessageCode.E00020);
            }
                        
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            // The expanded rhs goes first to match the constructor's parameter order.
            return new DivideExpression(Location, _rhs.ExpandExpression(context), _lhs.ExpandExpression(context));
        }
    }
}
