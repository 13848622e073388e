/*
 * Parse node whose ExprList builds a new list of its IExpression children, in order, on every
 * read.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Asm.Parser
{
    internal class ExprListNode : AbstractNode
    {
        public IList<IExpression> ExprList { get { return Children.OfType<IExpression>().ToList(); } }
    }
}
