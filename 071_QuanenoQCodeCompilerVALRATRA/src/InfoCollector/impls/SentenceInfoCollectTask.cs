/*
 * Collects step information for each sentence step, once for each kind of path the sentence is
 * used on, in the order bg1, bg2, fg. Each sentence gets a new visitor whose handler pairs every
 * step with that sentence. collectStep sets a new temporary path of the right kind as the step's
 * parent before calling collectInformation.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    class SentenceInfoCollectTask : IProgramInfoCollector
    {
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();

        IServiceProvider provider;
        public SentenceInfoCollectTask(IServiceProvider provider)
        {
            this.provider = provider;
        }
        public void CollectInfo()
        {
            var sentenceService = provider.GetService<ISentenceService>();
            foreach(var sentence in sentenceService.Sentences)
            {
                var w = new MyVisitor();
                w.Handler = s => collectStep(s, sentence);
                sentence.Accept(w);
            }
        }
        private void collectStep(Model.Step s, QCodeSentence sentence)
        {
            // The step is not restored afterwards and keeps the temporary path from the last
            // branch that ran. A sentence used on fg and bg1 leaves its steps with a QCodePath
            // parent, FgPath set and BgPath cleared.
            if(sentence.UsedInBg1)
            {
                s.ParentPath = s.BgPath = new QCodeBgPath1();
                s.FgPath = null;
                s.collectInformation(provider);
            }
            if(sentence.UsedInBg2)
            {
                s.ParentPath = s.BgPath = new QCodeBgPath2();
                s.FgPath = null;
                s.collectInformation(provider);
            }
            if(sentence.UsedInFg)
            {
                s.ParentPath = s.FgPath = new QCodePath();
                s.BgPath = null;
                s.collectInformation(provider);
            }
        }
        class MyVisitor : QCodeModelWalker
        {
            public Action<Step> Handler;
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                Handler?.Invoke(step as Step);
            }
        }
    }
}
