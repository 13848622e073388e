/*
 * Expands every loop step found in the program's foreground, background, IR-receive, macro,
 * sentence and subroutine paths, in that order. A single walker visits each path. It descends
 * through conditional branches, step collections and set-macro bodies, and calls ExpandSteps on
 * each loop step it reaches. Progress is reported only at 0 and 100.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    class B01_ExpandLoopSteps : IProcessor
    {
        public int ProgressWeight
        {
            get { return 1; }
        }

        public void Execute(IServiceProvider provider, Model.QCodeProgramOld prog, IProgressHandler progress)
        {
            progress.ProgressChange(0);

            var pathService = provider.GetService<IPathService>();
            var irService = provider.GetService<IIrReceivePathService>();
            var macroService = provider.GetService<IMacroService>();
            var sentenceService = provider.GetService<ISentenceService>();
            var subService = provider.GetService<ISubroutineService>();

            // The concatenation is lazy, so each service's collection is read only when the
            // foreach below enumerates it.
            var items =
                pathService.Paths.Cast<IQCodePath>()
                .Concat(pathService.Bg1Paths.Cast<IQCodePath>())
                .Concat(pathService.Bg2Paths.Cast<IQCodePath>())
                .Concat(irService.Paths.Cast<IQCodePath>())
                .Concat(macroService.Items.Cast<IQCodePath>())
                .Concat(sentenceService.Items.Cast<IQCodePath>())
                .Concat(subService.Items.Cast<IQCodePath>());

            // One walker serves every path; it keeps no fields, so nothing carries over from one
            // path to the next.
            var visitor = new LoopStepWalker();

            foreach (var item in items)
            {
                item.Accept(visitor);
            }

            progress.ProgressChange(100);
        }

        class LoopStepWalker : QCodeModelWalker
        {
            public override void VisitStep(IQCodeStep step)
            {
                // The base walk runs first, and the type checks below then decide how to descend
                // further.
                base.VisitStep(step);

                // The else-if chain means a step is handled only by the first type it matches;
                // either conditional branch may be null, so each branch is checked before it is
                // walked.
                if (step is StepConditionalBase)
                {
                    var binstep = step as StepConditionalBase;
                    if (binstep.TrueSteps != null)
                    {
                        foreach (var s in binstep.TrueSteps)
                            VisitStep(s);
                    }
                    if (binstep.FalseSteps != null)
                    {
                        foreach (var s in binstep.FalseSteps)
                            VisitStep(s);
                    }
                }
                else if (step is StepCollection)
                {
                    // Unlike the conditional branches, the Steps of a collection or set-macro step
                    // are iterated without a null check, so they must be non-null.
                    foreach (var s in (step as StepCollection).Steps)
                        VisitStep(s);
                }
                else if (step is StepSetMacro)
                {
                    foreach (var s in (step as StepSetMacro).Steps)
                        VisitStep(s);
                }
                else if (step is ILoopStep)
                {
                    (step as ILoopStep).ExpandSteps();
                }
            }
        }
    }
}
