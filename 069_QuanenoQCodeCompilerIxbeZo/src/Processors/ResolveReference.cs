/*
 * Resolves placeholder steps by walking every step in seven groups with one shared visitor:
 * foreground paths, the two background groups, IR receive paths, macros, subroutines and
 * sentences. The visitor asks each StepUnknown to resolve itself against the service provider.
 * Progress advances by a fixed share after each group, and only the final report carries a
 * completion message. A second-pass subclass reruns the same walk with the progress handler
 * wrapped in a message filter.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Processors {
    using System;
    using System.Linq;
    using Quaneno.QCode.Compiler.IxbeZo.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using Quaneno.QCode.Compiler.Service;

    internal class ResolveReference : IProcessor {
        public int ProgressFactor {
            get {
                return 1;
            }
        }

        /// <summary>
        /// Virtual so the second pass can substitute its own progress handler while keeping the
        /// same walk.
        /// </summary>
        public virtual void Execute(IxbeZoBuildingResult result, IServiceProvider provider, System.Threading.CancellationToken cancel, Quaneno.Core.IProgressHandler progress = null) {
            if (progress != null) {
                progress.ProgressChange(0);
            }
            var paths = provider.GetService<IPathService>();
            var receivePaths = provider.GetService<IIrReceivePathService>();
            var macros = provider.GetService<IMacroService>();
            var subroutines = provider.GetService<ISubroutineService>();
            var msgs = provider.GetService<ISentenceService>();

            var visitor = new StepResolveVisitor(provider);
            // Each group is flattened into its steps, and each step dispatches itself to the
            // visitor through Accept.
            foreach (var step in from o in paths.Paths from x in o.StepsImpl select x) {
                step.Accept(visitor);
            }
            if (progress != null) {
                // Progress climbs by 14 after each of the first six groups (14, 28, 42, 56, 70,
                // 84), then jumps to 100 after the sentences.
                progress.ProgressChange(14);
            }
            foreach (var step in from o in paths.Bg1Paths from x in o.StepsImpl select x) {
                step.Accept(visitor);
            }
            if (progress != null) {
                progress.ProgressChange(28);
            }
            foreach (var step in from o in paths.Bg2Paths from x in o.StepsImpl select x) {
                step.Accept(visitor);
            }
            if (progress != null) {
                progress.ProgressChange(42);
            }
            // Receive paths expose Steps rather than StepsImpl, and OfType<Step> keeps only items
            // that are Step, so any other item type in that list is not visited.
            foreach (var step in (from o in receivePaths.Paths from x in o.Steps select x).OfType<Step>()) {
                step.Accept(visitor);
            }
            if (progress != null) {
                progress.ProgressChange(56);
            }
            foreach (var step in from o in macros.Macros from x in o.StepsImpl select x) {
                step.Accept(visitor);
            }
            if (progress != null) {
                progress.ProgressChange(70);
            }
            foreach (var step in from o in subroutines.Subroutines from x in o.StepsImpl select x) {
                step.Accept(visitor);
            }
            if (progress != null) {
                progress.ProgressChange(84);
            }
            foreach (var step in from o in msgs.Sentences from x in o.StepsImpl select x) {
                step.Accept(visitor);
            }
            // The message service is fetched even when no progress handler is given; its text is
            // attached only to the 100 report.
            var msg = provider.GetService<Quaneno.QCode.Compiler.Service.IMessageProvider>();
            if (progress != null) {
                progress.ProgressChange(100, msg.GetMessage(QCodeLogId.ExecResolveReference));
            }
        }

        /// <summary>
        /// Holds only the provider, so one instance can be reused across all groups.
        /// </summary>
        private class StepResolveVisitor : IxbeZoModelWalker {
            private IServiceProvider provider;

            public StepResolveVisitor(IServiceProvider provider) {
                this.provider = provider;
            }

            /// <summary>
            /// The base walk runs before the type check; steps other than StepUnknown are left
            /// untouched.
            /// </summary>
            public override void VisitStep(IQCodeStep step) {
                base.VisitStep(step);
                if (step is StepUnknown) {
                    ((StepUnknown)step).Resolve(provider);
                }
            }
        }
    }


    internal class ResolveReferencePass2 : ResolveReference {
        public override void Execute(IxbeZoBuildingResult result, IServiceProvider provider, System.Threading.CancellationToken cancel, Quaneno.Core.IProgressHandler progress = null) {
            // The base receives the filtering wrapper instead of the caller's handler, so every
            // report from the walk, including the completion message, goes through the filter.
            base.Execute(result, provider, cancel, new Quaneno.Core.MessageFilterProgressHandler(progress));
        }
    }
}
