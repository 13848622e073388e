/*
 * Loop header node exposing its expression children in child order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax
{
    class LoopExpression : Node, IExpression
    {
        public IEnumerable<IExpression> Expressions {
            get { return Children.OfType<IExpression>(); }
        }
    }
}
