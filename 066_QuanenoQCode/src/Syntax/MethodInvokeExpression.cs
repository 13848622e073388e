/*
 * Expression node for a method call; its command is the first CommandStep child, or null if there
 * is none.
 */
using System.Linq;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Syntax
{
    class MethodInvokeExpression : Node, IExpression
    {
        public CommandStep Command
        {
            get
            {
                return Children.OfType<CommandStep>().FirstOrDefault();
            }
        }
    }
}
