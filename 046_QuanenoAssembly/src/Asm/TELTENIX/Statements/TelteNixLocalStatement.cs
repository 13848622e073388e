/*
 * Declares local names with the base behaviour and gives .local as the command text wherever the
 * base needs it.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Symbols;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixLocalStatement : LocalStatement
    {
        public TelteNixLocalStatement(ISrcLoc srcLoc, IdListNode locals) : base (srcLoc, locals)
        { }

        override protected string GetCommandString() { return ".local"; }
    }
}
