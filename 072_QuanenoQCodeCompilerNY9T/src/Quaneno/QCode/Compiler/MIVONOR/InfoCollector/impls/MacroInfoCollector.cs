/*
 * Walks every step of every macro in the program. Each step gathers its information once for every
 * context its macro is used in: foreground, background 1 and background 2. Before each pass, the
 * step's path fields are set to a fresh path object of that context's kind. The services come from
 * the program's context.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;

namespace Quaneno.QCode.Compiler.NY9T.InfoCollector.impls
{
    internal class MacroInfoCollector : IProgramInfoCollector
    {
        public void CollectInfo(Model.QCodeProgram prog)
        {
            var serviceProvider = prog.Context.ServiceProvider;

            foreach (var macro in from kvp in prog.Macros select kvp.Value)
            {
                var walker = new MacroWalker()
                {
                    Handler = s => collectStep(s, macro, serviceProvider)
                };
                macro.Accept(walker);
            }
        }

        /// <summary>
        /// The passes run in a fixed order (fg, bg1, bg2), and each replaces FgPath or BgPath and
        /// ParentPath. A macro used in several contexts therefore leaves the last context's paths
        /// on the step, and a macro used in none leaves its steps untouched.
        /// </summary>
        private void collectStep(Model.Steps.Step step, QCodeMacro macro, IServiceProvider provider)
        {
            if (macro.UsedInFg)
            {
                step.FgPath = new NY9TQCodePath();
                step.ParentPath = step.FgPath;
                step.BgPath = null;
                step.collectInformation(provider);
            }

            if (macro.UsedInBg1)
            {
                step.BgPath = new NY9TQCodeBgPath1();
                step.ParentPath = step.BgPath;
                step.FgPath = null;
                step.collectInformation(provider);
            }

            if (macro.UsedInBg2)
            {
                step.BgPath = new NY9TQCodeBgPath2();
                step.ParentPath = step.BgPath;
                step.FgPath = null;
                step.collectInformation(provider);
            }
        }

        private class MacroWalker : QCodeModelWalker
        {
            public Action<Model.Steps.Step> Handler;

            public override void VisitStep(IQCodeStep step)
            {
                // A step that is not a Model.Steps.Step reaches the handler as null.
                Handler?.Invoke(step as Model.Steps.Step);
                // The handler runs before the base walker continues, unlike the visitor in
                // SentenceInfoCollector, which calls it afterwards.
                base.VisitStep(step);
            }
        }
    }
}
