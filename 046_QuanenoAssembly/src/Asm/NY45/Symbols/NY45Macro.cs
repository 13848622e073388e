/*
 * Macro body used by the loop and switch states. It exposes the statement count and a read-only
 * view of the statements for slicing by index. It also turns an ExitmException during execution
 * into the end of the current macro expansion.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.NY45.Exceptions;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.Symbols;

namespace Quaneno.Assembly.Asm.NY45.Symbols
{
    class NY45Macro : Macro
    {
        public NY45Macro(ISrcLoc srcLoc, string name) : base(srcLoc, name)
        {
        }

        public int StatementCount => Statements.Count;

        public IList<IStatement> StatementList => Statements.AsReadOnly();

        public override void Execute(IAssemblingContext context)
        {
            try
            {
                base.Execute(context);
            }
            catch (ExitmException)
            {
                ((NY45AssemblingContext)context).EndMacroExpansion();
            }
        }
    }
}
