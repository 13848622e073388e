/*
 * Remainder "%" over integer operands only, with an added check on the divisor. The base class
 * performs the evaluation. This class supplies the integer remainder, the operator text, the ELF
 * modulo node and a message for a zero divisor.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class ModuloExpression : AbstractNumberExpr2Op
    {
        private readonly IExpression _rhs;
        private readonly IExpression _lhs;

        public ModuloExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
            : base(srcLoc, rhs, lhs)
        {
            _rhs = rhs;
            _lhs = lhs;
        }

        protected override AsmNumber CalcNum(AsmNumber lhsR, AsmNumber rhsR)
        {
            // C# integer remainder takes the sign of the left operand: 7 % 3 gives 1, and -7 % 3
            // gives -1.
            return new AsmNumber(lhsR.Number % rhsR.Number);
        }

        protected override string GetOperator()
        {
            return "%";
        }

        protected override ielf.IExpr CreateElfExpr(ielf.IExpr lhsExpr, ielf.IExpr rhsExpr)
        {
            return new Quaneno.ElfFormat.Core.Exprs.ModuloExpr(lhsExpr, rhsExpr);
        }

        protected override bool LhsCanFloat()
        {
            return false;
        }

        protected override bool RhsCanFloat()
        {
            return false;
        }

        protected override void CheckResult(EvalResult result, EvalResult lhsR, EvalResult rhsR)
        {
            // The base check runs first. Then E00021 is added when the right Number is exactly 0.
            base.CheckResult(result, lhsR, rhsR);
            if (rhsR.ResultAsNumber.Number == 0)
            {
                result.SetMessage(MessageCode.E00021);
            }
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            // The expanded rhs is passed first to match the constructor's parameter order.
            return new ModuloExpression(Location,
                _rhs.ExpandExpression(context),
                _lhs.ExpandExpression(context));
        }
    }
}
