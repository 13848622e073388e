/*
 * Registers every label step as a named label and rejects names that are already taken. All seven
 * path groups are concatenated into one sequence and walked, each with a fresh visitor that
 * remembers the path it belongs to. Every StepSystemFunctionLabel is checked against thread paths,
 * receive paths (compared case-insensitively), macros, subroutines, sentences and labels already
 * registered. A clash is reported as Compile9 with the label text and the label is not added.
 * Otherwise a QCodeLabel tied to the step's location and its enclosing path is added to the label
 * service.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Processors {
    using System;
    using System.Linq;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
    using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using Quaneno.QCode.Compiler.Service;

    internal class ScanLabelTask : IProcessor {
        public int ProgressFactor {
            get {
                return 1;
            }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, System.Threading.CancellationToken cancel, Quaneno.Core.IProgressHandler progress = null) {
            if (progress != null) {
                progress.ProgressChange(0);
            }
            var paths = provider.GetService<IPathService>();
            var receivePaths = provider.GetService<IIrReceivePathService>();
            var macros = provider.GetService<IMacroService>();
            var subroutines = provider.GetService<ISubroutineService>();
            var msgs = provider.GetService<ISentenceService>();
            var labels = provider.GetService<ILabelService>();
            // Casting to IQCodePath lets the differently typed collections share one loop; the
            // group order decides which of two equal label names is registered and which is
            // reported.
            foreach (var p in paths.Paths.Cast<IQCodePath>()
                .Concat(paths.Bg1Paths.Cast<IQCodePath>())
                .Concat(paths.Bg2Paths.Cast<IQCodePath>())
                .Concat(receivePaths.Paths.Cast<IQCodePath>())
                .Concat(macros.Macros.Cast<IQCodePath>())
                .Concat(subroutines.Subroutines.Cast<IQCodePath>())
                .Concat(msgs.Sentences.Cast<IQCodePath>())
                ) {
                // A new visitor per path, because each carries that path as the parent of the
                // labels it creates.
                var visitor = new LabelVisitor(p, provider);
                p.Accept(visitor);
            }
            if (progress != null) {
                progress.ProgressChange(100);
            }
        }

        /// <summary>
        /// Derives from QCodeModelWalker, not the IxbeZoModelWalker used by ResolveReference.
        /// </summary>
        class LabelVisitor : QCodeModelWalker {
            IServiceProvider provider;
            IQCodePath parent;

            public LabelVisitor(IQCodePath path, IServiceProvider provider) {
                this.provider = provider;
                this.parent = path;
            }

            public override void VisitStep(IQCodeStep step) {
                base.VisitStep(step);
                if (step is StepSystemFunctionLabel) {
                    // These services are looked up again for every label step encountered.
                    var col = (IErrorCollect)provider.GetService<IErrorCollect>();
                    var paths = (IPathService)provider.GetService<IPathService>();
                    var receivePaths = (IIrReceivePathService)provider.GetService<IIrReceivePathService>();
                    var macros = (IMacroService)provider.GetService<IMacroService>();
                    var subroutines = (ISubroutineService)provider.GetService<ISubroutineService>();
                    var msgs = (ISentenceService)provider.GetService<ISentenceService>();
                    var labels = (ILabelService)provider.GetService<ILabelService>();
                    var sfl = (StepSystemFunctionLabel)step;
                    // 確認不要和路徑重複，一 Label 一軌跡。
                    if (paths.Exists(sfl.Label, ThreadType.FG) ||
                        paths.Exists(sfl.Label, ThreadType.BG1) ||
                        paths.Exists(sfl.Label, ThreadType.BG2) ||
                        receivePaths.Paths.Any(r => string.Compare(sfl.Label, r.Name, true) == 0) ||
                        macros.Exists(sfl.Label) ||
                        subroutines.Exists(sfl.Label) ||
                        msgs.Exists(sfl.Label) ||
                        labels.Exists(sfl.Label)
                        ) {
                        // The error points at the step's location; returning here only ends this
                        // step's visit, so scanning continues with later steps.
                        col.Add(step.Location, QCodeErrorId.Compile9, sfl.Label);
                        return;
                    }
                    // Because labels.Exists was checked above, a name already held by a label is
                    // never added twice; the first occurrence keeps the name.
                    var label = new QCodeLabel(sfl.Location, sfl.Label, parent);
                    labels.Add(label);
                }
            }
        }
    }
}
