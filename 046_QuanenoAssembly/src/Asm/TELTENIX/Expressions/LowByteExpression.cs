/*
 * Keeps bits 0 to 7 of a value by ANDing it with 0xff, so 0x1234 gives 0x34. The mask tree built
 * in the constructor from the raw operand serves evaluation and ELF output, while expansion wraps
 * the expanded operand in a new mask; the listing shows .lobyte(...).
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Service;

namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    internal class LowByteExpression : AbstractNumberExpression
    {
        private readonly IExpression _ex;
        private readonly IExpression _exprImp;

        public LowByteExpression(ISrcLoc srcLoc, IExpression ex)
            : base(srcLoc)
        {
            _ex = ex;
            // No shift is needed, unlike the high and bank forms, because the wanted byte is
            // already the lowest.
            _exprImp = new BitAndExpression(Location, 
                new NumberExpression(Location, 0xff), ex);
        }

        public override EvalResult EvalAsNumber(IAssemblingContext context)
        {
            return _exprImp.EvalAsNumber(context);
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            return new BitAndExpression(Location, new NumberExpression(
                                                      Location, 0xff), _ex.ExpandExpression(context));
        }

        public override string ToListingString()
        {
            return string.Format(".lobyte({0})", _ex.ToListingString());
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            return _exprImp.GetElfExpr(context);
        }
    }
}
