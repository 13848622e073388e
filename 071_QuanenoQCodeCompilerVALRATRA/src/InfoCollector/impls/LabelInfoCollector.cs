/*
 * Registers each label in the program with the label service, tied to the path or container that
 * defines it. CollectInfo walks foreground, bg1, bg2 and IR receive paths, then macros,
 * subroutines and sentences. Each gets its own LabelVisitor, so every label found is recorded with
 * that parent. A label whose name clashes with a path, IR receive path, subroutine, sentence,
 * macro or already registered label is reported as Doubling_label instead of being added.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    class LabelInfoCollector : IProgramInfoCollector
    {
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();

        readonly IErrorCollect ec;
        IServiceProvider provider;
        public LabelInfoCollector(IErrorCollect ec, IServiceProvider provider)
        {
            this.ec = ec;
            this.provider = provider;
        }
        public void CollectInfo()
        {
            var labelService = provider.GetService<ILabelService>();
            var pathService = provider.GetService<IPathService>();
            var macroService = provider.GetService<IMacroResolver>();
            var subService = provider.GetService<ISubroutineService>();
            var sentenceService = provider.GetService<ISentenceService>();
            var irService = provider.GetService<IIrReceivePathService>();
            // The order of this chain decides which definition keeps a name: the first one visited
            // is registered, and any later one with the same name is reported. For example, a
            // label X in a foreground path and again in a subroutine keeps the foreground one.
            var ms = pathService.Paths.Cast<IQCodePath>().Concat(pathService.Bg1Paths.Cast<IQCodePath>()).Concat(pathService.Bg2Paths.Cast<IQCodePath>()).Concat(
                irService.Paths.Cast<IQCodePath>()).Concat(macroService.Macros.Cast<IQCodePath>()).Concat(subService.Subroutines.Cast<IQCodePath>()).Concat(
                sentenceService.Sentences.Cast<IQCodePath>());
            foreach (var parent in ms)
            {
                // A fresh visitor is needed for each parent because the parent is fixed in the
                // constructor and stored in every QCodeLabel the visitor creates.
                var w = new LabelVisitor(parent, provider, ec);
                parent.Accept(w); //ラベルは、パス、ほか直下のステップからしか定義できないので、
                //パスを訪問し、その直下のラベルを記録する
            }
            ProgressHandler.ProgressChange(100);
        }
        class LabelVisitor : QCodeModelWalker
        {
            private ILabelService labelService;
            private IPathService pathService;
            private IMacroResolver macroService;
            private ISubroutineService subService;
            private ISentenceService sentenceService;
            private IIrReceivePathService irService;
            private IErrorCollect ec;
            private IQCodePath _parent;
            /// <summary>
            /// Services are looked up once per visitor, not on each step.
            /// </summary>
            public LabelVisitor(IQCodePath parent, IServiceProvider provider, IErrorCollect ec)
            {
                this._parent = parent;
                this.labelService = provider.GetService<ILabelService>();
                this.pathService = provider.GetService<IPathService>();
                this.macroService = provider.GetService<IMacroResolver>();
                this.subService = provider.GetService<ISubroutineService>();
                this.sentenceService = provider.GetService<ISentenceService>();
                this.irService = provider.GetService<IIrReceivePathService>();
                this.ec = ec;
            }
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                if (step is Model.Steps.StepSystemFunctionLabel) //も、ステップがレーベル である時、
                {
                    var s = step as Model.Steps.StepSystemFunctionLabel;
                    var n = s.Label;
                    // Labels share one namespace with paths, subroutines, sentences and macros.
                    // The checks run in the order written and stop at the first match.
                    if (pathService.ContainsFgPath(n) ||
                        pathService.ContainsBgPath(n) ||
                        irService.Paths.Any(r => String.Compare(r.Name, n) == 0) ||
                        subService.Contains(n) || 
                        sentenceService.Contains(n) ||
                       macroService.Contains(n) ||
                        labelService.Contains(n))
                    {//パスやサブルーチンと名前が被っていないか窺う
                        // The error carries the duplicate's own location and name; the earlier
                        // definition stays registered.
                        ec.Add(s.Location, QCodeErrorId.Doubling_label, s.Label);
                    }
                    else //加える
                    {
                        var l = new QCodeLabel(s.Location, s.Label, _parent);
                        labelService.Add(l);
                    }
                }

            }
        }
    }
}
