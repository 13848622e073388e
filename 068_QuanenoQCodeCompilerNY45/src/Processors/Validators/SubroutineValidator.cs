/*
 * Applies one rule to every subroutine from ISubroutineService: each branch of a conditional that
 * has inline steps must also name a path. A single ConditionalVisitor is shared across all
 * subroutines and forwards each conditional to validateConditional, which reports E0170.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    internal class SubroutineValidator : INy45Validator
    {
        IServiceProvider provider;

        public SubroutineValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            var subService = provider.GetService<ISubroutineService>();

            var visitor = new ConditionalVisitor();
            visitor.Handler = step => {
                validateConditional(ec, step);
            };

            foreach (var sub in subService.Items)
            {
                sub.Accept(visitor);
            }
        }

        void validateConditional(IErrorCollect ec, StepConditionalBase cond)
        {
            // This is the same test the sentence check uses, with its own error id. Each
            // conditional gets at most one E0170 when either branch has inline steps and a null
            // path.
            if (cond.TruePath == null && cond.TrueSteps != null || 
                cond.FalsePath == null && cond.FalseSteps != null)
            {
                ec.Add(cond.Location, QCodeErrorId.E0170);
            }
        }

        class ConditionalVisitor : QCodeModelWalker
        {
            /// <summary>
            /// new hides the base walker's Handler with a typed one. Only conditional steps reach
            /// it, after base.VisitStep has run for the step.
            /// </summary>
            public new Action<StepConditionalBase> Handler;
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                if (step is StepConditionalBase)
                {
                    Handler?.Invoke(step as StepConditionalBase);
                }
            }
        }
    }
}
