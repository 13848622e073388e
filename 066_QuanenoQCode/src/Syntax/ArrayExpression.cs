/*
 * Array literal node whose elements are its expression children in child order, with other
 * children skipped.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax
{
    public class ArrayExpression : Node, IExpression
    {
        public IEnumerable<IExpression> Expressions
        {
            get
            {
                return Children.OfType<IExpression>();
            }
        }
    }
}
