using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.ConditionalStepCreators
{
    /// <summary>
    /// Base of the creators of conditional steps: fills the true and false branches, each given as
    /// a path name or as a block of steps.
    /// </summary>
    abstract class ConditionalStepCreatorBase : IConditionalCreator
    {
        private readonly PathStepBuilder stepBuilder;

        protected ConditionalStepCreatorBase(PathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        public abstract bool TryCreate(IConditionalStep node, out IQCodeStep step);

        /// <summary>
        /// Only one or two child steps are accepted, a true branch and an optional false branch;
        /// any other count leaves the target unchanged.
        /// </summary>
        protected void BuildSubStep(IConditionalStep node, StepConditionalBase target)
        {
            var children = ((Node)node).Children.OfType<IStep>().ToList();
            if (children.Count == 0 || children.Count > 2)
                return;

            NameModel path;
            List<Step> steps;
            if (!fetchBranch(children[0], out path, out steps))
                return;
            if (steps != null)
            {
                // An empty block still gives an (empty) true branch.
                target.AddTruePathStep();
                steps.ForEach(target.AddTruePathStep);
            }
            else
            {
                target.TruePath = path;
            }

            if (children.Count == 2 && fetchBranch(children[1], out path, out steps))
            {
                if (steps != null)
                {
                    target.AddFalsePathSteps();
                    steps.ForEach(target.AddFalsePathSteps);
                }
                else
                {
                    target.FalsePath = path;
                }
            }
        }

        /// <summary>
        /// Swaps the true and false branches, for a negated condition; an empty true branch then
        /// gets an empty block, so the jump still has a target.
        /// </summary>
        protected static void Invert(StepConditionalBase step)
        {
            var truePath = step.TruePath;
            step.TruePath = step.FalsePath;
            step.FalsePath = truePath;

            var trueSteps = step.TrueSteps;
            step.TrueSteps = step.FalseSteps;
            step.FalseSteps = trueSteps;

            if (step.TruePath == null && step.TrueSteps == null)
                step.AddTruePathStep();
        }

        /// <summary>
        /// A block gives its built steps; a command gives the path its first keyword names.
        /// </summary>
        private bool fetchBranch(IStep step, out NameModel path, out List<Step> steps)
        {
            path = null;
            steps = null;
            var block = step as Syntax.Steps.CompositeStep;
            if (block != null)
            {
                steps = block.Steps.Select(o => stepBuilder.BuildStep(o)).ToList();
                return true;
            }
            if (step is Syntax.Steps.CommandStep)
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
