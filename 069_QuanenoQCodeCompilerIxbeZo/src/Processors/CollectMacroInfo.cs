using System;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Collects the steps of each macro once for every thread the macro is used in, so a step
    /// records the foreground or background feature it needs there. The steps keep the macro as
    /// their path afterwards.
    /// </summary>
    internal class CollectMacroInfo : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var macros = provider.GetService<IMacroService>();
            foreach (var macro in macros.Macros)
            {
                var walker = new EveryStepWalker(step => ThreadStepCollector.Collect(step, macro.UsedInFg, macro.UsedInBg1, macro.UsedInBg2, provider));
                macro.Accept(walker);
            }
        }
    }

    /// <summary>
    /// Collects the steps of each sentence once for every thread the sentence is used in.
    /// </summary>
    internal class CollectSentenceInfo : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var sentences = provider.GetService<ISentenceService>();
            foreach (var sentence in sentences.Sentences)
            {
                var walker = new EveryStepWalker(step => ThreadStepCollector.Collect(step, sentence.UsedInFg, sentence.UsedInBg1, sentence.UsedInBg2, provider));
                sentence.Accept(walker);
            }
        }
    }

    /// <summary>
    /// Runs a step's collectInformation as if it stood in a foreground, BG1 or BG2 path.
    /// </summary>
    internal static class ThreadStepCollector
    {
        public static void Collect(Step step, bool fg, bool bg1, bool bg2, IServiceProvider provider)
        {
            if (step == null)
            {
                return;
            }
            var parent = step.ParentPath;
            if (fg)
            {
                step.ParentPath = new QCodePath();
                step.collectInformation(provider);
            }
            if (bg1)
            {
                step.ParentPath = new QCodeBgPath1();
                step.collectInformation(provider);
            }
            if (bg2)
            {
                step.ParentPath = new QCodeBgPath2();
                step.collectInformation(provider);
            }
            step.ParentPath = parent;
        }
    }

    /// <summary>
    /// Hands every step met in a model walk to a handler.
    /// </summary>
    internal class EveryStepWalker : IxbeZoModelWalker
    {
        private readonly Action<Step> handler;

        public EveryStepWalker(Action<Step> handler)
        {
            this.handler = handler;
        }

        public override void VisitStep(IQCodeStep step)
        {
            base.VisitStep(step);
            handler(step as Step);
        }
    }
}
