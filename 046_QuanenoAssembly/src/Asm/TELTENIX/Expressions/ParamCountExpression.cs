/*
 * Yields the value of the symbol .paramcount, which the symbol service can hold as either a
 * definition or a macro parameter. EvalAsNumber does the work: boolean use, expansion and ELF
 * output all go through it, so each of them sees 0 with error E11104 when no suitable symbol
 * exists. Expansion freezes the count into a constant number expression.
 */
#region Imports

using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.TELTENIX.Statements;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Service.TELTENIX;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Chips;
using Quaneno.ElfFormat.Core.Exprs;

#endregion

namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    internal class ParamCountExpression : IExpression, IElement
    {

        public ParamCountExpression(ISrcLoc srcLoc)
        {
            Location = srcLoc;
        }

        #region IElement Members

        public ISrcLoc Location { get; set; }

        #endregion

        #region IExpression Members

        public EvalResult EvalAsBool(IAssemblingContext context)
        {
            // Read as a number: outside a macro, or for any other symbol kind, 0 with error E11104.
            return EvalAsNumber(context);
        }

        public EvalResult EvalAsNumber(IAssemblingContext context)
        {
            ISymbol symbol;
            if (context.ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(context.ServiceProvider, ".paramcount", out symbol))
            {
                // A definition symbol yields its NumberValue and a macro parameter yields its
                // Value; any other symbol kind falls through to the error below.
                if (symbol is DefinitionSymbol )
                {
                    return new EvalResult(((DefinitionSymbol)symbol).NumberValue);
                }
                if (symbol is MacroParameter)
                {
                    return new EvalResult(((MacroParameter)symbol).Value);
                }
            }
            // The result still carries 0, so callers that ignore the message, such as
            // ExpandExpression, produce the constant 0.
            var result = new EvalResult(0);
            result.SetMessage(MessageCode.E11104);
            return result;
        }

        public EvalResult EvalAsString(IAssemblingContext context)
        {
            var result = new EvalResult();
            result.SetMessage(Quaneno.Assembly.MessageCode.E11261);
            return result;
        }

        public IExpression ExpandExpression(IAssemblingContext context)
        {
            EvalResult result = EvalAsNumber(context);
            return new NumberExpression(Location, result.ResultAsNumber.Number);
        }

        public IElfExpr GetElfExpr(IAssemblingContext context)
        {
            // The success flag is true even when evaluation reported E11104, so the ELF form is
            // the number 0 without a failure mark.
            return new ElfExpr(new ElfFormat.Core.Exprs.NumberExpr(EvalAsNumber(context).ResultAsNumber.Number), true);
        }

        public string ToListingString()
        {
            return ".paramcount";
        }

        #endregion
    }
}
