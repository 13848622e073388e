/*
 * Requires conditional steps inside subroutines to name their branch targets. Validate walks every
 * subroutine from the subroutine service with one shared CondVisitor, whose handler receives each
 * conditional step. validateConditional then adds E0170 when either branch has inline steps but no
 * named path.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    class SubroutineValidator : INy7Validator
    {
        private IServiceProvider provider;

        public SubroutineValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            var subService = provider.GetService<ISubroutineService>();
            var visitor = new CondVisitor()
            {
                Handler = (o) => validateConditional(ec, o)
            };
            foreach (var sub in subService.Subroutines)
            {
                sub.Accept(visitor);
            }
        }

        private void validateConditional(IErrorCollect ec, StepConditionalBase cond)
        {
            // && binds tighter than ||, so the test is per branch: inline true steps are enough
            // even when the false branch names a path. A branch with neither a path nor steps
            // passes.
            if(cond.TruePath == null && cond.TrueSteps != null || cond.FalsePath==null && cond.FalseSteps !=null)
            {
                ec.Add(cond.Location, QCodeErrorId.E0170);
            }
        }

        private class CondVisitor : QCodeModelWalker
        {
            public Action<StepConditionalBase> Handler;
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                if(step is StepConditionalBase)
                {
                    Handler?.Invoke(step as StepConditionalBase);
                }
            }
        }
    }
}
