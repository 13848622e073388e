/*
 * Wraps a for loop's operands and body into a StepFor. The loop variable, start, end and increment
 * operands are stored as given. The body steps are each built through the injected path step
 * builder into one StepCollection.
 */
using Quaneno.QCode.Compiler.Builders;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.LoopStepCreators
{
    internal class ForStepCreator : ForStepCreatorBase
    {
        private IPathStepBuilder _stepBuilder;
        public ForStepCreator(IPathStepBuilder builder)
        {
            _stepBuilder = builder;
        }    
        protected override IForStep CreateStep(Operand op, Operand start, Operand end, Operand increment, IEnumerable<IStep> steps)
        {
            var forStep = new StepFor();
            forStep.Op = op;
            forStep.Start = start;
            forStep.End = end;
            forStep.Increment = increment;
            // An empty steps sequence still yields an empty StepCollection rather than a null
            // body.
            var step = new StepCollection();
            foreach (var s in steps)
            {
                step.Steps.Add(_stepBuilder.BuildStep(s));
            }
            forStep.Step = step;
            return forStep;
        }
    }
}
