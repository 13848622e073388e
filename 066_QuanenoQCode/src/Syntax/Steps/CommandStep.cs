/*
 * A command step node whose extensions, optional parameter node and expressions are all found
 * among its children by type. Each property filters the child list afresh on every read, so it
 * reflects whatever children exist at that moment.
 */
using Quaneno.QCode.Compiler;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax.Steps
{
    class CommandStep : Node, IStep
    {
        public IEnumerable<IStepExtension> Extensions
        {
            get { return Children.OfType<IStepExtension>(); }
        }

        public ICommandStepParameter Parameter
        {
            get { return (ICommandStepParameter)Children.FirstOrDefault(x => x is ICommandStepParameter); }
        }

        public IEnumerable<IExpression> Expressions
        {
            get
            {
                // When a parameter child exists, only its expressions are returned, and any
                // expression children placed directly on the step are ignored. Parameter returns
                // null when no child implements ICommandStepParameter.
                if (Parameter != null)
                {
                    return Parameter.Expressions;
                }
                else
                {
                    return Children.OfType<IExpression>();
                }
            }
        }

        public void AttachExtension(IErrorCollect ec, IStepExtension extension)
        {
            AppendChildren(extension);
        }

    }
}
