/*
 * Expands loop steps in place across every kind of code path: main, both background sets, IR
 * receive paths, macros, sentences and subroutines. Each path accepts a LoopStepWalker, and the
 * walker recurses into conditional branches, step collections and repeat sets so that nested loops
 * are reached. Progress is reported only as 0 at the start and 100 at the end.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    class ExpandLoopSteps : IProcessor
    {

        #region IProcessor メンバ

        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, System.IServiceProvider provider, System.Threading.CancellationToken cancel, Quaneno.Core.IProgressHandler progress = null)
        {
            progress.ProgressChange(0);
            var path_service = provider.GetService<IPathService>();
            var receive_path_service = provider.GetService<IIrReceivePathService>();
            var macro_service = provider.GetService<IMacroService>();
            var senetence_service = provider.GetService<ISentenceService>();
            var subroutine_service = provider.GetService<ISubroutineService>();
            // The concatenation is lazy and fixes the visiting order: Paths, Bg1Paths, Bg2Paths,
            // receive paths, macros, sentences, then subroutines.
            var actions = path_service.Paths.Cast<IQCodePath>()
                .Concat(path_service.Bg1Paths.Cast<IQCodePath>())
                .Concat(path_service.Bg2Paths.Cast<IQCodePath>())
                .Concat(receive_path_service.Paths.Cast<IQCodePath>())
                .Concat(macro_service.Macros.Cast<IQCodePath>())
                .Concat(senetence_service.Sentences.Cast<IQCodePath>())
                .Concat(subroutine_service.Subroutines.Cast<IQCodePath>());

            var walker = new LoopStepWalker();

            foreach (var a in actions)
                a.Accept(walker);

            progress.ProgressChange(100);
        }

        #endregion

        /// <summary>
        /// After the base visit, a step is matched against conditional, collection and repeat-set
        /// types in that order, and only a step matching none of them is tested as ILoopStep and
        /// has ExpandSteps called on it. A loop step that is also one of the container types is
        /// therefore descended into rather than expanded.
        /// </summary>
        class LoopStepWalker : QCodeModelWalker
        {
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                if (step is IxbeZo.Model.Steps.StepConditionalBase)
                {
                    var s = step as IxbeZo.Model.Steps.StepConditionalBase;
                    // A null branch is skipped; an empty one simply yields no visits.
                    if (s.TrueSteps != null)
                        foreach (var c in s.TrueSteps)
                            VisitStep(c);
                    if (s.FalseSteps != null)
                        foreach (var c in s.FalseSteps)
                            VisitStep(c);
                }
                else if (step is IxbeZo.Model.Steps.StepCollection)
                {
                    foreach (var c in (step as IxbeZo.Model.Steps.StepCollection).Steps)
                        VisitStep(c);
                }
                else if (step is IxbeZo.Model.Steps.StepRepeatSet)
                {
                    foreach (var c in (step as IxbeZo.Model.Steps.StepRepeatSet).Steps)
                        VisitStep(c);
                }
                else if (step is IxbeZo.Model.Steps.ILoopStep)
                {
                    (step as IxbeZo.Model.Steps.ILoopStep).ExpandSteps();
                }
            }
        }
    }
}
