/*
 * Resolves references in every step of the program. The program is walked with a StepResolver that
 * calls Resolve, passing the service provider, on each Step it visits after the base visit.
 * Progress is then set straight to 100.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    internal class ResolveReferenceTask : IExecutionTask
    {
        private IServiceProvider provider;

        public ResolveReferenceTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public void Execute()
        {
            var pg = this.provider.GetService<Model.QCodeProgram>();
            var walker = new StepResolver(this.provider);
            pg.Accept(walker);
            var message = this.provider.GetService<Service.IMessageProvider>();
            // This is the only progress report, and it carries the context-checking log message.
            this.Progress.ProgressChange(100, message.GetMessage(QCodeLogId.LogContextChecking));
        }

        private class StepResolver : QCodeModelWalker
        {
            private IServiceProvider provider;

            public StepResolver(IServiceProvider provider)
            {
                this.provider = provider;
            }

            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                // Only steps deriving from Step are resolved; any other IQCodeStep is just
                // traversed.
                if(step is Model.Steps.Step)
                {
                    (step as Model.Steps.Step).Resolve(this.provider);
                }
            }
        }
    }
}
