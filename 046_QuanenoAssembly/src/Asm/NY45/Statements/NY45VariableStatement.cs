/*
 * Handles VARIABLE name[=expr], .... Each name that is not yet a symbol is assigned its
 * expression, or 0 when none is given, through an NY45AssignStatement run by the context. A name
 * already bound to a DefinitionSymbol is left as it is. A name bound to any other kind of symbol
 * is reported as E11004, both at this statement and at its earlier definition. Inside a macro
 * definition the statement is only listed and stored.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using System.Collections.Generic;
    using System.Text;
    using Quaneno.Assembly.Asm.NY45.Expressions;
    using Quaneno.Assembly.Asm.Parser;
    using Quaneno.Assembly.Asm.Service;
    using Quaneno.Assembly.Asm.Statements;
    using Quaneno.Assembly.Asm.States;
    using Quaneno.Assembly.Asm.Symbols;

    internal class NY45VariableStatement : AbstractStatement
    {
        #region Members
        private const string CommandString = "VARIABLE";
        private readonly AssignElementList _elements;
        #endregion Members
        #region Constructors
        public NY45VariableStatement(ISrcLoc location, AssignElementList elements)
            : base(location)
        {
            _elements = elements;
        }
        #endregion Constructors
        #region Methods
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            // Composes text such as "VARIABLE a, b=3, ", with a comma and space after every
            // element, including the last.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(CommandString);
            stringBuilder.Append(" ");
            IList<AssignElement> defs = _elements.ElementList;
            foreach (AssignElement def in defs)
            {
                if (def.Expression == null)
                {
                    stringBuilder.AppendFormat("{0}, ", def.Name);
                }
                else
                {
                    stringBuilder.AppendFormat("{0}={1}, ", def.Name, def.Expression.ToListingString());
                }
            }

            context.ListingWriter.Write(Location);

            // The macro check comes after listing, so a statement recorded into a macro still gets
            // its listing line.
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            ISymbolService service = context.ServiceProvider.GetService<ISymbolService>();
            foreach (AssignElement def in defs)
            {
                // With neither name defined, VARIABLE a, b=3 assigns a=0 and b=3. Running it again
                // leaves both values untouched as long as they are DefinitionSymbols.
                if (!service.TryLookupSymbol(context.ServiceProvider, def.Name, out ISymbol symbol))
                {
                    if (def.Expression == null)
                    {
                        context.DoStatement(new NY45AssignStatement(Location, def.Name, new NY45NumberExpression(Location, 0)));
                    }
                    else
                    {
                        context.DoStatement(new NY45AssignStatement(Location, def.Name, def.Expression));
                    }
                }
                else if (!(symbol is DefinitionSymbol))
                {
                    context.AddMessage(Location, MessageCode.E11004, new[] { def.Name });
                    context.AddMessage(symbol.DefineLocation, MessageCode.E11004, new[] { def.Name });
                }
            }
        }
        #endregion PublicMethods
    }
}
