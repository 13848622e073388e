/*
 * Fills in the step information for every macro step once for each path kind the macro is used in.
 * Execute reuses one visitor and sets its Handler to a closure over the current macro before
 * walking that macro. collectStep then gives the step a fresh foreground, BG1 or BG2 path for each
 * use flag that is set, and calls collectInformation under that context.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    internal class MacroInfoCollectTask : IPostParsingTask
    {
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();
        private IServiceProvider provider = null;

        public MacroInfoCollectTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Execute()
        {
            var msvc = provider.GetService<Services.IMacroService>();
            var v = new MyVisitor();
            foreach (var macro in msvc.Macros)
            {
                // The handler is replaced for each macro, so steps are always paired with the
                // macro that contains them.
                v.Handler = (step) => collectStep(step, macro);
                macro.Accept(v);
            }
        }

        private void collectStep(Step step, QCodeMacro macro)
        {
            // The flags are checked in the order Fg, Bg1, Bg2. A macro used in several places has
            // collectInformation run once for each, and the step is left with the paths of the
            // last one. For example, a macro used in Fg and Bg2 ends with a QCodeBgPath2 parent
            // and FgPath set to null.
            if (macro.UsedInFg)
            {
                step.ParentPath = step.FgPath = new QCodePath();
                step.BgPath = null;
                step.collectInformation(provider);
            }
            if (macro.UsedInBg1)
            {
                step.ParentPath = step.BgPath = new QCodeBgPath1();
                step.FgPath = null;
                step.collectInformation(provider);
            }
            if (macro.UsedInBg2)
            {
                step.ParentPath = step.BgPath = new QCodeBgPath2();
                step.FgPath = null;
                step.collectInformation(provider);
            }
        }

        class MyVisitor : NY6ModelWalker
        {
            public Action<Step> Handler = null;
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                if (Handler != null)
                    Handler(step as Step);
            }
        }
    }
}
