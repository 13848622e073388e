/*
 * Left shift "<<" over integer operands only. The two-operand base class does the evaluation. This
 * class supplies the shift on the Number parts, the operator text and the ELF shift node.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class LeftShiftExpression : AbstractNumberExpr2Op
    {
        private readonly IExpression _rhs;
        private readonly IExpression _lhs;

        public LeftShiftExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
            : base(srcLoc, rhs, lhs)
        {
            _rhs = rhs;
            _lhs = lhs;
        }

        protected override AsmNumber CalcNum(AsmNumber lhsR, AsmNumber rhsR)
        {
            // Shifts the left Number by the right Number. For example, 1 << 4 gives 16.
            return new AsmNumber(lhsR.Number << rhsR.Number);
        }

        protected override string GetOperator()
        {
            return "<<";
        }

        protected override ielf.IExpr CreateElfExpr(ielf.IExpr lhsExpr, ielf.IExpr rhsExpr)
        {
            return new Quaneno.ElfFormat.Core.Exprs.LeftShiftExpr(lhsExpr, rhsExpr);
        }

        protected override bool LhsCanFloat()
        {
            return false;
        }

        protected override bool RhsCanFloat()
        {
            return false;
        }

        /// <summary>
        /// The expanded rhs goes first because the constructor takes the right operand before the
        /// left.
        /// </summary>
        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            return new LeftShiftExpression(Location,
                _rhs.ExpandExpression(context),
                _lhs.ExpandExpression(context));
        }
    }
}
