/*
 * Builds a stop step of the T variant whose thread is the first number token found anywhere under
 * the command's first expression.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class StopTCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var exps = node.Expressions.ToList();
            // Unlike most creators here, the operand's Location comes from the whole first
            // expression, not the number token. Indexing [0] throws when the command has no
            // expressions.
            return new StepSystemFunctionStopT()
                       {
                           Thread = new Operand(exps[0].Descendant().OfType<INumberToken>().First().Value)
                                        {
                                            Location = exps[0].Location
                                        }
                       };
        }
    }
}
