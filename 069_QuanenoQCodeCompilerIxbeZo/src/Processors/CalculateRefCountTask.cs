/*
 * Walks the top-level steps of the main, Bg1 and Bg2 paths, the infrared receive paths, macros,
 * subroutines and sentences, and has a nested visitor call calcRefCount on each step and its
 * nested steps. The walk runs twice over the collected steps; the second collection leaves out
 * subroutine steps. Progress is reported only at the start and at the end, and only when a handler
 * is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler;
using System.Threading;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Processor with a fixed progress weight of 1; Execute is virtual so a subclass can change
    /// what is passed to it.
    /// </summary>
    class CalculateRefCountTask : IProcessor
    {
        public int ProgressFactor { get { return 1; } }
        public virtual void Execute(
            IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel,
            IProgressHandler progress = null)
        {
            // Only used to build the message sent with the final 100% progress report.
            var messageProvider = provider.GetService<IMessageProvider>();
            if (progress != null)
                progress.ProgressChange(0);
            // One visitor serves both passes; it holds nothing but the service provider, so
            // reusing it carries no visitor state from one pass to the next.
            var visitor = new StepRefCountVisitor(provider);
            var pathService = provider.GetService<IPathService>();
            var infraredReceivePathService = provider.GetService<IIrReceivePathService>();
            var macroService = provider.GetService<IMacroService>();
            var subroutineService = provider.GetService<ISubroutineService>();
            var sentenceService = provider.GetService<ISentenceService>();
            
            //入力に参照カウントを設定する
            var s = new List<Step>();
            // Only top-level steps are collected here; nested steps are reached by the visitor's
            // recursion. OfType<Step> keeps only infrared steps of type Step, since the visitor
            // casts each step to Step.
            s.AddRange(pathService.Paths.SelectMany(o => o.StepsImpl)
                .Concat(pathService.Bg1Paths.SelectMany(o => o.StepsImpl))
                .Concat(pathService.Bg2Paths.SelectMany(o => o.StepsImpl))
                .Concat(infraredReceivePathService.Paths.SelectMany(o => o.Steps).OfType<Step>())
                .Concat(macroService.Macros.SelectMany(o => o.StepsImpl))
                .Concat(subroutineService.Subroutines.SelectMany(o => o.StepsImpl))
                .Concat(sentenceService.Sentences.SelectMany(o => o.StepsImpl)));
            s.ForEach(o => o.Accept(visitor));
            
            //入力に再度参照カウントを設定する(入力のステップそれ自体が参照されるかもしれないそのために2回目)
            s.Clear();
            // Same sources as the first collection except that subroutine steps are not gathered
            // again.
            s.AddRange(pathService.Paths.SelectMany(o => o.StepsImpl)
                .Concat(pathService.Bg1Paths.SelectMany(o => o.StepsImpl))
                .Concat(pathService.Bg2Paths.SelectMany(o => o.StepsImpl))
                .Concat(infraredReceivePathService.Paths.SelectMany(o => o.Steps).OfType<Step>())
                .Concat(macroService.Macros.SelectMany(o => o.StepsImpl))
                .Concat(sentenceService.Sentences.SelectMany(o => o.StepsImpl)));
            s.ForEach(o => o.Accept(visitor));
            
            if (progress != null)
                progress.ProgressChange(100, messageProvider.GetMessage(QCodeLogId.CalculateRefCountTask_Executed));
        }

        /// <summary>
        /// Recurses through nested steps from its own VisitStep instead of relying on the base
        /// walker to descend.
        /// </summary>
        private class StepRefCountVisitor : QCodeModelWalker
        {
            private IServiceProvider provider;
            public StepRefCountVisitor(IServiceProvider provider)
            {
                this.provider = provider;
            }

            /// <summary>
            /// Counts the step first, then goes depth-first into a conditional's TrueSteps and then
            /// FalseSteps, skipping either when null, or into a repeat set's Steps. Example: a
            /// conditional with two true steps and one false step gets four calcRefCount calls,
            /// parent first.
            /// </summary>
            public override void VisitStep(IQCodeStep step)
            {
                (step as Step).calcRefCount(this.provider);
                if (step is StepConditionalBase)
                {
                    var stepCond = step as StepConditionalBase;
                    if (stepCond.TrueSteps != null)
                    {
                        foreach (var s in stepCond.TrueSteps)
                            VisitStep(s);
                    }
                    if (stepCond.FalseSteps != null)
                    {
                        foreach (var s in stepCond.FalseSteps)
                            VisitStep(s);
                    }
                }
                else if (step is StepRepeatSet)
                {
                    foreach (var s in (step as StepRepeatSet).Steps)
                        VisitStep(s);
                }
            }
        }
    }
}
