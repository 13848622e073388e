/*
 * Registers every label step across all path kinds as a program-wide label, keyed by its
 * lowercased name. A new visitor for each path records which path owns each label. A repeated name
 * is reported as a duplicate-label error at its own location, and the first definition is kept.
 * Progress advances once per path through an increment handler sized to the path count.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    class B02_LabelScanProcessor : IProcessor
    {
        public int ProgressWeight
        {
            get { return 1; }
        }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            // This lazy sequence is enumerated twice, once by Count and once by the foreach, so
            // the program collections must not change in between.
            var all_paths =
                prog.Paths.Select(kvp => kvp.Value).Cast<IQCodePath>()
                .Concat(prog.Bg1PathsImpl.Select(kvp => kvp.Value).Cast<IQCodePath>())
                .Concat(prog.Bg2PathsImpl.Select(kvp => kvp.Value).Cast<IQCodePath>())
                .Concat(prog.IrReceivePaths.Select(kvp => kvp.Value).Cast<IQCodePath>())
                .Concat(prog.Macros.Select(kvp => kvp.Value).Cast<IQCodePath>())
                .Concat(prog.Subroutines.Select(kvp => kvp.Value).Cast<IQCodePath>())
                .Concat(prog.Sentences.Select(kvp => kvp.Value).Cast<IQCodePath>());

            // The sub-handler is sized to the number of paths, and each visitPath reports 100 to
            // it.
            var subProgress = new IncrementProgressHandler(progress, all_paths.Count());
            foreach (var path in all_paths)
            {
                visitPath(path, prog, subProgress);
            }
        }

        private void visitPath(IQCodePath path, QCodeProgramOld prog, IProgressHandler progress)
        {
            // A visitor per path lets each label remember the path it was defined in.
            var visitor = new LabelScanVisitor(prog, path);
            path.Accept(visitor);
            progress.ProgressChange(100);
        }

        class LabelScanVisitor : QCodeModelWalker
        {
            QCodeProgramOld _prog;
            IQCodePath _parent;

            public LabelScanVisitor(
                QCodeProgramOld prog,
                IQCodePath parentPath)
            {
                _prog = prog;
                _parent = parentPath;
            }

            public override void VisitStep(IQCodeStep s)
            {
                base.VisitStep(s);

                var label = s as StepSystemFunctionLabel;
                if (label == null) return;

                // Lookup and key are lowercased, so "Loop" and "LOOP" collide, while the stored
                // QCodeLabel keeps the original spelling.
                if (!_prog.CheckLabelExists(label.Label.ToLower()))
                {
                    var labelObj = new QCodeLabel(
                        label.Location,
                        label.Label,
                        _parent
                    );
                    _prog.Labels.Add(label.Label.ToLower(), labelObj);
                }
                else
                {
                    _prog.Messages.Add(label.Location, QCodeErrorId.DupLabelDef, label.Label);
                }
            }
        }
    }
}
