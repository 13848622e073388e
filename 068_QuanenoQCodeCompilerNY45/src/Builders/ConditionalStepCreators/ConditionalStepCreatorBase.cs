/*
 * Serves as the shared base for NY45 conditional-step creators. A subclass recognises its own form
 * of condition in TryCreate and builds the model step, and BuildSubStep fills in that step's
 * branches. The first child step of the syntax node is the true branch and an optional second
 * child is the false branch. checkAndFetchResult turns each child into either a list of built
 * model steps (a composite block, built by the shared PathStepBuilder) or a path name taken from a
 * command's first keyword. No errors are reported here; input with an unexpected shape just leaves
 * branches unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Builders;
namespace Quaneno.QCode.Compiler.NY45.Builders.ConditionalStepCreators
{
    abstract class ConditionalStepCreatorBase : IConditionalCreator
    {
        /// <summary>
        /// Shared with the rest of the builder, so steps inside branch blocks are built the same
        /// way as top-level path steps.
        /// </summary>
        PathStepBuilder stepBuilder;

        public abstract bool TryCreate(IConditionalStep node, out IQCodeStep step);

        public ConditionalStepCreatorBase(PathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        /// <summary>
        /// Expects s to be a ConditionalStep and target to be a StepConditionalBase. The as-casts
        /// give null otherwise, and the first use of either one then throws NullReferenceException.
        /// </summary>
        protected void BuildSubStep(QCode.Syntax.IStep s, IQCodeStep target)
        {
            var condStep = s as ConditionalStep;
            var stepCond = target as StepConditionalBase;

            var trueLst = condStep.Children.OfType<IStep>().ToList();
            // A condition may have one child (the true branch) or two (true, then false); zero or
            // more than two children leave target untouched.
            if (trueLst.Count == 0 || trueLst.Count > 2)
            {
                return;
            }
            NameModel truePath = null;
            IEnumerable<NY45.Model.Step> trueSubSteps = null;
            bool isComposite = false;
            // If the first child is neither a composite nor a command with a keyword, the method
            // stops here and neither branch is filled.
            if (!checkAndFetchResult(trueLst[0], out isComposite, out truePath, out trueSubSteps))
                return;
            if (isComposite)
            {
                // AddTruePathStep is called with no argument, so an empty block still registers
                // something on the true side.
                if (trueSubSteps.Count() == 0)
                {
                    stepCond.AddTruePathStep();
                }
                else
                {
                    foreach (var sub in trueSubSteps)
                    {
                        stepCond.AddTruePathStep(sub);
                    }
                }
            }
            else
            {
                // A jump-style true branch takes its name and location from the syntax node's
                // TruePath, not from the keyword fetched above.
                stepCond.TruePath = new NameModel(condStep.TruePath.Name, condStep.TruePath.Location);
            }

            // Example: children [block of two steps, command with keyword LOOP] give two true-path
            // steps and a FalsePath named LOOP.
            if (trueLst.Count == 2)
            {
                // truePath is reused here to hold the false-branch result; if this fails, the true
                // branch already set stays in place.
                if (!checkAndFetchResult(trueLst[1], out isComposite, out truePath, out trueSubSteps))
                    return;
                if (isComposite)
                {
                    // An empty false block adds nothing, unlike the true branch.
                    foreach (var sub in trueSubSteps)
                    {
                        stepCond.AddFalsePathSteps(sub);
                    }
                }
                else
                {
                    stepCond.FalsePath = truePath;
                }
            }
        }

        /// <summary>
        /// Classifies one branch child. A composite builds each inner step in order and returns the
        /// list with isComposite true. A command returns its first keyword token as a path name, or
        /// returns false if it has no keyword. Anything else returns false. Every path assigns all
        /// three out values, and subSteps is never null.
        /// </summary>
        private bool checkAndFetchResult(QCode.Syntax.IStep step, out bool isComposite, out NameModel path, out IEnumerable<NY45.Model.Step> subSteps)
        {
            var substep = step as CompositeStep;
            if (substep != null)
            {
                //composite step.
                List<NY45.Model.Step> subSteplst = new List<NY45.Model.Step>();
                foreach (var s in substep.Steps)
                {
                    var qs = stepBuilder.BuildStep(s);
                    subSteplst.Add(qs);
                }

                isComposite = true;
                path = null;
                subSteps = subSteplst;
                return true;
            }

            var argStep = step as CommandStep;
            if (argStep != null)
            {
                var children = argStep.Children.OfType<IKeywordToken>().FirstOrDefault();
                if (children == null)
                {
                    isComposite = false;
                    path = null;
                    subSteps = new NY45.Model.Step[0];
                    return false;
                }

                path = new NameModel(children.OriginalText, children.Location);
                isComposite = false;
                subSteps = new NY45.Model.Step[0];
                return true;
            }

            isComposite = false;
            path = null;
            subSteps = new NY45.Model.Step[0];
            return false;
        }
    }
}
