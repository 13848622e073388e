/*
 * Leaves a macro expansion early with the base behaviour and gives .exitm as its command text.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixExitMStatement : ExitmStatement
    {
        public TelteNixExitMStatement(ISrcLoc location) : base(location)
        { }

        override protected string GetCommandString()
        { return ".exitm";}
    }
}
