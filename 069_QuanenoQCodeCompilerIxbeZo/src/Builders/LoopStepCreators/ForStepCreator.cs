/*
 * Builds a StepFor from the loop variable, start, end and increment operands plus the loop body.
 * The operands are stored as given, without checks. Each body statement is turned into a compiled
 * step by the injected builder, in source order, and the results are gathered into one
 * StepCollection.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.LoopStepCreators
{
    /// <summary>
    /// 「for」を作成する
    /// </summary>
    class ForStepCreator : ForStepCreatorBase
    {
        IPathStepBuilder _stepBuilder;

        public ForStepCreator(IPathStepBuilder builder)
        {
            this._stepBuilder = builder;
        }

        protected override IForStep CreateStep(Operand op, Operand start, Operand end, Operand increment, IEnumerable<Quaneno.QCode.Syntax.IStep> steps)
        {
            var step = new StepFor();
            step.Op = op;
            step.Start = start;
            step.End = end;
            step.Increment = increment;

            var stepCollection = new StepCollection();
            foreach (var s in steps)
                stepCollection.Steps.Add(_stepBuilder.BuildStep(s));

            step.Step = stepCollection;

            return step;
        }
    }
}
