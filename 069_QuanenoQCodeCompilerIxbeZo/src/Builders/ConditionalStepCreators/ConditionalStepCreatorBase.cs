using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.ConditionalStepCreators
{
    /// <summary>
    /// Base for conditional step creators. It fills the true and false branches of a conditional
    /// from its child steps.
    /// </summary>
    abstract class ConditionalStepCreatorBase : IConditionalCreator
    {
        public ConditionalStepCreatorBase(PathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        PathStepBuilder stepBuilder;
        public abstract bool TryCreate(IConditionalStep node, out IQCodeStep step);

        protected void BuildSubStep(IStep s, IQCodeStep target)
        {
            var cStep = s as Syntax.Steps.ConditionalStep;
            var conditionalTarget = target as StepConditionalBase;
            var children = ((Node)cStep).Children.OfType<IStep>().ToList();
            // Only one or two child steps are accepted, a true branch and an optional false
            // branch. Any other count leaves the target unchanged.
            if (children.Count == 0 || children.Count > 2)
                return;
            NameModel pname = null;
            IEnumerable<Step> substeps = null;
            bool composite = false;
            if (!checkAndFetchResult(children[0], out composite, out pname, out substeps))
                return;
            // A composite branch adds each built substep. An empty composite still adds an empty
            // branch step.
            if (composite)
            {
                if (substeps.Any())
                {
                    foreach (var ss in substeps)
                        conditionalTarget.AddTruePathStep(ss);
                }
                else
                    conditionalTarget.AddTruePathStep();
            }
            else
                conditionalTarget.TruePath = new NameModel(cStep.TruePath.Name, ((IElement)cStep.TruePath).Location);
            if (children.Count == 2)
            {
                // If the false branch fails validation, the true branch already set above is kept.
                if (!checkAndFetchResult(children[1], out composite, out pname, out substeps))
                    return;
                if (composite)
                {
                    if (substeps.Any())
                    {
                        foreach (var ss in substeps)
                            conditionalTarget.AddFalsePathSteps(ss);
                    }
                    else
                        conditionalTarget.AddFalsePathSteps();
                }
                else
                    conditionalTarget.FalsePath = pname;
            }
        }
        /// <summary>
        /// Returns false for command steps without a keyword and for any step kind other than
        /// command or composite.
        /// </summary>
        private bool checkAndFetchResult(IStep step, out bool isComposite, out NameModel path, out IEnumerable<Step> subSteps)
        {
            if (step is Syntax.Steps.CompositeStep)
            {
                var steps = new List<Step>();
                foreach (var i in ((Syntax.Steps.CompositeStep)step).Steps)
                {
                    var st = stepBuilder.BuildStep(i);
                    steps.Add(st);
                }
                isComposite = true;
                path = null;
                subSteps = steps;
                return true;
            }
            else if (step is Syntax.Steps.CommandStep)
            {
                var name = ((Node)step).Children.OfType<IKeywordToken>().FirstOrDefault();
                if (name == null)
                {
                    isComposite = false;
                    path = null;
                    subSteps = new Step[0];
                    return false;
                }
                path = new NameModel(name.OriginalText, name.Location);
                isComposite = false; subSteps = new Step[0];
                return true;
            }
            else
            {
                isComposite = false;
                path = null;
                subSteps = new Step[0];
                return false;
            }
        }
    }
}
