/*
 * Extracts bits 16 to 23 of a value by masking it with 0xFF0000 and shifting right by 0x10, so
 * 0x123456 gives 0x12. The composed tree is built once from the raw operand for evaluation and ELF
 * output, while expansion rebuilds it around the expanded operand; the listing keeps the
 * .bankbyte(...) form.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Service;

namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    internal class BankByteExpression : AbstractNumberExpression
    {
        private readonly IExpression _ex;
        private readonly IExpression _exprImpl;

        public BankByteExpression(ISrcLoc srcLoc, IExpression ex)
            : base(srcLoc)
        {
            _ex = ex;
            // The shift count is passed before the operand being shifted.
            _exprImpl = new RightShiftExpression(Location, 
                new NumberExpression(Location, 0x10),
                new BitAndExpression(Location, new NumberExpression(Location, 0xff0000), ex));
        }
        
        public override EvalResult EvalAsNumber(IAssemblingContext context)
        {
            return _exprImpl.EvalAsNumber(context);
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            return new RightShiftExpression(Location, 
                new NumberExpression(Location, 0x10),
                new BitAndExpression(Location, new NumberExpression(Location, 0xff0000), _ex.ExpandExpression(context)));
        }

        public override string ToListingString()
        {
            return string.Format(".bankbyte({0})", _ex.ToListingString());
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            return _exprImpl.GetElfExpr(context);
        }
    }
}
