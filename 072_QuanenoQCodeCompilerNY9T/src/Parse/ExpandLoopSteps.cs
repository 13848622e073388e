/*
 * Expands loop steps across every foreground and background path, macro, sentence and subroutine
 * that the services hold. Execute chains those six collections into one sequence of IQCodePath and
 * hands a single LoopStepWalker to each item's Accept. The walker calls ExpandSteps on each loop
 * step it reaches. Progress is reported only as 0 before the walk and 100 after it.
 */
using Quaneno.Core;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    internal class ExpandLoopSteps : IExecutionTask
    {
        #region Fields
        private IServiceProvider _provider;
        #endregion

        #region Properties
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();
        #endregion

        #region Constructor
        public ExpandLoopSteps(IServiceProvider provider)
        {
            this._provider = provider;
        }
        #endregion

        #region Methods
        public void Execute()
        {
            this.Progress.ProgressChange(0);
            var ps = this._provider.GetService<Services.IPathService>();
            var ms = this._provider.GetService<Services.IMacroService>();
            var ss = this._provider.GetService<Services.ISentenceService>();
            var subroutines = this._provider.GetService<Services.ISubroutineService>();
            // The collections are chained lazily, so they are read only when the foreach below
            // runs; an item held by more than one service is visited once for each appearance.
            var items = ps.Paths.Cast<IQCodePath>().Concat(ps.Bg1Paths.Cast<IQCodePath>()).Concat(ps.Bg2Paths.Cast<IQCodePath>()).Concat(ms.Items.Cast<IQCodePath>()).Concat(ss.Items.Cast<IQCodePath>()).Concat(subroutines.Items.Cast<IQCodePath>());
            var walker = new LoopStepWalker();
            foreach (var item in items)
            {
                item.Accept(walker);
            }
            this.Progress.ProgressChange(100);
        }
        #endregion

        #region Classes
        private class LoopStepWalker : QCodeModelWalker
        {
            #region Methods
            public override void VisitStep(IQCodeStep step)
            {
                // The base visit runs first, then conditional and macro-set steps are walked into
                // by hand and return early, so ExpandSteps is reached only for loop steps that are
                // neither of those kinds.
                base.VisitStep(step);
                if (step is Model.Steps.StepConditionalBase)
                {
                    var _step = step as Model.Steps.StepConditionalBase;
                    // A null TrueSteps or FalseSteps list is skipped rather than walked.
                    if (_step.TrueSteps != null)
                        foreach (var sub in _step.TrueSteps)
                            this.VisitStep(sub);
                    if (_step.FalseSteps != null)
                        foreach (var sub in _step.FalseSteps)
                            this.VisitStep(sub);
                    return;
                }
                else if (step is Model.Steps.StepSetMacro)
                {
                    var _step = step as Model.Steps.StepSetMacro;
                    foreach (var sub in _step.Steps)
                        this.VisitStep(sub);
                    return;
                }
                else if (step is Model.Steps.ILoopStep)
                    (step as Model.Steps.ILoopStep).ExpandSteps();
            }
            #endregion
        }
        #endregion
    }
}
