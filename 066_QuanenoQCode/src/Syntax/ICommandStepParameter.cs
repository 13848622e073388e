/*
 * A command step parameter node that carries a sequence of expressions.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Syntax
{
    public interface ICommandStepParameter : INode
    {
        IEnumerable<IExpression> Expressions { get; }
    }
}
