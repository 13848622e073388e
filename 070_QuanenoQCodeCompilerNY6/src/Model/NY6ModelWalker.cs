using Quaneno.QCode.Compiler.NY6.Model.Steps;

namespace Quaneno.QCode.Compiler.NY6.Model
{
    /// <summary>
    /// Walks the program model and also steps into the steps a step holds: the target of a
    /// background or repeat decorator, both branches of a conditional, and the steps of a step
    /// collection or repeat set.
    /// </summary>
    internal class NY6ModelWalker : QCodeModelWalker
    {
        public override void VisitStep(IQCodeStep step)
        {
            base.VisitStep(step);

            if (step is StepBgDecorator bg)
            {
                bg.Target.Accept(this);
                return;
            }
            if (step is StepRepeatDecorator repeat)
            {
                repeat.TargetStep.Accept(this);
                return;
            }
            if (step is StepConditionalBase cond)
            {
                // Either branch list may be null; a null list is skipped.
                if (cond.TrueSteps != null)
                {
                    foreach (var s in cond.TrueSteps)
                        s.Accept(this);
                }
                if (cond.FalseSteps != null)
                {
                    foreach (var s in cond.FalseSteps)
                        s.Accept(this);
                }
            }
            else if (step is StepCollection collection)
            {
                foreach (var s in collection.Steps)
                    s.Accept(this);
            }
            else if (step is StepRepeatSet set)
            {
                foreach (var s in set.Steps)
                    s.Accept(this);
            }
        }
    }
}
