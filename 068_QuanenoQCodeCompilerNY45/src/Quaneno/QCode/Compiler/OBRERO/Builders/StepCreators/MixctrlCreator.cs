/*
 * Builds a StepSystemFunctionMix from a command's numeric literal arguments. The first four
 * numbers fill CH0 to CH3 in order.
 */
using System.Linq;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    class MixctrlCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var step = new StepSystemFunctionMix();

            // Only primitive expressions whose token is a number are kept; other arguments are
            // skipped, not counted.
            var nums = node.Parameter.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).OfType<INumberToken>().ToList();
            // With fewer than four numbers the remaining CH fields keep their defaults, so "1, 2"
            // sets only CH0=1 and CH1=2.
            if (nums.Count >= 1)
            {
                step.CH0 = nums[0].Value;
            }
            if (nums.Count >= 2)
            {
                step.CH1 = nums[1].Value;
            }
            if (nums.Count >= 3)
            {
                step.CH2 = nums[2].Value;
            }
            if (nums.Count >= 4)
            {
                step.CH3 = nums[3].Value;
            }
            // With five or more numbers the filled step is dropped and null is returned.
            if (nums.Count >= 5)
            {
                return null;
            }

            return step;
        }
    }
}
