/*
 * Collects label steps from the whole program into the program's label table. LabelCollectTask
 * walks the QCodeProgram with a LabelStepWalker. For each StepSystemFunctionLabel, the walker
 * checks the name against the path, macro, subroutine, sentence and label services, then either
 * reports an ambiguity or stores the label.
 */
using Quaneno.Core;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    internal class LabelCollectTask : IExecutionTask
    {
        private IServiceProvider provider;

        public LabelCollectTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public void Execute()
        {
            this.Progress.ProgressChange(0);
            var walker = new LabelStepWalker(this.provider);
            var pg = this.provider.GetService<Model.QCodeProgram>();
            pg.Accept(walker);
            this.Progress.ProgressChange(100);
        }
    }

    internal class LabelStepWalker : QCodeModelWalker
    {
        private IServiceProvider provider;

        public LabelStepWalker(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public override void VisitStep(IQCodeStep step)
        {
            base.VisitStep(step);
            if (!(step is Model.Steps.StepSystemFunctionLabel))
                return;
            var s = step as Model.Steps.StepSystemFunctionLabel;
            var msg = provider.GetService<IErrorCollect>();
            var pg = provider.GetService<Model.QCodeProgram>();
            var ps = this.provider.GetService<Services.IPathService>();
            var ms = this.provider.GetService<Services.IMacroService>();
            var ss = this.provider.GetService<Services.ISubroutineService>();
            var sentences = this.provider.GetService<Services.ISentenceService>();
            var lbService = this.provider.GetService<Services.ILabelService>();
            // A name already used by a foreground or background path, macro, subroutine, sentence
            // or known label gives ErrorLabelAmbiguous at the label's location, and nothing is
            // stored for it.
            if (ps.ContainsFgPath(s.Label) || ps.ContainsBgPath(s.Label) || ms.Contains(s.Label) || ss.Contains(s.Label) || sentences.Contains(s.Label) || lbService.Contains(s.Label))
            {
                msg.Add(s.Location, QCodeErrorId.ErrorLabelAmbiguous, s.Label);
                return;
            }
            // The key is the lowercased name while Name keeps the original spelling; a later label
            // with the same lowercased key replaces the earlier entry here.
            pg.Labels[s.Label.ToLower()] = new Model.QCodeLabel()
            {
                Name = s.Label,
                Location = s.Location,
            };
        }
    }
}
