/*
 * Checks the steps of every item from ISentenceService. A new StepVisitor walks each item and
 * passes conditional and PlayS steps to a handler. The handler applies the inline-branch rule to
 * conditionals, reports PlayS steps, and then calls the step's own validate with the shared
 * service provider.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    internal class SentenceValidator : INy45Validator
    {
        IServiceProvider provider;

        public SentenceValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            foreach (var item in provider.GetService<ISentenceService>().Items)
            {
                var visitor = new StepVisitor();
                // Runs for each step the visitor forwards. The type-specific check comes first,
                // and validateStep then runs for every forwarded step, including the target of a
                // StepUnknown.
                visitor.Handler = (step) => {
                    if (step is StepConditionalBase)
                    {
                        validateConditional(ec, step as StepConditionalBase);
                    }
                    else if (step is StepSystemFunctionPlayS)
                    {
                        validatePlayS(ec, step as StepSystemFunctionPlayS);
                    }
                    validateStep(ec, step);
                };
                item.Accept(visitor);
            }
        }

        void validateConditional(IErrorCollect ec, StepConditionalBase cond)
        {
            // && binds tighter than ||, so E0169 is added when either branch has inline steps but
            // a null path. A conditional with both branches inline still gets only one error.
            if (cond.TruePath == null && cond.TrueSteps != null || 
                cond.FalsePath == null && cond.FalseSteps != null)
            {
                ec.Add(cond.Location, QCodeErrorId.E0169);
            }
        }

        void validatePlayS(IErrorCollect ec, StepSystemFunctionPlayS step)
        {
            // Every PlayS step that reaches this method adds E0243, with no further condition.
            ec.Add(step.Location, QCodeErrorId.E0243);
        }

        void validateStep(IErrorCollect ec, Step step)
        {
            step.validate(ec, provider);
        }

        class StepVisitor : NY45ModelWalker
        {
            /// <summary>
            /// new hides the base walker's Handler, so the override below invokes only this typed
            /// field.
            /// </summary>
            public new Action<Step> Handler;
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                if (step is StepUnknown)
                {
                    // A StepUnknown is not passed on itself. Its TargetStep is forwarded instead,
                    // whatever its type, so validateStep also reaches targets that are neither
                    // conditional nor PlayS.
                    Handler?.Invoke(((StepUnknown)step).TargetStep);
                }
                else if (step is StepConditionalBase || step is StepSystemFunctionPlayS)
                {
                    Handler?.Invoke(step as Step);
                }
            }
        }
    }
}
