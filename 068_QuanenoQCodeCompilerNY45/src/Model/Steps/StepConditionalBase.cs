/*
 * Base for conditional steps that branch to a true target and an optional false target, each given
 * by a name. Each name can resolve to a foreground path, a background path, a subroutine, a label
 * or a macro. collectInformation classifies the targets and sets usage flags on subroutines and
 * paths. validate reports names that resolve to nothing, subroutine targets and "ir_rx".
 * codegenBody emits the branch command, or inlines a macro body when the true target is a macro,
 * and codegenFalsePath emits the fall-through code for the false target; both read the flags set
 * by the earlier passes.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Quaneno.Action;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    abstract internal class StepConditionalBase : Step, IConditionalStepModel
    {

        #region fields

        /// <summary>
        /// Set by collectInformation or validate when TruePath names a macro. It makes codegenBody
        /// inline the macro instead of jumping to a label.
        /// </summary>
        private bool truePathIsMacro = false;

        /// <summary>
        /// Set only by collectInformation. validate reads it, so subroutine targets are recognised
        /// there only if collectInformation ran first.
        /// </summary>
        private bool truePathIsSub = false;

        /// <summary>
        /// Set by collectInformation or validate when FalsePath names a macro.
        /// </summary>
        private bool falsePathIsMacro = false;

        /// <summary>
        /// Set only by collectInformation and read by validate for the false target.
        /// </summary>
        private bool falsePathIsSub = false;

        /// <summary>
        /// Stays null until AddTruePathStep is called or TrueSteps is assigned. ContainsComposite
        /// depends on the difference between null and an empty list.
        /// </summary>
        private List<Step> trueSteps = null;

        private List<Step> falseSteps = null;
        #endregion

        #region ctor

        protected StepConditionalBase()
        {
            this.Type = StepType.TYPE_CONDITION;
        }
        #endregion

        #region properties

        /// <summary>
        /// Reports only the true target's classification, and is false until collectInformation has
        /// found a subroutine there.
        /// </summary>
        public bool PathIsSubroutine
        {
            get { return truePathIsSub; }
        }

        /// <summary>
        /// codegenBody and TruePathLabel read TruePath.Text without a null check, so it must be set
        /// before code is generated.
        /// </summary>
        public NameModel TruePath { get; set; }

        protected bool TruePathIsMacro 
        {
            get { return truePathIsMacro; }
        }

        /// <summary>
        /// Optional. When it is null, codegenFalsePath returns an empty collection and the other
        /// passes skip the false side.
        /// </summary>
        public NameModel FalsePath { get; set; }

        #endregion

        #region methods

        #region IConditionalStepModel members

        public void AddTruePathStep(Step step)
        {
            if (trueSteps == null)
            {
                trueSteps = new List<Step>();
            }
            trueSteps.Add(step);
        }

        /// <summary>
        /// Creates the empty list without adding anything, which is enough to make
        /// ContainsComposite true.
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

        public void AddFalsePathSteps(Step step)
        {
            if (falseSteps == null)
            {
                falseSteps = new List<Step>();
            }
            falseSteps.Add(step);
        }

        /// <summary>
        /// Creates an empty false-step list if none exists; it adds nothing to the list.
        /// </summary>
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
        /// Checks whether the lists exist, not whether they hold steps, so an empty list still
        /// counts.
        /// </summary>
        public bool ContainsComposite 
        {
            get { return trueSteps != null || falseSteps != null; }
        }

        #endregion
           

        /// <summary>
        /// Adds one reference for each target that is present, whatever kind of name it turns out
        /// to be.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            IPathService servicePath = provider.GetService<IPathService>();
            if (TruePath != null)
            {
                servicePath.AddRefCount(TruePath.Text, provider);
            }
            if (FalsePath != null)
            {
                servicePath.AddRefCount(FalsePath.Text, provider);
            }
        }

        protected virtual INyasmCode codegenBody(IServiceProvider provider, string macroName, bool needPrecharge, IEnumerable<INyasmExpression> param)
        {
            // Turns the sequence into an array and hands it to the params overload.
            return codegenBody(provider, macroName, needPrecharge, param.ToArray());
        }

        /// <summary>
        /// The emitted command has the caller's operands first, then the jump target, then a
        /// precharge operand when needPrecharge is set and the chip family is not NY1BT_32. For a
        /// label-like target, the jump target is the label from TruePathLabel. For a macro target,
        /// the jump goes to a new start label placed just after the command, with the macro body
        /// inlined there.
        /// </summary>
        protected virtual INyasmCode codegenBody(IServiceProvider provider, string macroName, bool needPrecharge, params INyasmExpression[] param)
        {
            IOptionService serviceOpt = provider.GetService<IOptionService>();
            IMacroService serviceMacro = provider.GetService<IMacroService>();
            NyasmCodeCollection col = new NyasmCodeCollection();

            if (truePathIsMacro == false)
            {
                // render true path, write function
                var pp = new List<INyasmExpression>(param);
                // The label prefix depends on which kind of name TruePath resolves to.
                pp.Add(CodegenHelper.AsExpression(TruePathLabel(provider, TruePath.Text)));
                if (needPrecharge && serviceOpt.ChipFamily != ChipFamily.FAMILY_NY1BT_32)
                {
                    // Inside an interrupt the no-precharge operand is used; everywhere else the
                    // with-precharge operand is used.
                    pp.Add(InInterrupt ? FirmwareApi.NoPrecharge : FirmwareApi.WithPrecharge);
                }
                col.AddCode(new NyasmCommand(macroName, pp));

            }
            else
            {
                #region macro call
                // The layout is: command jumping to start, XJMP to end, start label, body, end
                // label. When the condition holds, control reaches the inlined body; otherwise the
                // XJMP skips it.
                QCodeMacro macro = serviceMacro.GetMacro(TruePath.Text);
                // CurrentId is the id that StepMacro.codegen most recently gave this macro.
                // Reusing it makes the endless label match the expansion currently being generated.
                int id = macro.CurrentId;
                bool isEndlessCallback = false;
                // If the enclosing macro has the same name as the target (ignoring case), the step
                // sits inside the macro it calls. Inlining the body again would recurse without
                // end.
                if (Macro != null && string.Equals(Macro.Name, TruePath.Text, StringComparison.OrdinalIgnoreCase))
                {
                    isEndlessCallback = true; // endless loop callback
                }
                // Same format as the head label that StepMacro.codegen emits. For macro "M" with
                // CurrentId 7, both give "@@MACROM_LABEL7".
                string endless_label = string.Format("@@MACRO{0}_LABEL{1}", TruePath.Text, id); // endless
                // A new sequence number is taken for each call, so two branches into the same
                // expansion get distinct labels. For "M", id 7 and sequence 12, the labels are
                // "@@MACRO_M_START_7_12" and "@@MACRO_M_END_7_12".
                int labelSeq = StepIdCounter.GetId();
                string macro_start_label = string.Format("@@MACRO_{0}_START_{1}_{2}", TruePath.Text, id, labelSeq);
                string macro_end_label = string.Format("@@MACRO_{0}_END_{1}_{2}", TruePath.Text, id, labelSeq);

                var pp = new List<INyasmExpression>(param);
                pp.Add(CodegenHelper.AsExpression(macro_start_label));

                if (needPrecharge && serviceOpt.ChipFamily != ChipFamily.FAMILY_NY1BT_32)
                {
                    pp.Add(InInterrupt ? FirmwareApi.NoPrecharge : FirmwareApi.WithPrecharge);
                }
                col.AddCode(new NyasmCommand(macroName, pp));
                // The fall-through when the condition fails; without it, the inlined body would
                // run on both outcomes.
                col.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(macro_end_label)));

                col.AddCode(new NyasmLabel(macro_start_label));

                // In the recursive case the body is just a jump back to the head of the current
                // expansion, which keeps code generation finite.
                if (isEndlessCallback)
                {
                    col.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(endless_label)));
                }
                else
                {
                    // The macro's steps are generated again at this point, so each call site gets
                    // its own copy of the body.
                    foreach (Step step in macro.StepsImpl)
                    {
                        col.AddCode(step.codegen(provider));
                    }
                }
                col.AddCode(new NyasmLabel(macro_end_label));

                #endregion
            }

            return col;
        }

        /// <summary>
        /// Classifies each target by trying macro first, then subroutine, then foreground path, and
        /// passes usage context on to what the target names. The foreground-path check is skipped
        /// on NY1BT_32. A background-1 or background-2 step marks only that background use. A step
        /// inside a subroutine copies the subroutine's current usage flags, and a step in an
        /// ordinary foreground path marks foreground use.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IOptionService serviceOpt = provider.GetService<IOptionService>();
            IPathService servicePath = provider.GetService<IPathService>();
            IMacroService serviceMacro = provider.GetService<IMacroService>();
            ISubroutineService serviceSub = provider.GetService<ISubroutineService>();
            ILabelService serviceLabel = provider.GetService<ILabelService>();
            // check if the true path is a macro
            if (TruePath != null)
            {
                // Because macros are checked first, a name that is both a macro and a subroutine
                // is treated as a macro.
                if (serviceMacro.Contains(TruePath.Text))
                {
                    truePathIsMacro = true;
                }
                else if (serviceSub.Contains(TruePath.Text))
                {
                    truePathIsSub = true;
                    if (IsBg1)
                    {
                        serviceSub.GetSubroutine(TruePath.Text).UsedInBg1 = true;
                    }
                    else if (IsBg2)
                    {
                        serviceSub.GetSubroutine(TruePath.Text).UsedInBg2 = true;
                    }
                    else
                    {  // path
                        QCodeSubroutine sub = serviceSub.GetSubroutine(TruePath.Text);
                        // The target gets only the flags its calling subroutine already has at
                        // this moment. Subroutines marked later do not pass those flags on through
                        // this step.
                        if (FgPath is QCodeSubroutine)
                        {
                            QCodeSubroutine tmp = FgPath as QCodeSubroutine;
                            if (tmp.UsedInFg)
                            {
                                sub.UsedInFg = true;
                            }
                            if (tmp.UsedInBg1)
                            {
                                sub.UsedInBg1 = true;
                            }
                            if (tmp.UsedInBg2)
                            {
                                sub.UsedInBg2 = true;
                            }
                        }
                        else if (FgPath != null)
                        {
                            // A step in an ordinary foreground path marks foreground use. When
                            // FgPath is null, nothing is marked.
                            sub.UsedInFg = true;
                        }
                    }
                }
                else if (serviceOpt.ChipFamily != ChipFamily.FAMILY_NY1BT_32 && servicePath.ContainsFgPath(TruePath.Text))
                {
                    // Paths reached from background steps get no usage flag.
                    if (IsBg == false)
                    {
                        QCodePath path = servicePath.GetFgPath(TruePath.Text);
                        // The enclosing path counts as the interrupt path when its name equals
                        // "interrupt" after lower-casing and trimming, so " Interrupt " also
                        // matches.
                        if (FgPath != null && "interrupt".Equals(FgPath.Name.ToLower().Trim()))
                        {
                            path.UsedInInterrupt = true;
                        }
                        else
                        {
                            path.UsedNormally = true;
                        }
                    }
                }
            }

            // check if the false path is a macro
            if (FalsePath != null)
            {
                // The false target follows the same rules as the true target.
                if (serviceMacro.Contains(FalsePath.Text))
                {
                    falsePathIsMacro = true;
                }
                else if (serviceSub.Contains(FalsePath.Text))
                {
                    falsePathIsSub = true;
                    if (IsBg1)
                    {
                        serviceSub.GetSubroutine(FalsePath.Text).UsedInBg1 = true;
                        // The false target is handled last, so each return in this block simply
                        // ends the method.
                        return;
                    }
                    else if (IsBg2)
                    {
                        serviceSub.GetSubroutine(FalsePath.Text).UsedInBg2 = true;
                        return;
                    }

                    // path
                    QCodeSubroutine sub = serviceSub.GetSubroutine(FalsePath.Text);
                    if (FgPath is QCodeSubroutine)
                    {
                        QCodeSubroutine tmp = FgPath as QCodeSubroutine;
                        if (tmp.UsedInFg)
                        {
                            sub.UsedInFg = true;
                        }
                        if (tmp.UsedInBg1)
                        {
                            sub.UsedInBg1 = true;
                        }
                        if (tmp.UsedInBg2)
                        {
                            sub.UsedInBg2 = true;
                            return;
                        }
                    }
                    else if (FgPath != null)
                    {
                        sub.UsedInFg = true;
                        return;
                    }
                }
                else if (serviceOpt.ChipFamily != ChipFamily.FAMILY_NY1BT_32 && servicePath.ContainsFgPath(FalsePath.Text))
                {
                    if (IsBg == false)
                    {
                        QCodePath path = servicePath.GetFgPath(FalsePath.Text);
                        if (FgPath != null && "interrupt".Equals(FgPath.Name.ToLower().Trim()))
                        {
                            path.UsedInInterrupt = true;
                            return;
                        }
                        else
                        {
                            path.UsedNormally = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lookup order is foreground path, background path, label, macro, and the first match
        /// wins. A name that matches none of these, and was not classified as a subroutine, gets
        /// error 490. A subroutine target gets error 609, and "ir_rx" in any letter case gets error
        /// 627.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IPathService servicePath = provider.GetService<IPathService>();
            IMacroService serviceMacro = provider.GetService<IMacroService>();
            ILabelService serviceLabel = provider.GetService<ILabelService>();
            ISubroutineService serviceSub = provider.GetService<ISubroutineService>();
            // check true path
            if (TruePath != null)
            {
                bool found = false;
                bool isBg = false ;
                bool trueIsMacro = false;
                bool trueIsLabel = false;
                if (servicePath.ContainsFgPath(TruePath.Text))
                {
                    found = true;
                }
                else if (servicePath.ContainsBgPath(TruePath.Text))
                {
                    isBg = true;
                }
                else if (serviceLabel.Contains(TruePath.Text))
                {
                    trueIsLabel = true;
                }
                else if (serviceMacro.Contains(TruePath.Text))
                {
                    // Setting the field here as well lets a macro found during validation reach
                    // the macro branch of codegenBody.
                    truePathIsMacro = true;
                    trueIsMacro = true;
                }
                // For example, a TruePath of "foo" that names nothing gives error 490 with
                // argument "foo".
                if (found == false && isBg == false && trueIsMacro == false && truePathIsSub == false && trueIsLabel == false)
                {
                    ec.Add(TruePath.Location, QCodeErrorId.ERROR_MSG_SEMANTIC_490, TruePath.Text);
                }
                // This error appears even though the subroutine passed the existence check above.
                if (truePathIsSub == true)
                {
                    ec.Add(TruePath.Location, QCodeErrorId.ERROR_MSG_SEMANTIC_609); // subroutine is not supported
                }
                if (string.Equals("ir_rx", TruePath.Text, StringComparison.OrdinalIgnoreCase))
                {
                    ec.Add(TruePath.Location, QCodeErrorId.ERROR_MSG_SEMANTIC_627, "ir_rx");
                }
            }

            // check false path
            if (FalsePath != null)
            {
                bool found = false;
                bool isBg = false;
                bool falseIsMacro = false;
                bool falseIsLabel = false;
                if (servicePath.ContainsFgPath(FalsePath.Text))
                {
                    found = true;
                }
                else if (servicePath.ContainsBgPath(FalsePath.Text))
                {
                    isBg = true;
                }
                else if (serviceLabel.Contains(FalsePath.Text))
                {
                    falseIsLabel = true;
                }
                else if (serviceMacro.Contains(FalsePath.Text))
                {
                    falsePathIsMacro = true;
                    falseIsMacro = true;
                }
                // Same check as for the true target; only subroutine status depends on
                // collectInformation.
                if (found == false && isBg == false && falseIsMacro == false && falsePathIsSub == false && falseIsLabel == false)
                {
                    ec.Add(FalsePath.Location, QCodeErrorId.ERROR_MSG_SEMANTIC_490, FalsePath.Text);
                }
                if (falsePathIsSub == true)
                {
                    ec.Add(FalsePath.Location, QCodeErrorId.ERROR_MSG_SEMANTIC_609); // subroutine is not supported
                }
                if (string.Equals("ir_rx", FalsePath.Text, StringComparison.OrdinalIgnoreCase))
                {
                    ec.Add(FalsePath.Location, QCodeErrorId.ERROR_MSG_SEMANTIC_627, "ir_rx");
                }
            }
        }

        /// <summary>
        /// The lookup uses TruePath.Text, while the returned label is built from the label
        /// argument, so callers pass TruePath.Text. The order is foreground path, background path,
        /// subroutine, label. Macros are not handled, and a name that matches nothing gives an
        /// empty string.
        /// </summary>
        protected string TruePathLabel(IServiceProvider provider, string label)
        {
            IPathService servicePath = provider.GetService<IPathService>();
            ISubroutineService serviceSub = provider.GetService<ISubroutineService>();
            ILabelService serviceLabel = provider.GetService<ILabelService>();
            if (servicePath.ContainsFgPath(TruePath.Text))
            {
                return RenderFormat.FormatPathLabel(label);
            }
            else if (servicePath.ContainsBgPath(TruePath.Text))
            {
                return RenderFormat.FormatBgPathLabel(label);
            }
            else if (serviceSub.Contains(TruePath.Text))
            {
                return RenderFormat.SUBROUTINE_PREFIX + label;
            }
            else if (serviceLabel.Contains(TruePath.Text))
            {
                return RenderFormat.LABEL_PREFIX + label;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Produces the code reached when the branch command did not jump: an unconditional XJMP to
        /// the false target, or the inlined macro body. The lookup order is foreground path,
        /// background-1, background-2, label, macro. A null FalsePath, or a name matching none of
        /// these (a subroutine, for example), gives an empty collection.
        /// </summary>
        protected INyasmCode codegenFalsePath(IServiceProvider provider)
        {
            NyasmCodeCollection code = new NyasmCodeCollection();
            if (FalsePath == null)
            {
                return code; 
            }
            IPathService servicePath = provider.GetService<IPathService>();
            ILabelService serviceLabel = provider.GetService<ILabelService>();
            IMacroService servicemacro = provider.GetService<IMacroService>();

            if (servicePath.ContainsFgPath(FalsePath.Text))
            {
                code.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(FalsePath.Text))));
            }
            else if (servicePath.ContainsBg1Path(FalsePath.Text))
            {
                // Background-1 and background-2 targets use the same label format.
                code.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(FalsePath.Text))));
            }
            else if (servicePath.ContainsBg2Path(FalsePath.Text))
            {
                code.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(FalsePath.Text))));
            }
            else if (serviceLabel.Contains(FalsePath.Text))
            {
                code.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + FalsePath.Text)));
            }
            else if (servicemacro.Contains(FalsePath.Text))
            {
                #region macro call
                #region macro
                // Unlike codegenBody, the body sits directly on the fall-through path, so no jump
                // around it is emitted.
                QCodeMacro macro = servicemacro.GetMacro(FalsePath.Text);
                int id = macro.CurrentId;
                bool isEndlessCallback = false;
                if (Macro != null && string.Equals(Macro.Name, FalsePath.Text, StringComparison.OrdinalIgnoreCase))
                {
                    isEndlessCallback = true; // endless loop callback
                }
                string endless_label = string.Format("@@MACRO{0}_LABEL{1}", FalsePath.Text, id); // endless
                // A new sequence number keeps these labels apart from any other branch into the
                // same expansion.
                int labelSeq = StepIdCounter.GetId();
                string macro_start_label = string.Format("@@MACRO_{0}_START_{1}_{2}", FalsePath.Text, id, labelSeq);
                string macro_end_label = string.Format("@@MACRO_{0}_END_{1}_{2}", FalsePath.Text, id, labelSeq);

                code.AddCode(new NyasmLabel(macro_start_label));
                if (isEndlessCallback)
                {
                    code.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(endless_label)));
                }
                else
                {
                    foreach (Step step in macro.StepsImpl)
                    {
                        code.AddCode(step.codegen(provider));
                    }
                }
                code.AddCode(new NyasmLabel(macro_end_label));
                #endregion
                #endregion
            }
            return code;
        }
        #endregion
    }
}
