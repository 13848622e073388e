/*
 * Base for conditional steps that hold a true path name and a false path name, plus an optional
 * nested step list for each branch. It counts references to both names and passes visiting and
 * information gathering into the nested steps. It also checks that each name resolves to an FG
 * path, a background path or a label. A subclass such as StepConditionalChUsed emits its own test
 * for the true path and then calls codegenFalsePath. That method picks a jump or a play command
 * from the step's own channel and the kind of the false target.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    abstract class StepConditionalBase : Step, IConditionalStepModel {

        /// <summary>
        /// Created lazily; null means the branch has no nested list, which ContainsComposite relies
        /// on.
        /// </summary>
        List<Step> trueSteps;
        List<Step> falseSteps;

        public StepConditionalBase() {
            this.Type = StepType.CONDITION;
        }

        public NameModel TruePath { get; set; }
        public NameModel FalsePath { get; set; }
        public bool FalsePathIsSubroutine { get; private set; }
        public bool FalsePathIsMacro { get; private set; }

        public void AddTruePathStep(Step step) {
            if (this.trueSteps == null) {
                this.trueSteps = new List<Step>();
            }
            this.trueSteps.Add(step);
        }

        /// <summary>
        /// Creates an empty list without adding a step, which is enough to make ContainsComposite
        /// true.
        /// </summary>
        public void AddTruePathStep() {
            if (this.trueSteps == null) {
                this.trueSteps = new List<Step>();
            }
        }

        /// <summary>
        /// The setter replaces the list outright, so assigning null returns the branch to having no
        /// nested list.
        /// </summary>
        public List<Step> TrueSteps {
            get { return this.trueSteps; }
            set { this.trueSteps = value; }
        }

        public void AddFalsePathSteps(Step step) {
            if (this.falseSteps == null) {
                this.falseSteps = new List<Step>();
            }
            this.falseSteps.Add(step);
        }

        public void AddFalsePathSteps() {
            if (this.falseSteps == null) {
                this.falseSteps = new List<Step>();
            }
        }

        public List<Step> FalseSteps {
            get { return this.falseSteps; }
            set { this.falseSteps = value; }
        }

        /// <summary>
        /// True as soon as either list exists, even an empty one made by a parameterless add
        /// method.
        /// </summary>
        public bool ContainsComposite {
            get {
                return this.trueSteps != null || this.falseSteps != null;
            }
        }

        #region IQCodeModel メンバ

        /// <summary>
        /// Visits this step, then every true-branch step, then every false-branch step, each in
        /// list order.
        /// </summary>
        public override void Accept(IQCodeModelVisitor visitor) {
            base.Accept(visitor);
            if (this.trueSteps != null) {
                foreach (Step step in this.trueSteps) {
                    step.Accept(visitor);
                }
            }
            if (this.falseSteps != null) {
                foreach (Step step in this.falseSteps) {
                    step.Accept(visitor);
                }
            }
        }

        #endregion

        #region Step メンバ

        /// <summary>
        /// Adds one reference for TruePath and one for FalsePath by their text, skipping either one
        /// when it is null.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider) {
            base.calcRefCount(provider);
            var p = provider.GetService<IPathService>();
            if (this.TruePath != null) {
                p.AddRefCount(this.TruePath.Text, provider);
            }

            if(this.FalsePath != null) {
                p.AddRefCount(this.FalsePath.Text, provider);
            }
        }

        /// <summary>
        /// Passes information gathering to the nested steps of both branches, true branch first.
        /// </summary>
        public override void collectInformation(IServiceProvider provider) {

             if(this.trueSteps != null) {
                foreach(var step in this.trueSteps) {
                    step.collectInformation(provider);
                }
            }

            if(this.falseSteps != null) {
                foreach(var step in this.falseSteps) {
                    step.collectInformation(provider);
                }
            }

        }

        /// <summary>
        /// Each name is classified by its first match, in this order: FG path, background path,
        /// label, subroutine. An FG-path name whose type is not FG reports NotSupportPathType. No
        /// match reports InvalidPath, and a subroutine match reports TestIsSubroutineError, so only
        /// FG paths, background paths and labels pass cleanly.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            var fp = provider.GetService<IPathService>();
            var mr = provider.GetService<IMacroResolver>();
            var ls = provider.GetService<ILabelService>();
            var ss = provider.GetService<ISubroutineService>();

            var isFgPath = false;
            var isBg1Path = false;
            var isLabel = false;
            var isSubroutine = false;

            // 真パスの検査
            if (this.TruePath != null) {
                if (fp.ContainsFgPath(this.TruePath.Text)) {
                    isFgPath = true;
                    if (fp.GetFgPath(this.TruePath.Text).Type != PathType.FG) {
                        ec.Add(this.TruePath.Location, QCodeErrorId.NotSupportPathType);
                    }

                } else if (fp.ContainsBgPath(this.TruePath.Text)) {
                    isBg1Path = true;

                } else if (ls.Contains(this.TruePath.Text)) {
                    isLabel = true;

                } else if (ss.Contains(this.TruePath.Text)) {
                    isSubroutine = true;

                }

                if (!(isFgPath || isBg1Path || isLabel || isSubroutine)) {
                    ec.Add(this.TruePath.Location, QCodeErrorId.InvalidPath, this.TruePath.Text);
                }
                if (isSubroutine) {
                    ec.Add(this.TruePath.Location, QCodeErrorId.TestIsSubroutineError);
                }
            }

            // 偽パスの検査
            if (this.FalsePath != null) {
                // Cleared so that the true path's result does not carry into the false path's
                // checks.
                isFgPath = isBg1Path = isLabel = isSubroutine = false;

                if (fp.ContainsFgPath(this.FalsePath.Text)) {
                    isFgPath = true;
                    if (fp.GetFgPath(this.FalsePath.Text).Type != PathType.FG) {
                        ec.Add(this.FalsePath.Location, QCodeErrorId.NotSupportPathType);
                    }

                } else if (fp.ContainsBgPath(this.FalsePath.Text)) {
                    isBg1Path = true;

                } else if (ls.Contains(this.FalsePath.Text)) {
                    isLabel = true;

                } else if (ss.Contains(this.FalsePath.Text)) {
                    isSubroutine = true;
                }

                if (!(isFgPath || isBg1Path || isLabel || isSubroutine)) {
                    ec.Add(this.FalsePath.Location, QCodeErrorId.InvalidPath, this.FalsePath);
                }
                if (isSubroutine) {
                    ec.Add(this.FalsePath.Location, QCodeErrorId.TestIsSubroutineError);
                }
            }
        }

        #endregion

        /// <summary>
        /// Does nothing when FalsePath is null. The name is resolved in the order FG path, BG1
        /// path, BG2 path, label. A label's address is LABEL_PREFIX plus the name, and its kind
        /// comes from its parent path. A name that matches none of these leaves every flag false
        /// and emits nothing.
        /// </summary>
        protected void codegenFalsePath(INyasmCodeCollection result, IServiceProvider provider) {
            if (this.FalsePath == null) {
                return;
            }

            var sp = provider.GetService<IPathService>();
            var ls = provider.GetService<ILabelService>();

            var isFgPath = false;
            var isBg1Path = false;
            var isBg2Path = false;

            INyasmExpression addr = null;
            
            if (sp.ContainsFgPath(this.FalsePath.Text)) {
                isFgPath = true;
                // FG paths use FormatPathLabel, while both background kinds share
                // FormatBgPathLabel.
                addr = RenderFormat.FormatPathLabel(this.FalsePath.Text).AsExpression();
            } else if (sp.ContainsBg1Path(this.FalsePath.Text)) { // BG1
                isBg1Path = true;
                addr = RenderFormat.FormatBgPathLabel(this.FalsePath.Text).AsExpression();
            } else if (sp.ContainsBg2Path(this.FalsePath.Text)) { // BG2
                isBg2Path = true;
                addr = RenderFormat.FormatBgPathLabel(this.FalsePath.Text).AsExpression();
            } else if (ls.Contains(this.FalsePath.Text)) {
                // A label whose parent path is in none of the three sets still gets an address,
                // but no flag is set, so no command is emitted for it.
                var label = ls.GetLabel(this.FalsePath.Text);

                if (sp.ContainsFgPath(label.ParentPath.Name)) {
                    isFgPath = true;

                } else if (sp.ContainsBg1Path(label.ParentPath.Name)) { 
                    isBg1Path = true;

                } else if (sp.ContainsBg2Path(label.ParentPath.Name)) {
                    isBg2Path = true;
                }
                addr = (RenderFormat.LABEL_PREFIX + this.FalsePath.Text).AsExpression();
            }
            // A target on the step's own channel uses that channel's Jump; a target on another
            // channel is started with its Play command, followed by M_QCI_End FBG. For example, a
            // BG1 step whose false path is an FG path emits M_QCI_FgPlay addr and then M_QCI_End
            // FBG, while a BG1 path emits only M_QCI_BG1Jump addr. A step that is none of FG, BG1
            // or BG2 emits nothing.
            if (this.IsFg) {
                // 前景ステップから呼ばれた場合
                if (isFgPath) {
                    result.AddCode(
                        new NyasmCommand("M_QCI_FgJump", addr)
                        );
                } else if (isBg1Path) {
                    result.AddCode(
                        new NyasmCommand("M_QCI_BG1Play", addr)
                        );
                    result.AddCode(
                        new NyasmCommand("M_QCI_End", FBG)
                        );
                } else if (isBg2Path) {
                    result.AddCode(
                        new NyasmCommand("M_QCI_BG2Play", addr)
                        );
                    result.AddCode(
                        new NyasmCommand("M_QCI_End", FBG)
                        );
                }
            } else if (this.IsBg1) {
                // BG1ステップから呼ばれた場合
                if (isFgPath) {
                    result.AddCode(
                        new NyasmCommand("M_QCI_FgPlay", addr)
                        );
                    result.AddCode(
                        new NyasmCommand("M_QCI_End", FBG)
                        );
                } else if (isBg1Path) {
                    result.AddCode(
                        new NyasmCommand("M_QCI_BG1Jump", addr)
                        );
                } else if (isBg2Path) {
                    result.AddCode(
                        new NyasmCommand("M_QCI_BG2Play", addr)
                        );
                    result.AddCode(
                        new NyasmCommand("M_QCI_End", FBG)
                        );
                }
            } else if (this.IsBg2) {
                // BG2ステップから呼ばれた場合
                if (isFgPath) {
                    result.AddCode(
                        new NyasmCommand("M_QCI_FgPlay", addr)
                        );
                    result.AddCode(
                        new NyasmCommand("M_QCI_End", FBG)
                        );
                } else if (isBg1Path) {
                    result.AddCode(
                        new NyasmCommand("M_QCI_BG1Play", addr)
                        );
                    result.AddCode(
                        new NyasmCommand("M_QCI_End", FBG)
                        );
                } else if(isBg2Path) {
                    result.AddCode(
                        new NyasmCommand("M_QCI_BG2Jump", addr)
                        );
                }
            }
        }
    }
}
