/*
 * Runs the step-level checks of every sentence once for each context the sentence is used in.
 * Validate walks each sentence with a visitor whose handler calls validateStep. validateStep gives
 * the step a fresh path object of the matching kind before calling the step's own validate.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    class SentenceValidator : INy7Validator
    {
        private IServiceProvider provider;

        public SentenceValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (var sentence in provider.GetService<ISentenceService>().Sentences)
            {
                var visitor = new MyVisistor()
                {
                    Handler = (o) => validateStep(ec, o, sentence)
                };
                sentence.Accept(visitor);
            }
        }

        /// <summary>
        /// Contexts are tried in the order Bg1, Bg2, Fg, and a step used in several gets one
        /// validate call per context. The opposite path is nulled so validate sees only the current
        /// context, and afterwards the step keeps the paths set last.
        /// </summary>
        private void validateStep(IErrorCollect ec, Step step, QCodeSentence sentence)
        {
            if(sentence.UsedInBg1)
            {
                step.ParentPath = step.BgPath = new QCodeBgPath1();
                step.FgPath = null;
                step.validate(ec, provider);
            }
            if(sentence.UsedInBg2)
            {
                step.ParentPath = step.BgPath = new QCodeBgPath2();
                step.FgPath = null;
                step.validate(ec, provider);
            }
            if(sentence.UsedInFg)
            {
                step.ParentPath = step.FgPath = new QCodePath();
                step.BgPath = null;
                step.validate(ec, provider);
            }
        }

        private class MyVisistor : NY7ModelWalker
        {
            public Action<Step> Handler;

            /// <summary>
            /// The handler runs only after base.VisitStep has returned.
            /// </summary>
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                Handler?.Invoke(step as Step);
            }
        }
    }
}
