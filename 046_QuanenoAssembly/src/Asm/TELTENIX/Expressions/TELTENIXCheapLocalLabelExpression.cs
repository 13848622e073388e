/*
 * Refers to a cheap local label by name: the base name is mangled by
 * ICheapLocalLabelService.ManglingName into the name looked up in the symbol service. Numeric
 * evaluation returns the symbol's own evaluation or an undefined-variable error. ELF output emits
 * a symbol reference when the label is not found or evaluates to a symbol, and a constant number
 * otherwise. Boolean use and expansion throw.
 */
#region Imports

using System;
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.ElfFormat.Core.Exprs;

#endregion

namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    internal class TELTENIXCheapLocalLabelExpression : IExpression, IElement
    {
        public TELTENIXCheapLocalLabelExpression(ISrcLoc srcLoc, IdToken id)
        {
            Location = srcLoc;
            // Drops the final character of the token text; ToListingString and the undefined
            // message append "?" to the base name instead.
            BaseName = id.Text.Substring(0, id.Text.Length - 1);
        }

        #region IElement Members

        public ISrcLoc Location { get; set; }

        #endregion

        #region IExpression Members

        public string BaseName { get; set; }

        #endregion

        #region IExpression Members

        public EvalResult EvalAsBool(IAssemblingContext context)
        {
            throw new NotSupportedException();
        }

        public EvalResult EvalAsNumber(IAssemblingContext context)
        {
            var lls = context.ServiceProvider.GetService<ICheapLocalLabelService>();
            var symSvc = context.ServiceProvider.GetService<ISymbolService>();
            ISymbol symbol;
            string mangledName = lls.ManglingName(BaseName);
            if (symSvc.TryLookupSymbol(context.ServiceProvider, mangledName, out symbol))
            {
                return symbol.Evaluate();
            }
            var result = new EvalResult();
            // Both the string result and the message carry the name with "?" appended, so error
            // text shows the label as written in listings.
            result.ResultAsString = BaseName + "?";
            result.SetMessage(MessageCode.E11007, BaseName + "?"); // undefined variable
            return result;
        }

        public EvalResult EvalAsString(IAssemblingContext context)
        {
            var result = new EvalResult();
            result.SetMessage(Quaneno.Assembly.MessageCode.E11261); // expression not suppport.
            return result;
        }

        #endregion

        public IExpression ExpandExpression(IAssemblingContext context)
        {
            throw new NotSupportedException();
        }

        public IElfExpr GetElfExpr(IAssemblingContext context)
        {
            var lls = context.ServiceProvider.GetService<ICheapLocalLabelService>();
            var symSvc = context.ServiceProvider.GetService<ISymbolService>();
            ISymbol symbol;
            string mangledName = lls.ManglingName(BaseName);
            // A label not found here is not reported: the mangled name is turned into a symbol
            // index and emitted as a symbol reference.
            if (!symSvc.TryLookupSymbol(context.ServiceProvider, mangledName, out symbol))
            {
                return new ElfExpr(
                    new SymbolExpr(context.BinfileGenerator.GetSymbolIndex(mangledName)), true);
            }
            var result = symbol.Evaluate();

            // A label that evaluates to another symbol is emitted as a reference to that symbol's
            // name; only a plain number becomes a constant.
            if (result.EvalSymbol != null)
            {
                return new ElfExpr(
                    new SymbolExpr(context.BinfileGenerator.GetSymbolIndex(result.EvalSymbol.Name)), true);
            }
            return new ElfExpr(new NumberExpr(result.ResultAsNumber.Number), true);
        }

        public string ToListingString()
        {
            return BaseName + "?";
        }
    }
}
