/*
 * Shared base for conditional steps that branch to a true target and an optional false target. A
 * target name can be a foreground path, a background path, a macro, a subroutine or a plain label.
 * collectInformation classifies each target and marks usage flags on it. validate reports unknown,
 * non-main or subroutine targets, and calcRefCount counts references. Derived classes emit the
 * conditional command through codegenBody and the fallback jump through codegenFalsePath. validate
 * reads the subroutine flags that only collectInformation sets, so collectInformation must run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal abstract class StepConditionalBase : Step
    {
        #region Constructors

        public StepConditionalBase()
        {
            Type = StepType.CONDITION;
        }

        #endregion

        #region properties

        /// <summary>
        /// Null means the condition has no true target; every block below checks this before using
        /// it.
        /// </summary>
        public NameModel TruePath { get; set; }
        protected bool TruePathIsMacro { get; private set; }
        /// <summary>
        /// Only collectInformation sets this; validate and codegenBody read it.
        /// </summary>
        public bool TruePathIsSubroutine { get; private set; }
        public NameModel FalsePath { get; set; }
        public List<Step> TrueSteps { get; set; }
        /// <summary>
        /// Ensures TrueSteps exists without adding anything, so callers can rely on a non-null
        /// list.
        /// </summary>
        public void AddTruePathStep()
        {
            if (TrueSteps == null)
            {
                TrueSteps = new List<Step>();
            }
        }

        /// <summary>
        /// Creates the list on first use, then appends.
        /// </summary>
        public void AddTruePathStep(Step s)
        {
            if (TrueSteps == null)
            {
                TrueSteps = new List<Step>();
            }
            TrueSteps.Add(s);
        }
        public List<Step> FalseSteps { get; set; }

        /// <summary>
        /// Same lazy creation as AddTruePathStep, for the false branch.
        /// </summary>
        public void AddFalsePathStep()
        {
            if (FalseSteps == null)
            {
                FalseSteps = new List<Step>();
            }
        }

        public void AddFalsePathStep(Step s)
        {
            if (FalseSteps == null)
            {
                FalseSteps = new List<Step>();
            }
            FalseSteps.Add(s);
        }
        protected bool FalsePathIsMacro { get; private set; }
        /// <summary>
        /// Only collectInformation sets this, mirroring TruePathIsSubroutine.
        /// </summary>
        public bool FalsePathIsSubroutine { get; private set; }
        #endregion
        #region override methods

        /// <summary>
        /// The visitor sees this step first, then every true-branch step, then every false-branch
        /// step. A branch list that was never created is skipped.
        /// </summary>
        public override void Accept(IQCodeModelVisitor visitor)
        {
            base.Accept(visitor);

            if (TrueSteps != null)
            {
                foreach (var step in TrueSteps)
                {
                    step.Accept(visitor);
                }
            }

            if (FalseSteps != null)
            {
                foreach (var step in FalseSteps)
                {
                    step.Accept(visitor);
                }
            }
        }

        /// <summary>
        /// Maps a target name to its assembler label and returns it as a collection of zero or one
        /// expressions. Path checks use label, while the subroutine and label-service checks use
        /// TruePath.Text. The collection stays empty when TruePath is null or nothing matches.
        /// </summary>
        protected NyasmExpressionCollection TruePathLabel(IServiceProvider provider, string label)
        {
            var pathService = provider.GetService<IPathService>();
            var subroutineService = provider.GetService<ISubroutineService>();
            var labelService = provider.GetService<ILabelService>();
            var collect = new NyasmExpressionCollection();
            if (TruePath != null)
            {
                if (pathService.ContainsFgPath(label))
                {
                    collect.Add(CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(label)));
                }
                else if (pathService.ContainsBgPath(label))
                {
                    collect.Add(CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(label)));
                }
                else if (subroutineService.Contains(TruePath.Text))
                {
                    // The subroutine label carries the thread of this step; if none of IsFg, IsBg1
                    // or IsBg2 is set, nothing is added.
                    if (IsFg)
                    {
                        collect.Add(CodegenHelper.AsExpression(RenderFormat.SUBROUTINE_PREFIX(label, QCodeThread.FG)));
                    }
                    else if (IsBg1)
                    {
                        collect.Add(CodegenHelper.AsExpression(RenderFormat.SUBROUTINE_PREFIX(label, QCodeThread.BG1)));
                    }
                    else if (IsBg2)
                    {
                        collect.Add(CodegenHelper.AsExpression(RenderFormat.SUBROUTINE_PREFIX(label, QCodeThread.BG2)));
                    }
                }
                else if (labelService.Contains(TruePath.Text))
                {
                    collect.Add(CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + label));
                }
            }
            return collect;
        }

        /// <summary>
        /// Each target is tested in a fixed order: macro first, then subroutine, then foreground
        /// path. So a name that is both a macro and a subroutine is treated only as a macro.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var macroService = provider.GetService<IMacroService>();
            var subroutineService = provider.GetService<ISubroutineService>();
            if (TruePath != null)
            {
                if (macroService.Contains(TruePath.Text))
                {
                    TruePathIsMacro = true;
                }
                else if (subroutineService.Contains(TruePath.Text))
                {
                    TruePathIsSubroutine = true;
                    var sbt = subroutineService.GetSubroutine(TruePath.Text);
                    // These are separate ifs, so every thread flag that is true on the step is
                    // recorded on the subroutine.
                    if (IsFg) sbt.UsedInFg = true;
                    if (IsBg1) sbt.UsedInBg1 = true;
                    if (IsBg2) sbt.UsedInBg2 = true;
                }
                else
                {
                    // Path usage is recorded only when the step itself runs in the foreground.
                    var pathService = provider.GetService<IPathService>();
                    if (pathService.ContainsFgPath(TruePath.Text) && IsFg)
                    {
                        var fg = pathService.GetFgPath(TruePath.Text);
                        if (InInterrupt)
                        {
                            fg.UsedInInterrupt = true;
                        }
                        else
                        {
                            fg.UsedNormally = true;
                        }
                    }
                }
            }

            // The same classification is applied to FalsePath, filling its own flags.
            if (FalsePath != null)
            {
                if (macroService.Contains(FalsePath.Text))
                {
                    FalsePathIsMacro = true;
                }
                else if (subroutineService.Contains(FalsePath.Text))
                {
                    FalsePathIsSubroutine = true;
                    var sbt = subroutineService.GetSubroutine(FalsePath.Text);
                    if (IsFg) sbt.UsedInFg = true;
                    if (IsBg1) sbt.UsedInBg1 = true;
                    if (IsBg2) sbt.UsedInBg2 = true;
                }
                else
                {
                    var pathService = provider.GetService<IPathService>();
                    if (pathService.ContainsFgPath(FalsePath.Text) && IsFg)
                    {
                        var fg = pathService.GetFgPath(FalsePath.Text);
                        if (InInterrupt)
                        {
                            fg.UsedInInterrupt = true;
                        }
                        else
                        {
                            fg.UsedNormally = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each target is looked up as a foreground path, then a background path, then a macro,
        /// then a label. A foreground target must be a MAIN_PATH.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pathService = provider.GetService<IPathService>();
            var macroService = provider.GetService<IMacroService>();
            var labelService = provider.GetService<ILabelService>();
            if (TruePath != null)
            {
                bool found = false;
                bool foundBg = false;
                bool foundMacro = false;
                bool foundLabel = false;
                if (pathService.ContainsFgPath(TruePath.Text))
                {
                    found = true;
                    if (pathService.GetFgPath(TruePath.Text).Type != PathType.MAIN_PATH)
                    {
                        ec.Add(Location, QCodeErrorId.JumpPath_IsNot_MainPath);
                    }
                }
                else if (pathService.ContainsBg1Path(TruePath.Text) || pathService.ContainsBg2Path(TruePath.Text))
                {
                    foundBg = true;
                }
                else if (macroService.Contains(TruePath.Text))
                {
                    // validate also sets the macro flag, so macro classification holds even if
                    // collectInformation set nothing.
                    TruePathIsMacro = true;
                    foundMacro = true;
                }
                else if (labelService.Contains(TruePath.Text))
                {
                    foundLabel = true;
                }

                // A subroutine target counts as found here, so it yields only the not-supported
                // error below and not a not-found error too.
                if (!found && !foundBg && !foundMacro && !TruePathIsSubroutine && !foundLabel)
                    ec.Add(Location, QCodeErrorId.PathNameNotFound, TruePath.Text);
                if (TruePathIsSubroutine)
                {
                    // This error points at the target name's location rather than the step's
                    // location.
                    ec.Add(TruePath.Location, QCodeErrorId.JumpSubroutineNotSupport);
                }
            }
            if (FalsePath != null)
            {

                bool found = false;
                bool foundBg = false;
                bool foundMacro = false;
                bool foundLabel = false;
                if (pathService.ContainsFgPath(FalsePath.Text))
                {
                    found = true;
                    if (pathService.GetFgPath(FalsePath.Text).Type != PathType.MAIN_PATH)
                    {
                        ec.Add(Location, QCodeErrorId.JumpPath_IsNot_MainPath);
                    }
                }
                else if (pathService.ContainsBg1Path(FalsePath.Text) || pathService.ContainsBg2Path(FalsePath.Text))
                {
                    foundBg = true;
                }
                else if (macroService.Contains(FalsePath.Text))
                {
                    FalsePathIsMacro = true;
                    foundMacro = true;
                }
                else if (labelService.Contains(FalsePath.Text))
                {
                    foundLabel = true;
                }

                if (!found && !foundBg && !foundMacro && !FalsePathIsSubroutine && !foundLabel)
                    ec.Add(Location, QCodeErrorId.PathNameNotFound, FalsePath.Text);
                if (FalsePathIsSubroutine)
                {
                    ec.Add(FalsePath.Location, QCodeErrorId.JumpSubroutineNotSupport);
                }
            }
        }

        /// <summary>
        /// One reference is added for each non-null target, whatever kind of name it is.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);

            var pathService = provider.GetService<IPathService>();
            if (TruePath != null)
            {
                pathService.AddRefCount(TruePath.Text, provider);
            }

            if (FalsePath != null)
            {
                pathService.AddRefCount(FalsePath.Text, provider);
            }
        }

        /// <summary>
        /// Emits the conditional command macroName with the given operands followed by the true
        /// target. Every branch reads TruePath.Text, so TruePath must be non-null here.
        /// </summary>
        public virtual INyasmCode codegenBody(IServiceProvider provider, string macroName, params INyasmExpression[] param)
        {
            var collect = new NyasmCodeCollection();

            var option = provider.GetService<IOptionService>();

            var labelService = provider.GetService<ILabelService>();

            if (TruePathIsSubroutine)
            {
                var ec = new NyasmExpressionCollection();
                ec.Add(param);
                ec.Add(TruePathLabel(provider, TruePath.Text));
                collect.AddCode(new NyasmCommand(macroName, ec));
            }
            else if (TruePathIsMacro)
            {
                var macroService = provider.GetService<IMacroService>();
                var m = macroService.GetMacro(TruePath.Text);

                // CurrentId is the id last assigned by StepMacro.codegen. It keeps these labels
                // unique for each expansion.
                var id = m.CurrentId;
                bool inmacro = false;
                // The name comparison ignores case. A condition inside the very macro it targets
                // jumps back to that expansion's entry label instead of inlining the macro again.
                if (Macro != null && string.Compare(Macro.Name, TruePath.Text, true) == 0)
                {
                    inmacro = true;
                }
                // This is the same format as the entry label that StepMacro.codegen emits.
                var labelname = $"@@MACRO{TruePath.Text}_LABEL{id}";
                var startlabel = $"@@MACRO_{TruePath.Text}_START_{id}";
                var endlabel = $"@@MACRO_{TruePath.Text}_END_{id}";

                var ec = new NyasmExpressionCollection();
                ec.Add(param);
                ec.Add(CodegenHelper.AsExpression(startlabel));

                // Layout: the condition jumps to the start label, otherwise an XJMP skips to the
                // end label; the body sits between the two labels. For macro M with id 5, the
                // labels are @@MACRO_M_START_5 and @@MACRO_M_END_5.
                collect.AddCode(new NyasmCommand(macroName, ec))
                    .AddCode(new NyasmCommand(AsmCommand.XJMP, CodegenHelper.AsExpression(endlabel)))
                    .AddCode(new NyasmLabel(startlabel));

                if (inmacro)
                {
                    collect.AddCode(new NyasmCommand(AsmCommand.XJMP, CodegenHelper.AsExpression(labelname)));
                }
                else
                {
                    // The body is inlined from m.Steps, generating each step's code again at this
                    // spot.
                    foreach (var step in m.Steps)
                    {
                        collect.AddCode(step.codegen(provider));
                    }
                }

                collect.AddCode(new NyasmLabel(endlabel));
            }
            else if (labelService.Contains(TruePath.Text))
            {
                var newparam = new NyasmExpressionCollection().Add(param).Add(TruePathLabel(provider, TruePath.Text));
                collect.AddCode(new NyasmCommand(macroName, newparam));
            }
            else
            {
                var ec = new NyasmExpressionCollection();
                ec.Add(param);
                ec.Add(TruePathLabel(provider, TruePath.Text));
                collect.AddCode(new NyasmCommand(macroName, ec));
            }
            return collect;
        }

        /// <summary>
        /// Appends an unconditional jump to the false target. The target is resolved as a
        /// foreground path, then a BG1 path, then a BG2 path, then a label. Nothing is emitted when
        /// FalsePath is null.
        /// </summary>
        protected void codegenFalsePath(INyasmCodeCollection r, IServiceProvider provider)
        {
            if (FalsePath == null) return;

            var pathService = provider.GetService<IPathService>();
            var labelService = provider.GetService<ILabelService>();
            string label = string.Empty;
            if (pathService.ContainsFgPath(FalsePath.Text))
            {
                label = RenderFormat.FormatPathLabel(FalsePath.Text);
            }
            else if (pathService.ContainsBg1Path(FalsePath.Text))
            {
                label = RenderFormat.FormatBgPathLabel(FalsePath.Text);
            }
            else if (pathService.ContainsBg2Path(FalsePath.Text))
            {
                label = RenderFormat.FormatBgPathLabel(FalsePath.Text);
            }
            else if (labelService.Contains(FalsePath.Text))
            {
                label = RenderFormat.LABEL_PREFIX + FalsePath.Text;
            }

            // Names that resolve to none of these kinds, such as macros or subroutines, leave
            // label empty and raise the exception.
            if (string.IsNullOrEmpty(label))
            {
                throw new ArgumentException("label empty");
            }

            r.AddCode(new NyasmCommand(AsmCommand.XJMP, CodegenHelper.AsExpression(label)));
        }
        #endregion
    }
}
