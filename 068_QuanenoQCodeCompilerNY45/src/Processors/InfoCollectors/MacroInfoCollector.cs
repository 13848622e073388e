/*
 * Runs the per-step information collection for every step of every macro held by the macro
 * service, once for each context the macro is used in. One walker is reused across macros, and
 * only its Handler is replaced before each walk. The program argument is not read; services come
 * from the provider given to the constructor.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using System;


namespace Quaneno.QCode.Compiler.NY45.Processors.InfoCollectors
{
    internal class MacroInfoCollector : IProgramInfoCollector
    {
        private System.IServiceProvider provider;

        public MacroInfoCollector(System.IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void CollectInfo(QCodeProgramOld prog)
        {
            var mService = provider.GetService<IMacroService>();

            MyVisitor visitor = new MyVisitor();

            foreach (var macro in mService.Items)
            {
                // The handler is replaced for each macro so the lambda captures the current one;
                // it must be set before Accept runs the walk.
                visitor.Handler = (step) =>
                {
                    collectStep(step, macro);
                };
                macro.Accept(visitor);
            }
        }

        /// <summary>
        /// Before each collectInformation call the step's paths are swapped so that only one of
        /// BgPath or FgPath is set. A macro used in several contexts runs collection up to three
        /// times, and the step keeps the paths of the last context applied. A macro used in none
        /// leaves the step untouched.
        /// </summary>
        private void collectStep(Step step, QCodeMacro macro)
        {
            if (macro.UsedInBg1)
            {
                step.BgPath = new QCodeBgPath1();
                step.FgPath = null;
                step.collectInformation(provider);
            }

            if (macro.UsedInBg2)
            {
                step.BgPath = new QCodeBgPath2();
                step.FgPath = null;
                step.collectInformation(provider);
            }

            if (macro.UsedInFg)
            {
                step.BgPath = null;
                step.FgPath = new QCodePath();
                step.collectInformation(provider);
            }
        }

        private class MyVisitor : QCodeModelWalker
        {
            public Action<Step> Handler;

            /// <summary>
            /// The base walk of the step runs before the handler sees it.
            /// </summary>
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                // Steps that are not Step do not reach the handler.
                var s = step as Step;
                if (s != null)
                    Handler?.Invoke(s);
            }
        }
    }
}
