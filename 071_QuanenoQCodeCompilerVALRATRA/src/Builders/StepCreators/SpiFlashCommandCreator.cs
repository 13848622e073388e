/*
 * Builds any step type T that carries only an SPI channel, from a command with exactly one
 * expression. The first reserved word found anywhere inside that expression picks the channel:
 * SPI_MISO gives 0 and SPI_MOSI gives 1. Any other word gives null.
 */
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class SpiFlashCommandCreator<T> : ICommandStepCreator
        where T : AbstractStepSpiCommandWithChannel, new()
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var expressions = node.Expressions;
            if (expressions.Count() != 1)
            {
                return null;
            }

            var expr = expressions.First();
            // First throws InvalidOperationException if the expression contains no reserved word.
            var targetToken = expr.Descendant()
                .OfType<ReservedWordToken>()
                .First();

            // The step takes the command's location, while the channel below takes the
            // expression's location.
            var step = new T()
            {
                Location = node.Location
            };
            if (targetToken.Id == ReservedWordId.SPI_MISO)
            {
                step.SpiChannel = new NumberModel(0, expr.Location);
            }
            else if (targetToken.Id == ReservedWordId.SPI_MOSI)
            {
                step.SpiChannel = new NumberModel(1, expr.Location);
            }
            else
            {
                return null;
            }

            return step;
        }
    }
}
