/*
 * Bitwise AND of two integer operands, run through the shared two-operand evaluation. Neither side
 * may be a float, so a float operand sets E11030 on the result.
 */
using Quaneno.ElfFormat.Core.Exprs;
using Quaneno.ElfFormat;


namespace Quaneno.Assembly.Asm.Expressions
{
	/// <summary>
	/// "&"(And)概念
	/// </summary>
	class BitAndExpression : AbstractNumberExpr2Op
	{
        /// <summary>
        /// These copies are kept here because ExpandExpression needs the operands and the base
        /// class fields are private.
        /// </summary>
        private readonly IExpression _rhs;
        private readonly IExpression _lhs;
        
        public BitAndExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs) : base(srcLoc, rhs, lhs) 
        {
            _rhs = rhs;
            _lhs = lhs;
        }
        
        protected override AsmNumber CalcNum(AsmNumber lhsR, AsmNumber rhsR)
        {
            // Uses only the integer Number of each side; for example 0x0F & 0x3C gives 0x0C.
            return new AsmNumber(lhsR.Number & rhsR.Number);
        }

        protected override string GetOperator()
        {
            return "&";
        }
        
        protected override IExpr CreateElfExpr(IExpr lhsExpr, IExpr rhsExpr)
        {
            return new BitAndExpr(lhsExpr, rhsExpr);
        }
        
        protected override bool LhsCanFloat()
        {
            return false;
        }

        protected override bool RhsCanFloat()
        {
            return false;
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            return new BitAndExpression(Location, _rhs.ExpandExpression(context), _lhs.ExpandExpression(context));
        }
    }
}
