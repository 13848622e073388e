/*
 * Tuple of register operands: only PrimitiveExpression children, in child order, with other
 * children skipped.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax
{
    public class RegTupleExpression : Node, IExpression
    {
        public IEnumerable<PrimitiveExpression> Expressions
        {
            get
            {
                return Children.OfType<PrimitiveExpression>();
            }
        }
    }
}
