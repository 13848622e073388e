/*
 * Reports E_QC_170 for each conditional step inside a subroutine whose true or false branch is
 * given as inline steps rather than through a path object. Validate wraps validateConditional in a
 * CondVisitor handler and lets each subroutine drive that walker through Accept; the walker calls
 * the handler for every conditional step it visits.
 */
using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    class SubroutineValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var subroutineService = provider.GetService<ISubroutineService>();
            var handler = new CondVisitor();
            handler.Handler = (Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase step) =>
            {
                validateConditional(ec, step);
            };
            foreach (var sub in subroutineService.Subroutines)
            {
                sub.Accept(handler);
            }
        }

        private void validateConditional(IErrorCollect ec, Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase cond)
        {

            // One error per conditional even when both branches are inline; a branch with neither
            // a path nor steps passes.
            if ((cond.TruePath is null && cond.TrueSteps is not null) || (cond.FalsePath is null && cond.FalseSteps is not null))
            {
                ec.Add(cond.Location, QCodeErrorId.E_QC_170);
            }
        }

        class CondVisitor : QCodeModelWalker
        {
            public Action<Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase> Handler;

            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                if (step is Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase)
                {
                    Handler?.Invoke(step as Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase);
                }
            }
        }
    }
}
