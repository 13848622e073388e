/*
 * Adds nothing to the base macro expansion. It only gives TELTENIX source its own statement type
 * with the same constructor.
 */
using Quaneno.Util;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXExpandMacroStatement : ExpandMacroStatement
    {
        public TELTENIXExpandMacroStatement(ISrcLoc location, Macro macro, params IExpression[] parameters) : base(location, macro, parameters)
        { }
    }
}
