/*
 * Represents the bitwise OR operator "|" in the assembler's expression tree. The two-operand base
 * class it derives from does the evaluation. This class supplies four things: how the integers are
 * combined, the operator text, the ELF node used when the value is resolved later, and the refusal
 * of float operands on both sides.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class BitOrExpression : AbstractNumberExpr2Op
    {
        private readonly IExpression _rhs;
        private readonly IExpression _lhs;

        public BitOrExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
            : base(srcLoc, rhs, lhs)
        {
            _rhs = rhs;
            _lhs = lhs;
        }

        /// <summary>
        /// Only the integer Number parts are combined. For example, 0x0C | 0x03 gives 0x0F.
        /// </summary>
        protected override AsmNumber CalcNum(AsmNumber lhsR, AsmNumber rhsR)
        {
            return new AsmNumber(lhsR.Number | rhsR.Number);
        }

        protected override string GetOperator()
        {
            return "|";
        }

        protected override ielf.IExpr CreateElfExpr(ielf.IExpr lhsExpr, ielf.IExpr rhsExpr)
        {
            return new Quaneno.ElfFormat.Core.Exprs.BitOrExpr(lhsExpr, rhsExpr);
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
        /// The constructor takes the right operand before the left, so the expanded rhs is passed
        /// first to keep the sides from swapping.
        /// </summary>
        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            return new BitOrExpression(Location,
                _rhs.ExpandExpression(context), 
                _lhs.ExpandExpression(context));
        }
    }
}
