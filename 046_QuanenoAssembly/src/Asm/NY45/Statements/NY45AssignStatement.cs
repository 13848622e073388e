/*
 * Assignment statement for this assembler family, with all behaviour inherited from
 * AssignStatement unchanged.
 */
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    class NY45AssignStatement : AssignStatement
    {
        public NY45AssignStatement(ISrcLoc location, string name, IExpression expr) : base(location, name, expr)
        {
        }
    }
}
