/*
 * Validates each step of each sentence from the sentence service once for every context the
 * sentence is used in: foreground, first background or second background. A walker visits each
 * step and hands it to validateStep. That method attaches a fresh empty path of the matching kind
 * before calling the step's own validate.
 */
using System;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class SentenceValidator : INY9TValidator
    {
        class StepVisitor : QCodeModelWalker
        {
            public Action<Step> Handler;
            public override void VisitStep(IQCodeStep step)
            {
                // The handler receives null for any step that is not a Step.
                base.VisitStep(step);
                Handler?.Invoke(step as Step);
            }
        }
        IServiceProvider provider;
        public SentenceValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            var svc = provider.GetService<ISentenceService>();
            foreach (var sentence in svc.Items)
            {
                // A new visitor for each sentence lets the handler capture that sentence.
                StepVisitor s = new StepVisitor();
                s.Handler = step => validateStep(ec, step, sentence);
                sentence.Accept(s);
            }
        }
        private void validateStep(IErrorCollect ec,Step step,QCodeSentence sentence)
        {
            if (sentence.UsedInFg)
            {
                // In the foreground pass ParentPath is the new foreground path.
                step.FgPath = new NY9TQCodePath();
                step.BgPath = null;
                step.ParentPath = step.FgPath;
                step.validate(ec,provider);
            }
            // Each pass overwrites the previous pass's paths on the same step, so after validation
            // the step keeps the paths of the last context applied.
            if (sentence.UsedInBg1)
            {
                step.FgPath=null;
                step.BgPath= new NY9TQCodeBgPath1();
                step.ParentPath= step.BgPath;
                step.validate(ec, provider);
            }
            if (sentence.UsedInBg2)
            {
                step.FgPath = null;
                step.BgPath = new NY9TQCodeBgPath2();
                step.ParentPath = step.BgPath;
                step.validate(ec, provider);
            }
        }


    }
}
