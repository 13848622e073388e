/*
 * Opens a conditional block with the base behaviour and gives .if as the command text wherever the
 * base needs it.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixStartIfStatement : StartIfStatement
    {
        public TelteNixStartIfStatement(ISrcLoc location, IExpression ex) : base(location,ex)
        { }

        override protected string GetCommandString()
        { return ".if";}
       
    }
}
