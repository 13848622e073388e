/*
 * A parameter node that exposes, in child order, those of its children that are expressions.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax.Steps
{
    class CommandStepParameter : Node, ICommandStepParameter
    {
        public IEnumerable<IExpression> Expressions
        {
            get { return Children.OfType<IExpression>(); }
        }

    }
}
