/*
 * Builds a stop step of the M variant for the thread numbered by the first number token found
 * anywhere under the command's first expression.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class StopMCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // This reads node.Expressions, not node.Parameter, and Descendant walks the whole
            // subtree. Indexing [0] throws on an empty list, and First() throws when no number
            // exists.
            var number = node.Expressions.ToList()[0].Descendant().OfType<INumberToken>().First();
            var step = new StepSystemFunctionStopM()
                           {
                               Thread = new Operand(number.Value)
                                            {
                                                Location = number.Location
                                            }
                           };
            return step;
        }
    }
}
