/*
 * Follows the same pattern as the macro collector, but for sentences. Each step is visited, and
 * for each context the sentence is used in (foreground, background 1, background 2), the step gets
 * a fresh path of that kind and collects its information. The service provider is the one given to
 * the constructor, not the program's.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;

namespace Quaneno.QCode.Compiler.NY9T.InfoCollector.impls
{
    internal class SentenceInfoCollector : IProgramInfoCollector
    {
        private IServiceProvider provider;

        public SentenceInfoCollector(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void CollectInfo(Model.QCodeProgram prog)
        {
            foreach (var sentence in from kvp in prog.Sentences select kvp.Value)
            {
                var visitor = new PlaySVisitor()
                {
                    Handler = s => collectStep(s, sentence)
                };
                sentence.Accept(visitor);
            }
        }

        /// <summary>
        /// The passes run in order fg, bg1, bg2. Each clears the other path field and points
        /// ParentPath at the new path, so after several passes the step keeps the last context's
        /// path.
        /// </summary>
        private void collectStep(Model.Steps.Step step, QCodeSentence sentence)
        {
            if (sentence.UsedInFg)
            {
                step.FgPath = new NY9TQCodePath();
                step.BgPath = null;
                step.ParentPath = step.FgPath;
                step.collectInformation(provider);
            }

            if (sentence.UsedInBg1)
            {
                step.FgPath = null;
                step.BgPath = new NY9TQCodeBgPath1();
                step.ParentPath = step.BgPath;
                step.collectInformation(provider);
            }

            if (sentence.UsedInBg2)
            {
                step.FgPath = null;
                step.BgPath = new NY9TQCodeBgPath2();
                step.ParentPath = step.BgPath;
                step.collectInformation(provider);
            }
        }

        private class PlaySVisitor : QCodeModelWalker
        {
            public Action<Model.Steps.Step> Handler;

            public override void VisitStep(IQCodeStep step)
            {
                // The base walk runs first and the handler runs afterwards, so a step is handled
                // only once the base walker is done with it.
                base.VisitStep(step);
                Handler?.Invoke(step as Model.Steps.Step);
            }
        }
    }
}
