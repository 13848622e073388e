/*
 * Makes every conditional step inside any subroutine name its branches as paths instead of
 * carrying inline steps. Subroutines come from the subroutine service captured at construction,
 * not from the program argument. A model walker visits each step and passes every conditional to
 * validateConditional.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class SubroutineValidator : INY9TValidator
    {
        private IServiceProvider provider;
        public SubroutineValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            ISubroutineService srv = provider.GetService<ISubroutineService>();

            CondVisitor v = new CondVisitor();
            v.Handler = (step) => validateConditional(ec, step);
            foreach (QCodeSubroutine sub in srv.Items)
            {
                sub.Accept(v);
            }
        }
        private void validateConditional(IErrorCollect ec, StepConditionalBase cond)
        {
            // Inline steps are rejected only when the matching path is null. An empty but non-null
            // step list with no path also reports the error, while a branch with both a path and
            // steps passes.
            if ((cond.TruePath == null && cond.TrueSteps != null)
                || (cond.FalsePath == null && cond.FalseSteps != null))
            {
                ec.Add(cond.Location, QCodeErrorId.Invalid_ConditonalPathOrSteps);
            }
        }
        class CondVisitor : QCodeModelWalker
        {
            public Action<StepConditionalBase> Handler;

            /// <summary>
            /// The base walk runs before the handler, so nested conditionals are checked before the
            /// conditionals that contain them.
            /// </summary>
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);

                if (step is StepConditionalBase)
                {
                    Handler?.Invoke(step as Model.Steps.StepConditionalBase);
                }
            }
        }
    }
}
