/*
 * Validates program paths and macro steps with one walker in two passes. The first pass walks the
 * whole program with only PathAction set, running every path rule on each path and macro visited.
 * The second pass clears PathAction, sets StepAction and walks each macro, so each of its steps
 * validates itself. The error collector is kept in a field so the callbacks passed to the walker
 * can reach it.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Processors.Validators.PathRules;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class PathValidator : INy45Validator
    {
        System.Collections.Generic.List<IPathValidateRule> rules;
        System.IServiceProvider provider;
        IErrorCollect ec;

        public PathValidator(System.IServiceProvider provider)
        {
            this.provider = provider;
            // Rules are built once per instance and run in this order on every path; each receives
            // the same collector and provider.
            rules = new List<IPathValidateRule>
            {
                new SpecialPathAsBgPathRule(),
                new SpecialPathStepSupportValidateRule(),
                new PathNameValidateRule(),
                new SpecialPathOptionValidateRule(),
                new SpecialPathSupportValidateRule(),
                new LvdPathValidateRule(),
            };
        }

        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            this.ec = ec;
            var v = new PathVisitor();

            v.PathAction = validatePath;//Should be first visited
            prog.Accept(v);
            // Cleared so the macro walks below run only step validation.
            v.PathAction = null;

            v.StepAction = validateStep;
            foreach (var m in prog.Macros.Select(o => o.Value))
            {
                m.Accept(v);
            }

        }

        void validatePath(IQCodePath path)
        {
            foreach (var r in rules)
            {
                r.ValidatePath(path, ec, provider);
            }
        }

        void validateStep(IQCodeStep s)
        {
            var step = (s as NY45.Model.Step);
            step.validate(ec, provider);
        }

        class PathVisitor : QCodeModelWalker
        {
            public System.Action<IQCodePath> PathAction;
            public System.Action<IQCodeStep> StepAction;

            /// <summary>
            /// Actions run before the base walk, so a path is checked before its contents are
            /// visited.
            /// </summary>
            public override void VisitPath(IQCodePath path)
            {
                if (PathAction != null)
                {
                    PathAction(path);
                }

                base.VisitPath(path);
            }

            public override void VisitMacro(IQCodePath path)
            {
                if (PathAction != null)
                {
                    PathAction(path);
                }

                base.VisitMacro(path);
            }

            public override void VisitStep(IQCodeStep step)
            {
                if (StepAction != null)
                {
                    StepAction(step);
                }

                base.VisitStep(step);
            }
        }
    }
}
