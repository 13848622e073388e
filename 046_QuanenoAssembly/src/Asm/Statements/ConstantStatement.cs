/*
 * Defines a constant symbol whose value must not change, and leaves the listing format to
 * subclasses. Process writes the listing and, inside a macro definition, only records the
 * statement into the macro. Otherwise it evaluates the expression and either creates a
 * ConstantSymbol or checks it against an existing symbol of the same name. CreateSymbol registers
 * the value with the binary-file generator before the symbol itself is added to the symbol
 * service.
 */
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.Statements
{
    internal abstract class ConstantStatement : AbstractStatement
    {
        private readonly IExpression _expr;
        private readonly string _name;


        protected ConstantStatement(ISrcLoc location, string name, IExpression expr)
            : base(location)
        {
            _name = name;
            _expr = expr;
        }


        protected abstract void OutputListing(IAssemblingContext context, string name, IExpression expr);


        public override void Process(StateStack stack, IAssemblingContext context)
        {
            // Listing output comes before the macro-definition check, so statements captured into
            // a macro body still appear in the listing.
            OutputListing(context, _name, _expr);

            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            var evalR = _expr.EvalAsNumber(context);
            if (!evalR.EvalOk)
            {
                context.AddMessage(Location, evalR.Message.Code, evalR.Message.Args);
                return;
            }

            var slv = context.ServiceProvider.GetService<ISymbolService>();
            if (slv.TryLookupSymbol(context.ServiceProvider, _name, out var oldSym))
            {
                CheckOldSymbol(stack, context, oldSym, evalR);
            }
            else
            {
                var newSym = CreateSymbol(stack, _name, _expr, evalR, context);
                slv.AddSymbol(Location, newSym);
                // The value comment is listed only for a newly created constant; repeated or
                // rejected definitions add nothing here.
                context.ListingWriter.Write(Location, $";{_name} = {evalR.ResultAsNumber}");
            }
        }

        private void CheckOldSymbol(
            StateStack stack,
            IAssemblingContext context,
            ISymbol findSym,
            EvalResult evalR
            )
        {
            if (findSym is ConstantSymbol csym)
            {
                // A redefinition with the same number and the same label is accepted silently: two
                // definitions both giving 4 with no label pass, while 4 then 5 reports E00058 at
                // both places.
                if ((csym.NumberValue == evalR.ResultAsNumber) && (csym.Label == evalR.EvalSymbol))
                    return;

                context.AddMessage(findSym.DefineLocation, MessageCode.E00058);
                context.AddMessage(Location, MessageCode.E00058);
                return;
            }
            else if (findSym is MacroParameterFail macfail)
            {
                var mname = macfail.SymName;
                if (string.IsNullOrEmpty(mname))
                {
                    context.AddMessage(Location, MessageCode.E11234);
                    return;
                }
                var slv = context.ServiceProvider.GetService<ISymbolService>();
                var newSym = CreateSymbol(stack, mname, _expr, evalR, context);
                slv.AddSymbol(Location, newSym);
                macfail.Fix(evalR.ResultAsNumber, newSym);
                return;
            }

            // Any other kind of existing symbol clashes with the constant name and is reported as
            // E11004 with the name.
            context.AddMessage(Location, MessageCode.E11004, _name);
        }

        private ConstantSymbol CreateSymbol(StateStack stack, string name, IExpression expr, EvalResult evalR, IAssemblingContext context)
        {
            // With case folding on, the constant is stored under its lower-cased name, matching
            // how GlobalState normalizes its keys.
            if (stack.CurrentState.IgnoreCase)
                name = name.ToLower();

            var segLabel = evalR.EvalSymbol as Label;
            var num = evalR.ResultAsNumber;
            int snum = num.Number;

            if (segLabel != null)
                context.BinfileGenerator.AddSymbol(name, segLabel.Name, snum);
            else
                context.BinfileGenerator.AddAbsSymbol(name, snum);

            // The stored expression is the expanded form of the source expression.
            return new ConstantSymbol(Location, name, num, segLabel, expr.ExpandExpression(context));
        }
    }
}
