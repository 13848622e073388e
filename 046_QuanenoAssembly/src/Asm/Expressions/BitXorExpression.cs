/*
 * Represents the bitwise exclusive OR operator "^" in the expression tree. The two-operand base
 * class does the evaluation. This class supplies the integer XOR, the operator text and the ELF
 * XOR node, and it rejects float operands on both sides.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class BitXorExpression : AbstractNumberExpr2Op
    {
        private readonly IExpression _rhs;
        private readonly IExpression _lhs;

        public BitXorExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
            : base(srcLoc, rhs, lhs)
        {
            _rhs = rhs;
            _lhs = lhs;
        }

        protected override AsmNumber CalcNum(AsmNumber lhsR, AsmNumber rhsR)
        {
            // Only the integer Number parts are used. For example, 6 ^ 3 is 110 ^ 011, which gives
            // 101, or 5.
            return new AsmNumber(lhsR.Number ^ rhsR.Number);
        }

        protected override string GetOperator()
        {
            return "^";
        }

        protected override ielf.IExpr CreateElfExpr(ielf.IExpr lhsExpr, ielf.IExpr rhsExpr)
        {
            return new Quaneno.ElfFormat.Core.Exprs.BitXorExpr(lhsExpr, rhsExpr);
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
            return new BitXorExpression(Location,
                _rhs.ExpandExpression(context),
                _lhs.ExpandExpression(context));
        }
    }
}
