/*
 * Raises a user error with the base behaviour, where the message is optional, and gives .error as
 * the command text.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixUserErrorStatement : UserErrorStatement
    {
        public TelteNixUserErrorStatement(ISrcLoc location, IExpression message =null) : base(location, message)
        { }

        override protected string GetCommandString()
        {
            return ".error";
        }

    }
}
