/*
 * Runs step information collection once for every context in which each sentence is used.
 * CollectInfo walks each sentence with a private visitor, and the visitor hands every Step it
 * reaches to collectStepInfo, which gives the step a fresh path of the matching kind before
 * calling collectInformation.
 */
using System;
using System.Linq;

using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Processors.InfoCollectors
{
    internal class SentenceInfoCollector : IProgramInfoCollector
    {
        private IServiceProvider provider;

        public SentenceInfoCollector(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void CollectInfo(QCodeProgramOld prog)
        {
            foreach (var sentence in prog.Sentences.Select(kvp => kvp.Value))
            {
                // A new visitor per sentence lets the handler capture that sentence, so its usage
                // flags are read for each of its steps.
                var sw = new SentenceStepVisitor();
                sw.Handler = step => collectStepInfo(step, sentence, provider);
                sentence.Accept(sw);
            }
        }

        private void collectStepInfo(Step step, QCodeSentence sentence, IServiceProvider provider)
        {
            // The three checks are independent: a sentence used in foreground and both backgrounds
            // is collected three times, and the step keeps the Bg2 path set last; with no flag
            // set, its steps are not collected here.
            if (sentence.UsedInFg)
            {
                // Foreground context: ParentPath and FgPath point to the same new QCodePath, and
                // BgPath is cleared so no earlier background path remains.
                step.ParentPath = new QCodePath();
                step.FgPath = step.ParentPath as QCodePath;
                step.BgPath = null;
                step.collectInformation(provider);
            }
            if (sentence.UsedInBg1)
            {
                // Background contexts set BgPath and clear FgPath, the reverse of the foreground
                // case.
                step.ParentPath = new QCodeBgPath1();
                step.BgPath = step.ParentPath as QCodeBgPath1;
                step.FgPath = null;
                step.collectInformation(provider);
            }
            if (sentence.UsedInBg2)
            {
                step.ParentPath = new QCodeBgPath2();
                step.BgPath = step.ParentPath as QCodeBgPath2;
                step.FgPath = null;
                step.collectInformation(provider);
            }
        }

        private class SentenceStepVisitor : QCodeModelWalker
        {
            public Action<Step> Handler;

            /// <summary>
            /// The base walk runs first, then only IQCodeStep instances that are Step reach the
            /// handler; others are skipped, as is everything when Handler is null.
            /// </summary>
            public override void VisitStep(IQCodeStep s)
            {
                base.VisitStep(s);
                var step = s as Step;
                if (step != null)
                {
                    Handler?.Invoke(step);
                }
            }
        }
    }
}
