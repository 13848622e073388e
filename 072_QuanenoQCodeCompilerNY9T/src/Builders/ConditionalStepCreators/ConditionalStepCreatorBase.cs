using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.ConditionalStepCreators
{
    /// <summary>
    /// Base for conditional step creators. It fills the true and false branches of a conditional
    /// from its child steps.
    /// </summary>
    abstract class ConditionalStepCreatorBase : IConditionalCreator
    {
        PathStepBuilder stepBuilder;

        public ConditionalStepCreatorBase(PathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        public abstract bool TryCreate(IConditionalStep node, out IQCodeStep step);

        /// <summary>
        /// Only one or two child steps are accepted, a true branch and an optional false branch.
        /// Any other count leaves the target unchanged.
        /// </summary>
        protected void BuildSubStep(IStep s, IQCodeStep target)
        {
            var condStep = s as ConditionalStep;
            var stepCond = target as StepConditionalBase;
            var children = ((Node)condStep).Children.OfType<IStep>().ToList();
            if (children.Count == 0 || children.Count > 2)
                return;

            NameModel pathName;
            IEnumerable<Step> subSteps;
            bool composite;
            if (!checkAndFetchResult(children[0], out composite, out pathName, out subSteps))
                return;
            // A composite branch adds each built substep; an empty composite still adds an empty
            // branch step.
            if (composite)
            {
                if (subSteps.Any())
                {
                    foreach (var sub in subSteps)
                        stepCond.AddTruePathStep(sub);
                }
                else
                    stepCond.AddTruePathStep();
            }
            else
                stepCond.TruePath = new NameModel(condStep.TruePath.Name, ((IElement)condStep.TruePath).Location);

            if (children.Count == 2)
            {
                // If the false branch cannot be fetched, the true branch set above is kept.
                if (!checkAndFetchResult(children[1], out composite, out pathName, out subSteps))
                    return;
                if (composite)
                {
                    if (subSteps.Any())
                    {
                        foreach (var sub in subSteps)
                            stepCond.AddFalsePathStep(sub);
                    }
                    else
                        stepCond.AddFalsePathStep();
                }
                else
                    stepCond.FalsePath = pathName;
            }
        }

        /// <summary>
        /// Returns false for command steps without a keyword and for any step kind other than
        /// command or composite.
        /// </summary>
        private bool checkAndFetchResult(IStep step, out bool isComposite, out NameModel path, out IEnumerable<Step> subSteps)
        {
            isComposite = false;
            path = null;
            subSteps = new Step[0];
            if (step is CompositeStep)
            {
                var steps = new List<Step>();
                foreach (var item in ((CompositeStep)step).Steps)
                {
                    steps.Add(stepBuilder.BuildStep(item));
                }
                isComposite = true;
                subSteps = steps;
                return true;
            }
            if (step is CommandStep)
            {
                var name = ((Node)step).Children.OfType<IKeywordToken>().FirstOrDefault();
                if (name == null)
                    return false;
                path = new NameModel(name.OriginalText, name.Location);
                return true;
            }
            return false;
        }
    }
}
