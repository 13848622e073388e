/*
 * Handles an assignment whose symbol may be redefined later. Inside a macro definition the
 * statement is only recorded into the macro. Otherwise the expression is evaluated, echoed to the
 * listing, and either creates a new DefinitionSymbol or updates the existing one. Process picks
 * the path by looking the name up in the symbol service. AddNewSymbol also registers the value
 * with the binary-file generator, and ModifyOldDefinition handles macro parameter symbols before
 * rewriting a definition's value.
 */
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.Statements
{
    internal class AssignStatement : AbstractStatement
    {
        private readonly IExpression _expr;
        private readonly string _name;


        public AssignStatement(ISrcLoc location, string name, IExpression expr)
            : base(location)
        {
            _name = name;
            _expr = expr;
        }


        public override void Process(StateStack stack, IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);

            // Statements met while a macro is being defined are stored on that macro rather than
            // evaluated now, so no symbol is touched here.
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            var evalR = _expr.EvalAsNumber(context);
            // A failed evaluation reports its own message code and arguments at this statement and
            // leaves the symbol table unchanged.
            if (!evalR.EvalOk)
            {
                context.AddMessage(Location, evalR.Message.Code, evalR.Message.Args);
                return;
            }

            var slv = context.ServiceProvider.GetService<ISymbolService>();
            context.ListingWriter.Write(Location, $";{_name} = {evalR.ResultAsNumber}");

            if (slv.TryLookupSymbol(context.ServiceProvider, _name, out var oldSym))
            {
                ModifyOldDefinition(context, oldSym, evalR);
            }
            else
            {
                AddNewSymbol(_name, _expr, evalR, context);
            }
        }

        protected ISymbol AddNewSymbol(string name, IExpression expr, EvalResult evalR, IAssemblingContext context)
        {
            var slv = context.ServiceProvider.GetService<ISymbolService>();
            // A label in the result makes the value relative to that label's segment, so it is
            // exported with the label name and offset; with no label the value is exported as
            // absolute.
            var segLabel = evalR.EvalSymbol as Label;
            var num = evalR.ResultAsNumber;
            int snum = num.Number;

            var newSym = new DefinitionSymbol(Location, name, num, segLabel, expr);
            slv.AddSymbol(Location, newSym);

            if (segLabel != null)
                context.BinfileGenerator.AddSymbol(newSym.Name, segLabel.Name, snum);
            else
                context.BinfileGenerator.AddAbsSymbol(newSym.Name, snum);

            return newSym;
        }


        private void ModifyOldDefinition(IAssemblingContext context, ISymbol oldsym, EvalResult evalR)
        {
            // An unresolved macro parameter that carries a name gets a fresh symbol under that
            // name and is then fixed to the new value; with no name there is nothing to define, so
            // E11234 is reported.
            if (oldsym is MacroParameterFail macfail)
            {
                var mname = macfail.SymName;
                if (string.IsNullOrEmpty(mname))
                {
                    context.AddMessage(Location, MessageCode.E11234);
                    return;
                }
                var newSym = AddNewSymbol(mname, _expr, evalR, context);
                macfail.Fix(evalR.ResultAsNumber, newSym);
                return;
            }

            if (oldsym is MacroParameter macpar)
            {
                macpar.Value = evalR.ResultAsNumber;
                // The new value is pushed down the chain of parameters each one forwards to; if
                // the chain ends at a non-parameter symbol, that symbol becomes the one checked
                // and updated below.
                while (macpar.ExtSymbol is MacroParameter)
                {
                    macpar = (MacroParameter)macpar.ExtSymbol;
                    macpar.Value = evalR.ResultAsNumber;
                }
                if (macpar.ExtSymbol != null)
                    oldsym = macpar.ExtSymbol;
            }

            var oldDel = oldsym as DefinitionSymbol;
            if (oldDel == null)
            {
                context.AddMessage(Location, MessageCode.E11234);
                context.AddMessage(oldsym.DefineLocation, MessageCode.E11234);
                return;
            }
            // Constants cannot be reassigned, so E00058 is reported both here and at the
            // constant's original definition.
            if (oldDel is ConstantSymbol)
            {
                context.AddMessage(Location, MessageCode.E00058);
                context.AddMessage(oldsym.DefineLocation, MessageCode.E00058);
                return;
            }
            if (oldDel is DefinitionSymbol del)
            {
                // Both value and label are replaced, so a redefinition can switch a symbol between
                // segment-relative and absolute.
                del.NumberValue = evalR.ResultAsNumber;
                del.Label = evalR.EvalSymbol as Label;
            }
        }
    }
}
