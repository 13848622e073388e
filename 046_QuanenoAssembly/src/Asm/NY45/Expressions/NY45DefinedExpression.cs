/*
 * Evaluates a defined-test on one identifier. The result is true only when the symbol service
 * finds a symbol of that name that is marked defined and is not a MacroParameterFail; an unknown
 * name gives false.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.Service;
namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    internal class NY45DefinedExpression : DefinedExpression
    {
        public NY45DefinedExpression(ISrcLoc srcLoc, string id)
            : base(srcLoc, id)
        {
            _id = id;
        }

        private readonly string _id;

        public override EvalResult EvalAsBool(IAssemblingContext context)
        {
            ISymbol sym;
            if (context.ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(context.ServiceProvider, _id, out sym))
            {
                // A MacroParameterFail symbol counts as undefined even when it is marked defined.
                if (sym is MacroParameterFail)
                {
                    return new EvalResult(false);
                }
                if (sym.IsDefined)
                {
                    return new EvalResult(true);
                }
            }
            return new EvalResult(false);
        }

    }
}
