/*
 * Collects step information for every macro step, once for each kind of path the macro is used on.
 * All macros are walked with one shared visitor whose handler is rebound to the current macro
 * before its walk. collectStep makes each step appear to sit on a new foreground, bg1 or bg2 path
 * while it runs collectInformation.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    class MacroInfoCollector : IProgramInfoCollector
    {
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();
        IServiceProvider provider;
        public MacroInfoCollector(IServiceProvider provider)
        {
            this.provider = provider;
        }
        public void CollectInfo()
        {
            var macroService = provider.GetService<IMacroService>();
            var w = new MyVisitor();
            foreach (var macro in macroService.Items)
            {
                // The handler is replaced before each Accept, so each step is passed along with
                // the macro currently being walked.
                w.Handler = (step) => collectStep(step, macro);
                macro.Accept(w);
            }
        }
        private void collectStep(Step step, QCodeMacro macro)
        {
            // A macro used on several kinds of path has each step processed once per kind, in the
            // order fg, bg1, bg2. A macro used on none only has its steps' fields reset.
            if (macro.UsedInFg) //fgパス上で参照されている場合は、
            {
                step.ParentPath = step.FgPath = new QCodePath();
                step.FgPath = null;
                step.BgPath = null;
                step.collectInformation(provider); //地図情報を集める
            }
            if (macro.UsedInBg1) //bg1パス上でで参照されている場合は、
            {
                step.ParentPath = step.BgPath = new QCodeBgPath1();
                step.FgPath = null;
                step.BgPath = null;
                step.collectInformation(provider);
            }
            if (macro.UsedInBg2)//bg2パス上で参照されている場合は、
            {
                step.ParentPath = step.BgPath = new QCodeBgPath2();
                step.FgPath = null;
                step.BgPath = null;
                step.collectInformation(provider);
            }
            // Whichever branches ran, the step ends with the macro as parent and no fg or bg path.
            step.ParentPath = macro; //元に戻す
            step.FgPath = null;
            step.BgPath = null;
        }
        class MyVisitor : QCodeModelWalker
        {
            public Action<Step> Handler { get; set; }
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                Handler?.Invoke(step as Step);
            }
        }
    }
}
