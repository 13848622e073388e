/*
 * Turns a while loop whose condition is a port mask compare into an NY6 while-port-mask step. The
 * condition is read first, and the creator returns null when the condition is not in that form.
 * The body is built only after a match, so a creator that declines never builds the loop's steps.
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
    /// Builds a while step from a port compared with a mask list ("pa == [1,0,X,1]"),
    /// optionally negated with Not.
    /// </summary>
    internal class PortMaskWhileStepCreator : WhileStepCreatorBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public PortMaskWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        protected override IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            Operand port;
            List<StepPortMask> masks;
            bool invert;
            if (!LoopConditionHelper.TryGetPortMask(condition, out port, out masks, out invert))
                return null;

            // The Not is kept as IsInvert on the loop step itself, not on a separate condition
            // step.
            var loop = new StepWhilePortMaskValue { Op = port, IsInvert = invert };
            loop.SetPortMasks(masks);
            loop.Step = LoopConditionHelper.BuildBody(stepBuilder, steps);
            return loop;
        }
    }
}
