/*
 * Checks the steps of every shared sentence once for each kind of path that uses it. A walker
 * visits each sentence and passes every step to a handler that captures that sentence. Conditional
 * steps are checked only for composite content. Other steps are attached to a new background or
 * foreground path and validated as if they sat there.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;
using System;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    internal class SentenceValidator : INy6Validator
    {
        private IServiceProvider provider;

        /// <summary>
        /// Calls the handler only after the base visit of the step returns.
        /// </summary>
        private class MyVisistor : NY6ModelWalker
        {
            public Action<Step> Handler { get; set; }

            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                Action<Step> handler = Handler;
                if (handler != null)
                {
                    handler(step as Step);
                }
            }
        }

        public SentenceValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (var sentence in provider.GetService<ISentenceService>().Sentences)
            {
                var visitor = new MyVisistor();
                // A new visitor for each sentence lets the handler close over the current
                // sentence.
                visitor.Handler = delegate (Step s)
                {
                    validateStep(ec, s, sentence);
                };
                sentence.Accept(visitor);
            }
        }

        private void validateStep(IErrorCollect ec, Step step, QCodeSentence sentence)
        {
            // Conditional steps skip the per-context validation below; a composite inside one is
            // reported once and nothing more is checked.
            if (step is StepConditionalBase)
            {
                var condStep = step as StepConditionalBase;
                if (condStep.ContainsComposite)
                {
                    ec.Add(condStep.Location, QCodeErrorId.ConditionalComposite, new object[0]);
                    return;
                }
            }
            else
            {
                if (!step.SupportsSentence)
                {
                    ec.Add(step.Location, QCodeErrorId.StepNotSupportForSentence, new object[0]);
                    return;
                }
                // Each context block assigns a new path object as parent and clears the other
                // slot, so validate sees the step as living in that context alone. A step used in
                // all three contexts is validated three times and may report the same problem more
                // than once; it stays attached to the last context applied.
                if (sentence.UsedInBg1)
                {
                    step.ParentPath = (step.BgPath = new QCodeBgPath1());
                    step.FgPath = null;
                    step.validate(ec, provider);
                }
                if (sentence.UsedInBg2)
                {
                    step.ParentPath = (step.BgPath = new QCodeBgPath2());
                    step.FgPath = null;
                    step.validate(ec, provider);
                }
                if (sentence.UsedInFg)
                {
                    step.ParentPath = (step.FgPath = new QCodePath());
                    step.BgPath = null;
                    step.validate(ec, provider);
                }
            }
        }
    }
}
