/*
 * Expands loop steps across every kind of step container the compiler holds: foreground, bg1 and
 * bg2 paths, IR receive paths, macros, sentences and subroutines. ExpandLoopSteps joins these into
 * one sequence and has a LoopStepWalker visit each one. The walker descends into conditional
 * branches, step collections and repeat sets, and calls ExpandSteps on each loop step it reaches.
 */
using Quaneno.Core;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    class LoopStepWalker : QCodeModelWalker
    {
        public override void VisitStep(IQCodeStep step)
        {
            base.VisitStep(step);
            // The type tests form one else-if chain, so a step that matches an earlier test is
            // handled only by that branch. For a conditional step that is also a loop step, this
            // method does not call ExpandSteps.
            if(step is StepConditionalBase) //もし、ステップが分岐を持つものならば
            {
                var s = step as StepConditionalBase;
                // Either branch list may be null, and is then skipped.
                if(s.TrueSteps != null)
                    foreach (var branchStep in s.TrueSteps) VisitStep(branchStep);
                if (s.FalseSteps != null) 
                    foreach (var branchStep in s.FalseSteps) VisitStep(branchStep);
            }else if(step is StepCollection)
            {
                foreach (var s in (step as StepCollection).Steps) VisitStep(s);
            }
            else if(step is StepRepeatSet)
            {
                foreach (var s in (step as StepRepeatSet).Steps) VisitStep(s);
            }
            else if(step is ILoopStep)
            {
                (step as ILoopStep).ExpandSteps();
                // Loops nested in the body are expanded too.
                var body = step is IWhileStep ? (step as IWhileStep).Step
                    : step is IDoWhileStep ? (step as IDoWhileStep).Step : null;
                // Only while and do-while steps expose a body here; for other loop steps, only
                // ExpandSteps runs.
                if (body != null)
                    VisitStep(body);
            }
        }
    }
    class ExpandLoopSteps : IProgramInfoCollector
    {
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();
        IServiceProvider _provider;
        public ExpandLoopSteps(IServiceProvider provider)
        {
            this._provider = provider;
        }
        public void CollectInfo()
        {
            ProgressHandler.ProgressChange(0);
            var pathService = _provider.GetService<IPathService>();
            var irReceivePathService = _provider.GetService<IIrReceivePathService>();
            var macroService = _provider.GetService<IMacroService>();
            var sentenceService = _provider.GetService<ISentenceService>();
            var subService = _provider.GetService<ISubroutineService>();
            // The Concat chain is lazy, so the services' collections are read while the loop below
            // runs.
            var t = pathService.Paths.Cast<IQCodePath>().Concat(pathService.Bg1Paths.Cast<IQCodePath>()).Concat(pathService.Bg2Paths.Cast<IQCodePath>()).Concat(
                irReceivePathService.Paths.Cast<IQCodePath>()).Concat(macroService.Items.Cast<IQCodePath>()).Concat(
                    sentenceService.Sentences.Cast<IQCodePath>()).Concat(subService.Subroutines.Cast<IQCodePath>());
            // One walker serves every container because it keeps no state between visits.
            var w = new LoopStepWalker();
            foreach (var item in t)
            {
                item.Accept(w);
            }
            ProgressHandler.ProgressChange(100);
        }
    }
}
