/*
 * Walks every step of a sentence and reports steps that a sentence cannot hold. The walker calls a
 * handler for each visited Step. The handler applies two rules: a conditional step may not contain
 * a group or loop composite, and any other step must declare that it supports sentences.
 */
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using System;


namespace Quaneno.QCode.Compiler.VALRATRA.Validators.PathRules
{
    class SentenceStepValidateRule : AbstractPathValidateRule
    {
        protected override void validateSentence(QCodeSentence sentence, IErrorCollect ec, IServiceProvider provider)
        {
            var visitor = new MyVisitor();
            visitor.Handler = (s) =>
                {
                    validateStep(ec, s);
                };
            sentence.Accept(visitor);
        }

        private void validateStep(IErrorCollect ec, Step step)
        {
            // Conditional steps are judged only by ContainsComposite, and their SupportsSentence
            // flag is never read.
            if (step is StepConditionalBase)
            {
                var composite = step as StepConditionalBase;
                if (composite.ContainsComposite)
                {
                    ec.Add(composite.Location, QCodeErrorId.RCC_SENT_DO_NOT_SUPPORTS_GROUPLOOP);
                }
            }
            else if (!step.SupportsSentence)
            {
                ec.Add(step.Location, QCodeErrorId.RCC_SENT_STEP_NOT_SUPPORTED);
            }
        }
        class MyVisitor : QCodeModelWalker
        {
            public Action<Step> Handler;
            public override void VisitStep(IQCodeStep step)
            {
                // The base walk runs before the handler is called for this step, and a step that
                // is not a Step instance is still walked but never given to the handler.
                base.VisitStep(step);
                if (!(step is Step))
                {
                    return;
                }
                if (Handler != null)
                {
                    Handler(step as Step);
                }
            }
        }
    }
}
