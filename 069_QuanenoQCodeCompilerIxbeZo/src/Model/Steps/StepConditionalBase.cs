/*
 * Shared base for conditional steps that test a condition at run time and branch to a named
 * target. A target can be a foreground path, a background path on BG1 or BG2, or a label. TruePath
 * and FalsePath hold the target names. calcRefCount counts references to the paths those names
 * resolve to, and validate reports targets that resolve to nothing or to a subroutine. Subclasses
 * emit their own test instruction, using TruePathLabel for the true operands, then call
 * codegenFalsePath to append the false branch. The optional TrueSteps and FalseSteps lists are
 * created lazily, and ContainsComposite reports whether either list exists.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Validators;
using Quaneno.QCode.Compiler.IxbeZo.Resources;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal abstract class StepConditionalBase : Step, IConditionalStepModel
    {
        /// <summary>
        /// Stays null until AddTruePathStep or the TrueSteps setter runs, and ContainsComposite
        /// tests exactly that null state.
        /// </summary>
        private List<Step> trueSteps;
        private List<Step> falseSteps;

        public StepConditionalBase()
            : base()
        {
            // Every subclass inherits StepType.CONDITION from this constructor.
            this.Type = StepType.CONDITION;
        }

        #region IConditionalStepModel Members

        public NameModel TruePath
        {
            get; set;
        }

        public NameModel FalsePath
        {
            get; set;
        }

        /// <summary>
        /// Creates the list on first use and then appends, so callers never need to create it
        /// first.
        /// </summary>
        public void AddTruePathStep(Step step)
        {
            if (trueSteps == null)
            {
                trueSteps = new List<Step>();
            }
            trueSteps.Add(step);
        }

        /// <summary>
        /// Only makes sure the list exists without adding a step, which makes ContainsComposite
        /// true even though the list is empty.
        /// </summary>
        public void AddTruePathStep()
        {
            if (trueSteps == null)
            {
                trueSteps = new List<Step>();
            }
        }

        public List<Step> TrueSteps
        {
            get { return trueSteps; }
            set { trueSteps = value; }
        }

        /// <summary>
        /// Same lazy creation as the true-path version, applied to the false list.
        /// </summary>
        public void AddFalsePathSteps(Step step)
        {
            if (falseSteps == null)
            {
                falseSteps = new List<Step>();
            }
            falseSteps.Add(step);
        }

        public void AddFalsePathSteps()
        {
            if (falseSteps == null)
            {
                falseSteps = new List<Step>();
            }
        }

        public List<Step> FalseSteps
        {
            get { return falseSteps; }
            set { falseSteps = value; }
        }

        /// <summary>
        /// Looks only at whether the lists were created, not at their counts, so an empty list
        /// still counts as composite.
        /// </summary>
        public bool ContainsComposite
        {
            get { return trueSteps != null || falseSteps != null; }
        }

        /// <summary>
        /// Each target name is looked up in the order BG1, BG2, FG, and AddRefCount is called only
        /// on the first match, so a name found in several threads is counted once. Labels,
        /// subroutines and unknown names add no count here; validate reports the unknown ones.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);

            var pathService = provider.GetService<IPathService>();

            if (TruePath != null)
            {
                if (pathService.Exists(TruePath.Text, ThreadType.BG1))
                {
                    QCodeBgPath ex = pathService.Get(TruePath.Text, ThreadType.BG1) as QCodeBgPath;
                    ex.AddRefCount(provider);
                }
                else if (pathService.Exists(TruePath.Text, ThreadType.BG2))
                {
                    QCodeBgPath ex = pathService.Get(TruePath.Text, ThreadType.BG2) as QCodeBgPath;
                    ex.AddRefCount(provider);
                }
                else if (pathService.Exists(TruePath.Text, ThreadType.FG))
                {
                    QCodePath ex = pathService.Get(TruePath.Text, ThreadType.FG) as QCodePath;
                    ex.AddRefCount(provider);
                }
            }

            if (FalsePath != null)
            {
                if (pathService.Exists(FalsePath.Text, ThreadType.BG1))
                {
                    QCodeBgPath ex = pathService.Get(FalsePath.Text, ThreadType.BG1) as QCodeBgPath;
                    ex.AddRefCount(provider);
                }
                else if (pathService.Exists(FalsePath.Text, ThreadType.BG2))
                {
                    QCodeBgPath ex = pathService.Get(FalsePath.Text, ThreadType.BG2) as QCodeBgPath;
                    ex.AddRefCount(provider);
                }
                else if (pathService.Exists(FalsePath.Text, ThreadType.FG))
                {
                    QCodePath ex = pathService.Get(FalsePath.Text, ThreadType.FG) as QCodePath;
                    ex.AddRefCount(provider);
                }
            }
        }

        /// <summary>
        /// Records nothing of its own; subclasses call it before registering what they need.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IPathService>();
        }

        /// <summary>
        /// Each target is resolved by first match in the order FG path, BG1 or BG2 path, label,
        /// subroutine; null targets are skipped. This order differs from calcRefCount, which checks
        /// BG1 first.
        /// </summary>
        public override void validate(IServiceProvider provider)
        {
            var collector = provider.GetService<IErrorCollect>();
            var pathService = provider.GetService<IPathService>();
            var labelService = provider.GetService<ILabelService>();
            var subService = provider.GetService<ISubroutineService>();

            if (TruePath != null)
            {
                bool TrueFG = false;
                bool TrueBG = false;
                bool TrueLabel = false;
                bool TrueSub = false;

                if (pathService.Exists(TruePath.Text, ThreadType.FG))
                {
                    var qpath = pathService.Get(TruePath.Text, ThreadType.FG);

                    TrueFG = true;

                    // A foreground target must be a NORMAL path; any special path type found under
                    // that name is reported rather than used.
                    if ((qpath as QCodePath).Type != PathType.NORMAL)
                    {
                        collector.Add(TruePath.Location, QCodeErrorId.SCRIPTPATH_INVALID_SPECIAL_NAME);
                    }
                }
                else if (pathService.Exists(TruePath.Text, ThreadType.BG1)
                      || pathService.Exists(TruePath.Text, ThreadType.BG2))
                {
                    TrueBG = true;
                }
                else if (labelService.Exists(TruePath.Text))
                {
                    TrueLabel = true;
                }
                else if (subService.Exists(TruePath.Text))
                {
                    TrueSub = true;
                }

                // All four flags false means the name matched no path, label or subroutine, and
                // the name itself is passed along for the error text.
                if (!TrueFG && !TrueBG && !TrueLabel && !TrueSub)
                {
                    collector.Add(TruePath.Location, QCodeErrorId.SYMBOL_NOT_DEFINED, TruePath);
                }
                // A subroutine name does resolve, but it is still reported as an error.
                if (TrueSub)
                {
                    collector.Add(TruePath.Location, QCodeErrorId.PENDING_BAD_SUBROUTINE);
                }
            }

            // Same resolution and error rules as for the true target.
            if (FalsePath != null)
            {
                bool FalseFG = false;
                bool FalseBG = false;
                bool FalseLabel = false;
                bool FalseSub = false;

                if (pathService.Exists(FalsePath.Text, ThreadType.FG))
                {
                    var qpath = pathService.Get(FalsePath.Text, ThreadType.FG);

                    FalseFG = true;

                    if ((qpath as QCodePath).Type != PathType.NORMAL)
                    {
                        collector.Add(FalsePath.Location, QCodeErrorId.SCRIPTPATH_INVALID_SPECIAL_NAME);
                    }
                }
                else if (pathService.Exists(FalsePath.Text, ThreadType.BG1)
                      || pathService.Exists(FalsePath.Text, ThreadType.BG2))
                {
                    FalseBG = true;
                }
                else if (labelService.Exists(FalsePath.Text))
                {
                    FalseLabel = true;
                }
                else if (subService.Exists(FalsePath.Text))
                {
                    FalseSub = true;
                }

                if (!FalseFG && !FalseBG && !FalseLabel && !FalseSub)
                {
                    collector.Add(FalsePath.Location, QCodeErrorId.SYMBOL_NOT_DEFINED, FalsePath);
                }
                if (FalseSub)
                {
                    collector.Add(FalsePath.Location, QCodeErrorId.PENDING_BAD_SUBROUTINE);
                }
            }
        }

        #endregion IConditionalStepModel Members

        /// <summary>
        /// Returns two operands: a thread selector and the rendered target label. TruePath must be
        /// non-null, because only TruePath.Text is used for the lookups while the label text comes
        /// from the label argument. Example: if "Intro" exists only as a BG2 path, the result is
        /// {BG2, FormatBgPathLabel("Intro")}.
        /// </summary>
        protected IEnumerable<INyasmExpression> TruePathLabel(IServiceProvider provider, string label)
        {
            var pathService = provider.GetService<IPathService>();
            var labelService = provider.GetService<ILabelService>();

            if (pathService.Exists(TruePath.Text, ThreadType.FG))
            {
                return new INyasmExpression[] { FirmwareApi.FG, CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(label)) };
            }
            if (pathService.Exists(TruePath.Text, ThreadType.BG1)
             || pathService.Exists(TruePath.Text, ThreadType.BG2))
            {
                // The name may exist in both BG1 and BG2, so TryGetThreadType decides between
                // them; any other result throws.
                ThreadType th = ThreadType.UNKNOWN;
                pathService.TryGetThreadType(TruePath.Text, out th);

                switch (th)
                {
                    case ThreadType.BG1:
                        return new INyasmExpression[] { FirmwareApi.BG1, CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(label)) };
                    case ThreadType.BG2:
                        return new INyasmExpression[] { FirmwareApi.BG2, CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(label)) };
                    default:
                        throw new ArgumentException("condition path not found");
                }
            }
            if (labelService.Exists(TruePath.Text))
            {
                var testLabel = labelService.Get(TruePath.Text);

                ThreadType th=ThreadType.UNKNOWN;

                if(testLabel.ParentPath is IQCodeIrReceivePath)
                {
                    th = ThreadType.FG;
                }
                else
                {
                    // Other labels take the thread of the path that owns them. If that lookup
                    // leaves UNKNOWN, no case matches and the final throw below is reached.
                    pathService.TryGetThreadType(testLabel.ParentPath.Name, out th);
                }
                switch (th)
                {
                    case ThreadType.FG:
                        // Label operands use LABEL_PREFIX plus the name instead of the path label
                        // formatters.
                        return new INyasmExpression[] { FirmwareApi.FG, CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + label) };

                    case ThreadType.BG1:
                        return new INyasmExpression[] { FirmwareApi.BG1, CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + label) };

                    case ThreadType.BG2:
                        return new INyasmExpression[] { FirmwareApi.BG2, CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + label) };
                }
            }

            // Reached for subroutine names, unknown names, and labels whose owning thread is
            // unknown.
            throw new ArgumentException("condition path not found");
        }

        /// <summary>
        /// Does nothing when FalsePath is null. The target thread is resolved by first match in the
        /// order FG, BG1, BG2, label. An unresolved name leaves the thread UNKNOWN, so no code is
        /// emitted and, unlike TruePathLabel, no exception is thrown.
        /// </summary>
        protected void codegenFalsePath(INyasmCodeCollection codes, IServiceProvider provider)
        {
            if (FalsePath == null)
                return;

            var pathService = provider.GetService<IPathService>();
            var labelService = provider.GetService<ILabelService>();

            ThreadType th = ThreadType.UNKNOWN;
            INyasmExpression expr = null;

            if (pathService.Exists(FalsePath.Text, ThreadType.FG))
            {
                th = ThreadType.FG;
                expr = CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(FalsePath.Text));
            }
            else if (pathService.Exists(FalsePath.Text, ThreadType.BG1))
            {
                th = ThreadType.BG1;
                expr = CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(FalsePath.Text));
            }
            else if (pathService.Exists(FalsePath.Text, ThreadType.BG2))
            {
                th = ThreadType.BG2;
                expr = CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(FalsePath.Text));
            }
            else if (labelService.Exists(FalsePath.Text))
            {
                var testLabel = labelService.Get(FalsePath.Text);
                // As in TruePathLabel, labels inside an IR receive path are treated as foreground
                // without asking the path service.
                if (testLabel.ParentPath is IQCodeIrReceivePath)
                {
                    th = ThreadType.FG;
                }
                else
                {
                    pathService.TryGetThreadType(testLabel.ParentPath.Name, out th);
                }

                expr = CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + FalsePath.Text);
                
            }
            // The emitted code depends on the step's own thread versus the target's. The same
            // thread gives a single Jump, and another thread gives a Play of the target followed
            // by M_QCI_End with FBG. For example, a foreground step whose false target is a BG1
            // path emits M_QCI_BG1Play and then M_QCI_End.
            if (IsFg)
            {
                if (th == ThreadType.FG)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_FGJump", expr));
                }
                else if (th == ThreadType.BG1)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_BG1Play", expr));
                    codes.AddCode(new NyasmCommand("M_QCI_End", FBG));
                }
                else if (th == ThreadType.BG2)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_BG2Play", expr));
                    codes.AddCode(new NyasmCommand("M_QCI_End", FBG));
                }

                return;
            }
            else if (IsBg1)
            {
                if (th == ThreadType.FG)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_FGPlay", expr));
                    codes.AddCode(new NyasmCommand("M_QCI_End", FBG));
                }
                if (th == ThreadType.BG1)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_BG1Jump", expr));
                }
                else if (th == ThreadType.BG2)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_BG2Play", expr));
                    codes.AddCode(new NyasmCommand("M_QCI_End", FBG));
                }

                return;
            }
            else if (IsBg2)
            {
                if (th == ThreadType.FG)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_FGPlay", expr));
                    codes.AddCode(new NyasmCommand("M_QCI_End", FBG));
                }
                if (th == ThreadType.BG1)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_BG1Play", expr));
                    codes.AddCode(new NyasmCommand("M_QCI_End", FBG));
                }
                else if (th == ThreadType.BG2)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_BG2Jump", expr));
                }

                return;
            }
        }
    }
}
