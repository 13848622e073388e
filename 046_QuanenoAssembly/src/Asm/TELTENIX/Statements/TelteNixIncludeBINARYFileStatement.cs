/*
 * Includes a binary file with the base behaviour and gives .incbin as the command text wherever
 * the base needs it.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixIncludeBinaryFileStatement: IncludeBinaryFileStatement
    {
        public TelteNixIncludeBinaryFileStatement(ISrcLoc location, IExpression expr):base(location, expr)
        { }

        override protected string GetCommandString()
        { return ".incbin"; }
    }
}
