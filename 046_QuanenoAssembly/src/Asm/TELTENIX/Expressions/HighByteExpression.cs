/*
 * Extracts bits 8 to 15 of a value by masking it with 0xFF00 and shifting right by 8, so 0x1234
 * gives 0x12. The tree built in the constructor around the raw operand serves evaluation and ELF
 * output, expansion builds a fresh tree around the expanded operand, and the listing shows
 * .hibyte(...) with the operand's own text.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Service;

namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    internal class HighByteExpression : AbstractNumberExpression
    {
        private readonly IExpression _ex;
        private readonly IExpression _exprImp;

        public HighByteExpression(ISrcLoc srcLoc, IExpression ex)
            : base(srcLoc)
        {
            _ex = ex;
            _exprImp = new RightShiftExpression(Location, 
                new NumberExpression(Location, 8), 
                new BitAndExpression(Location, 
                    new NumberExpression(Location, 0xFF00),
                    ex ));

        }

        public override EvalResult EvalAsNumber(IAssemblingContext context)
        {
            return _exprImp.EvalAsNumber(context);
        }

        /// <summary>
        /// A new tree is needed because _exprImp holds the unexpanded operand.
        /// </summary>
        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            return new RightShiftExpression(Location, 
                new NumberExpression(Location, 8), 
                new BitAndExpression(Location, 
                    new NumberExpression(Location, 0xFF00),
                    _ex.ExpandExpression(context) ));
        }

        public override string ToListingString()
        {
            return string.Format(".hibyte({0})", _ex.ToListingString());
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            return _exprImp.GetElfExpr(context);
        }
    }
}
