using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    /// <summary>
    /// Base of the command creators that take exactly one number argument, such as a thread or a
    /// channel; the subclass builds the step from that number token.
    /// </summary>
    abstract class NumberArgCreator : ICommandStepCreator, IArgPattern
    {
        public IEnumerable<string> AcceptFormats()
        {
            return new string[] { "number" };
        }

        public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
        {
            // Only a single plain number matches; no argument or several arguments do not.
            if (parameter == null)
            {
                return null;
            }
            IExpression[] parameters = parameter.Expressions.ToArray();
            if (parameters.Length != 1 || getNumber(parameters[0]) == null)
            {
                return null;
            }
            return this;
        }

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            return Create(node, getNumber(node.Parameter.Expressions.First()));
        }

        protected abstract IQCodeStep Create(CommandStep node, INumberToken num);

        private static INumberToken getNumber(IExpression expression)
        {
            return (expression as PrimitiveExpression)?.InnerToken as INumberToken;
        }
    }
}
