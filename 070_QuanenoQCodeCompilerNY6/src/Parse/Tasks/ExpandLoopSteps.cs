/*
 * Walks every step tree in the program and asks each loop step to expand itself. The steps come
 * from foreground, BG1, BG2, IR-receive paths, macros, sentences and subroutines. LoopStepWalker
 * goes down into conditional branches, step collections and repeat sets by hand, and calls
 * ExpandSteps on loop steps. Execute gathers all those paths into one array, and a single walker
 * instance visits each of them.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    internal class ExpandLoopSteps : IPostParsingTask
    {
        private class LoopStepWalker : QCodeModelWalker
        {
            public override void VisitStep(IQCodeStep step)
            {
                // The base walk runs first. After it, exactly one branch below applies, chosen by
                // the first type test that matches.
                base.VisitStep(step);
                if (step is StepConditionalBase)
                {
                    var cond = step as StepConditionalBase;
                    // Either branch of a conditional may be null, for example an if with no else,
                    // so each is checked before it is walked.
                    if (cond.TrueSteps != null)
                        foreach (var t in cond.TrueSteps)
                            VisitStep(t);
                    if (cond.FalseSteps != null)
                        foreach (var t in cond.FalseSteps)
                            VisitStep(t);
                }
                else if (step is StepCollection)
                {
                    var sc = step as StepCollection;
                    foreach (var t in sc.Steps)
                        VisitStep(t);
                }
                else if (step is StepRepeatSet)
                {
                    var sc = step as StepRepeatSet;
                    foreach (var t in sc.Steps)
                        VisitStep(t);
                }
                else if (step is ILoopStep)
                {
                    var loop = step as ILoopStep;
                    // A loop step is expanded in place, and this walker does not descend into its
                    // steps.
                    loop.ExpandSteps();
                }
            }
        }

        private IServiceProvider _provider = null;
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public ExpandLoopSteps(IServiceProvider provider)
        {
            _provider = provider;
        }

        public void Execute()
        {
            Progress.ProgressChange(0);
            var pathSvc = _provider.GetService<Services.IPathService>();
            var irSvc = _provider.GetService<Services.IIrReceivePathService>();
            var macroSvc = _provider.GetService<Services.IMacroService>();
            var sentenceSvc = _provider.GetService<Services.ISentenceService>();
            var subSvc = _provider.GetService<Services.ISubroutineService>();

            // The seven path sources are combined into one array before walking, so each path is
            // visited once and in this order.
            var paths = Enumerable.Empty<IQCodePath>()
                .Concat(pathSvc.Paths.Cast<IQCodePath>())
                .Concat(pathSvc.Bg1Paths.Cast<IQCodePath>())
                .Concat(pathSvc.Bg2Paths.Cast<IQCodePath>())
                .Concat(irSvc.Paths.Cast<IQCodePath>())
                .Concat(macroSvc.Macros.Cast<IQCodePath>())
                .Concat(sentenceSvc.Sentences.Cast<IQCodePath>())
                .Concat(subSvc.Subroutines.Cast<IQCodePath>())
                .ToArray();
            var walk = new LoopStepWalker();
            foreach (var path in paths)
                path.Accept(walk);
            Progress.ProgressChange(100);
        }
    }
}
