/*
 * Walks the program model with a visitor. It runs every path rule on each path and calls each
 * step's own validate method. Validate stores the error collector in a field before the walk so
 * the callbacks can reach it. The IValidateElementService from the provider records finished
 * paths, so a path reached again is not validated again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Validators.PathRules;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    class PathValidator : INy7Validator
    {
        private readonly IServiceProvider provider;
        IErrorCollect ec;
        /// <summary>
        /// For each path, rules run in the order added.
        /// </summary>
        List<IPathValidateRule> rules = new List<IPathValidateRule>();
        public PathValidator(IServiceProvider provider)
        {
            this.provider = provider;
            rules.Add(new SpecialPathAsBgPathRule());
			rules.Add(new SpecialPathStepSupportValidateRule());
			rules.Add(new PathNameValidateRule());
			rules.Add(new SpecialPathSupportValidateRule());
            rules.Add(new SubroutineValidateRule());
			rules.Add(new SpecialPathOptionValidateRule());
			rules.Add(new SentenceStepValidateRule());
        }

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            this.ec = ec;
            var visitor = new PathVisitor(provider.GetService<IValidateElementService>())
            {
                PathAction = validateSingle,
                StepAction = validateStep
            };
            prog.Accept(visitor);
        }

        private void validateSingle(IQCodePath path)
        {
            foreach (var item in rules)
            {
                item.ValidatePath(path, ec, provider);
            }
        }

        private void validateStep(IQCodeStep step)
        {
            (step as Step).validate(ec, provider);
        }

        private class PathVisitor : QCodeModelWalker
        {
            public Action<IQCodePath> PathAction;
            public Action<IQCodeStep> StepAction;
            IValidateElementService validateSet;
            public PathVisitor(IValidateElementService validateSet)
            {
                this.validateSet = validateSet;
            }
            public override void VisitPath(IQCodePath path)
            {
                // A path already in the set is skipped together with its children. A path is added
                // only after its subtree is walked.
                if (!validateSet.Contains(path as IQCodeElement))
                {
                    PathAction?.Invoke(path);
                    base.VisitPath(path);
                    validateSet.Add(path as IQCodeElement);
                }
            }

            public override void VisitStep(IQCodeStep step)
            {
                // Steps have no visited check. The step callback runs before the step's children
                // are visited.
                StepAction?.Invoke(step);
                base.VisitStep(step);
            }
        }
    }
}
