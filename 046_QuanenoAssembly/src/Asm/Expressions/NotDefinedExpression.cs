/*
 * Implements "!.defined(name)", the inverse of the defined test. It is false when the symbol
 * service finds the name and true otherwise. It can be built from a string or from a token's text.
 * It has no ELF form, so GetElfExpr returns a zero constant flagged as failed.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class NotDefinedExpression : AbstractBoolExpression
    {
        readonly string id;
        
        public NotDefinedExpression(ISrcLoc srcLoc, string identifier)
            :base(srcLoc)
        {
            id = identifier;
        }

        public NotDefinedExpression(ISrcLoc srcLoc, Parser.IToken identifier)
            : base(srcLoc)
        {
            id = identifier.Text;
        }

        public override EvalResult EvalAsBool(IAssemblingContext context)
        {
            ISymbol sym;
            // The lookup runs on each evaluation, and the symbol that is found is not used.
            if (context.ServiceProvider.GetService<Service.ISymbolService>().TryLookupSymbol(context.ServiceProvider, id, out sym))
            {
                return new EvalResult(false);
            }
            else
            {
                return new EvalResult(true);
            }
        }

        /// <summary>
        /// Returns itself, because the stored name is never substituted.
        /// </summary>
        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            return this;
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            return new ElfExpr(new xelf.Exprs.NumberExpr(0), false);
        }

        public override string ToListingString()
        {
            return string.Format("!.defined({0})", id);
        }
    }
}
