/*
 * Extends the base model walker so that visiting a step also visits the steps nested inside it.
 * Base VisitStep runs first, then decorators forward to their single target, conditionals visit
 * their true and false branches, and set-macros visit their step list.
 */
using Quaneno.QCode.Compiler.NY45.Model.Steps;

namespace Quaneno.QCode.Compiler.NY45.Model
{
    // To Walk through IQCodeStep
    internal class NY45ModelWalker : QCodeModelWalker
    {
        public override void VisitStep(IQCodeStep step)
        {
            base.VisitStep(step);

            StepBgDecorator bg; StepRepeatDecorator repeat; StepConditionalBase cond; StepSetMacro macro;

            // Background and repeat decorators wrap exactly one step, so the walk continues into
            // it and returns without checking the other step kinds.
            if ((bg = step as StepBgDecorator) != null)
            {
                bg.Target.Accept(this);
                return;
            }
            if ((repeat = step as StepRepeatDecorator) != null)
            {
                repeat.TargetStep.Accept(this);
                return;
            }
            if ((cond = step as StepConditionalBase) != null)
            {
                // A null branch or step list is skipped rather than treated as empty.
                if (cond.TrueSteps != null)
                {
                    foreach (var s in cond.TrueSteps)
                    {
                        s.Accept(this);
                    }
                }
                if (cond.FalseSteps != null)
                {
                    foreach (var s in cond.FalseSteps)
                    {
                        s.Accept(this);
                    }
                }
            }
            if ((macro = step as StepSetMacro) != null)
            {
                if (macro.Steps != null)
                {
                    foreach (var s in macro.Steps)
                    {
                        s.Accept(this);
                    }
                }
            }
        }
    }
}
