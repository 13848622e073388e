/*
 * Ends a conditional block with the base behaviour and gives .endif as the command text.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixEndIfStatement : EndIfStatement
    {
        public TelteNixEndIfStatement(ISrcLoc location) : base(location)
        { }

        override protected string GetCommandString()
        {
            return ".endif";
        }

    }
}
