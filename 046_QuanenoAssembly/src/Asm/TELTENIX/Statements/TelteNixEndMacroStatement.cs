/*
 * Ends a macro definition with the base behaviour and gives .endmacro as the command text.
 */
using Quaneno.Util;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixEndMacroStatement : EndMacroStatement
    {
        public TelteNixEndMacroStatement(ISrcLoc location):base(location)
        { }

        override protected string GetCommandString()
        { return ".endmacro"; }
    }
}
