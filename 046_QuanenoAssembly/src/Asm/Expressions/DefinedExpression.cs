/*
 * Implements ".defined(name)", which is true when the symbol service finds the name and false
 * otherwise; the symbol that is found is not used. It can be built from a plain string or from a
 * parser token's text. It has no ELF form, so GetElfExpr returns a zero constant flagged as
 * failed.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class DefinedExpression : AbstractBoolExpression
    {
        readonly string _id;
        
        public DefinedExpression(ISrcLoc srcLoc, string id)
            : base(srcLoc)
        {
            _id = id;
        }

        public DefinedExpression(ISrcLoc srcLoc, Parser.IToken id)
            : base(srcLoc)
        {
            _id = id.Text;
        }

        public override EvalResult EvalAsBool(IAssemblingContext context)
        {
            ISymbol sym;            
            // The lookup runs on every evaluation, so the answer reflects the symbols known at
            // that moment.
            if (context.ServiceProvider.GetService<Service.ISymbolService>().TryLookupSymbol(context.ServiceProvider, _id, out sym))
            {
                return new EvalResult(true);
            }
            else
            {
                return new EvalResult(false);
            }
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            return new ElfExpr(new xelf.Exprs.NumberExpr(0), false);
        }

        /// <summary>
        /// Returns itself, because the stored name is never substituted.
        /// </summary>
        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            return this;
        }

        public override string ToListingString()
        {
            return string.Format(".defined({0})", _id);
        }
    }
}
