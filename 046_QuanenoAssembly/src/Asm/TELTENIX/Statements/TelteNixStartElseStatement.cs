/*
 * Starts the else branch of a conditional with the base behaviour and gives .else as its command
 * text.
 */
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixStartElseStatement : StartElseStatement
    {
        public TelteNixStartElseStatement(ISrcLoc location) : base(location)
        { }

        override protected string GetCommandString()
        {
            return ".else";
        }

    }
}
