/*
 * Walks every step of every sentence from the sentence service and validates it in that sentence's
 * context. One walker is reused, and its handler is replaced before each sentence so that the
 * closure captures the current sentence. PlayS system-function steps are always reported.
 * Conditional steps are reported when they contain a composite config. Every other step runs its
 * own validate once for each context the sentence is used in, with ParentPath set to a new path of
 * that kind before each call.
 */
using System;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal class SentenceValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            //traverse through all steps and sentences
            //call the validation function on the step
            var sentenceService = provider.GetService<ISentenceService>();
            MyVisitor visitor = new MyVisitor();

            foreach (var sentence in sentenceService.Sentences)
            {
                // Reassigned for each sentence, so the steps visited during Accept are validated
                // against this sentence.
                visitor.Handler = (step) =>
                {
                    validateStep(step, sentence, provider);
                };

                sentence.Accept(visitor);
            }
        }

        /// <summary>
        /// Errors are added to the collector resolved from the provider, not to the one passed to
        /// Validate.
        /// </summary>
        private void validateStep(Model.Step step, Model.Paths.QCodeSentence sentence, IServiceProvider provider)
        {
            //stp sfc play s is not valid in any sentence
            if (step is Model.Steps.StepSystemFunctionPlayS)
            {
                //no the step is not allowed
                provider.GetService<IErrorCollect>().Add(step.Location, QCodeErrorId.STP_SFC_PLAYS_NOT_USED);    
            }
            else if (step is Model.Steps.StepConditionalBase)
            {
                //if this step contains a composite setting, this is a no-no
                if ((step as Model.Steps.StepConditionalBase).ContainsComposite)
                {
                    // The composite check replaces the per-context validation, so conditional
                    // steps never reach step.validate here.
                    provider.GetService<IErrorCollect>().Add((step as Model.Steps.StepConditionalBase).Location, QCodeErrorId.STP_CONDITION_CANNOT_USE_COMPOSITE_CONFIGS);
                }
            }
            else
            {
                //call the step validation function for this sentence type
                if (sentence.UsedInFg)
                {
                    // ParentPath is set before each call so the step's own check sees the context.
                    // A sentence used in all three contexts validates the step three times, and
                    // ParentPath ends as a QCodeBgPath2; a sentence used in none validates
                    // nothing.
                    step.ParentPath = new Model.Paths.QCodePath();
                    step.validate(provider);
                }
                if (sentence.UsedInBg1)
                {
                    step.ParentPath = new Model.Paths.QCodeBgPath1();
                    step.validate(provider);
                }
                if (sentence.UsedInBg2)
                {
                    step.ParentPath = new Model.Paths.QCodeBgPath2();
                    step.validate(provider);
                }
            }
            
        }

        class MyVisitor : Model.IxbeZoModelWalker
        {
            public Action<Model.Step> Handler;
            public override void VisitStep(IQCodeStep step)
            {
                // The handler runs after the base walker has handled the step.
                base.VisitStep(step);

                // Steps that are not Model.Step are walked but not validated.
                if (step is Model.Step)
                {
                    Handler?.Invoke(step as Model.Step);
                }
            }
        }
    }
}
