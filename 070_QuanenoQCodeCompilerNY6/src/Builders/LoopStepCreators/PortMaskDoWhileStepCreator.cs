/*
 * Builds a do-while step for a port compared with a mask list. LoopConditionHelper.TryGetPortMask
 * gives the port operand, the masks and a negation flag. A StepDoWhilePortMaskValue is then filled
 * with the port, the flag, the masks and the body built from the loop's statements.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using IExpression = Quaneno.QCode.Syntax.IExpression;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.LoopStepCreators
{
    /// <summary>
    /// Builds a do-while step from a port compared with a mask list ("pa == [1,0,X,1]"),
    /// optionally negated with Not.
    /// </summary>
    internal class PortMaskDoWhileStepCreator : DoWhileStepCreatorBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public PortMaskDoWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            Operand port;
            List<StepPortMask> masks;
            bool invert;
            // Any condition that is not a port mask compare returns null, and no body is built.
            if (!LoopConditionHelper.TryGetPortMask(condition, out port, out masks, out invert))
                return null;

            // Negation is kept as IsInvert on the loop, since there are no branches to swap.
            var loop = new StepDoWhilePortMaskValue { Op = port, IsInvert = invert };
            loop.SetPortMasks(masks);
            // The body is built last, only after the condition has been accepted.
            loop.Step = LoopConditionHelper.BuildBody(stepBuilder, steps);
            return loop;
        }
    }
}
