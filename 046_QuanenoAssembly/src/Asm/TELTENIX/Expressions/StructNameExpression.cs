/*
 * Resolves a struct member reference to its offset. The stored name is split at the first "::"
 * into a struct symbol name and a member name, the struct symbol is looked up, and it is asked for
 * the member's offset. Expansion returns the expression itself, the string form is the raw name,
 * boolean use is always false, and ELF output is the evaluated offset as a constant.
 */
#region Imports

using System;
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.TELTENIX.Symbols;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Chips;
using Quaneno.ElfFormat.Core.Exprs;

#endregion

namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    internal class StructNameExpression : IExpression, IElement
    {
        private readonly string _name;

        public StructNameExpression(ISrcLoc srcLoc, string name)
        {
            Location = srcLoc;
            _name = name;
        }

        #region IElement Members

        public ISrcLoc Location { get; set; }

        #endregion

        #region IExpression Members

        public EvalResult EvalAsBool(IAssemblingContext context)
        {
            return new EvalResult(false);
        }

        public EvalResult EvalAsNumber(IAssemblingContext context)
        {
            var name = _name;
            string symbolName;
            // Example: "Point::x" looks up Point and asks for x; "A::b::c" looks up A and asks for
            // "b::c"; a name with no "::" is used both as the symbol name and as the member name.
            int idx = name.IndexOf("::", StringComparison.Ordinal);
            if (idx != -1)
            {
                symbolName = name.Substring(0, idx);
                name = name.Substring(idx + 2);
            }
            else
            {
                symbolName = name;
            }

            ISymbol symbol;
            if (!context.ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(context.ServiceProvider, symbolName, out symbol))
            {
                var error = new EvalResult();
                error.SetMessage(MessageCode.E11007); // undefined variable
                return error;
            }
            // A symbol that exists but is not a struct gets the same undefined error as a missing
            // one.
            var str = symbol as IStructSymbol;
            if (str == null)
            {
                var error = new EvalResult();
                error.SetMessage(MessageCode.E11007); // undefined variable
                return error;
            }
            return str.GetOffset(name);
        }

        public EvalResult EvalAsString(IAssemblingContext context)
        {
            return new EvalResult(_name);
        }

        public IExpression ExpandExpression(IAssemblingContext context)
        {
            return this;
        }

        public IElfExpr GetElfExpr(IAssemblingContext context)
        {
            // The success flag is always true here; an evaluation error is not reflected in the
            // ELF expression.
            return new ElfExpr(new ElfFormat.Core.Exprs.NumberExpr(EvalAsNumber(context).ResultAsNumber.Number), true);
        }

        public string ToListingString()
        {
            return string.Format(".struct {0}", _name);
        }

        #endregion
    }
}
