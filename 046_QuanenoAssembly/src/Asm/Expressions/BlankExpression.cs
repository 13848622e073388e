/*
 * Implements the ".blank(name)" test. The test is true when the name is unknown to the symbol
 * service or is bound to the null macro parameter marker, and false for any other symbol. The
 * lookup runs again on every evaluation. The test has no ELF form, so its ELF output is a
 * placeholder zero flagged as failed.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class BlankExpression : AbstractBoolExpression
    {
        readonly Parser.IdToken _id;
        
        public BlankExpression(ISrcLoc srcLoc, Parser.IdToken id)
            : base(srcLoc)
        {
            _id = id;
        }

        public override EvalResult EvalAsBool(IAssemblingContext context)
        {
            ISymbol sym;
            
            if (context.ServiceProvider.GetService<Service.ISymbolService>().TryLookupSymbol(context.ServiceProvider, _id.Text, out sym))
            {
                // A name that is found but bound to the shared null-parameter instance counts as
                // blank; the comparison is by reference.
                if (sym == Symbols.NullMacroParameter.Instance)
                {
                    return new EvalResult(true);
                }
                else
                {
                    return new EvalResult(false);
                }
            }
            else
            {
                // An unknown name also counts as blank, so an unbound parameter and a missing one
                // give the same answer.
                return new EvalResult(true);
            }
        }

        /// <summary>
        /// Returns itself unchanged, because the stored name is not substituted during expansion.
        /// </summary>
        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            return this;
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            return new ElfExpr(new Quaneno.ElfFormat.Core.Exprs.NumberExpr(0),false);
        }

        public override string ToListingString()
        {
            return string.Format(".blank({0})", _id);
        }
    }
}
