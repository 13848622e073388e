/*
 * Checks every macro from the macro service for expansion back into itself. It walks the macro's
 * steps and expands, by name, each macro it reaches: direct macro steps, the target of an unknown
 * step, the body of a repeat set, and true or false paths of conditionals that name an existing
 * macro. If any expansion reaches the starting macro's name, ignoring case, MacroRecursiveCall is
 * reported at that macro's location. A depth limit of 10 ends walks through cycles that do not
 * include the starting macro. Such a cycle is caught instead when a macro inside it is validated
 * itself.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
namespace Quaneno.QCode.Compiler.IxbeZo.Validators {
    /// <summary>
    /// macro定義中會檢查是否有cyclic expand
    /// </summary>
    internal class MacroCyclicExpandValidator : IIxbeZoValidator {
        #region IIxbeZoValidator Members
        public void Validate(IErrorCollect ec, IServiceProvider provider) {
            var srv = provider.GetService<Quaneno.QCode.Compiler.IxbeZo.Services.IMacroService>();
            foreach (var macro in srv.Macros) {
                validateMacro(macro, ec, provider);
            }
        }
        #endregion

        private void validateMacro(QCodeMacro macro, IErrorCollect ec, IServiceProvider provider) {
            // A new visitor per macro resets IsUsed and the depth count, so one macro's result
            // cannot leak into the next.
            var visit = new MacroStepVisitor(macro, provider);
            visit.Visit(macro.StepsImpl);
            if (visit.IsUsed)
                ec.Add(macro.Location, QCodeErrorId.MacroRecursiveCall);
        }

        private class MacroStepVisitor {
            private IServiceProvider provider;
            private QCodeMacro macro;
            private List<QCodeMacro> visitedMacros = new List<QCodeMacro>();
            /// <summary>
            /// Tracks how deep the walk is nested right now. It is increased on entry to Visit and
            /// decreased on every exit.
            /// </summary>
            private int currentDepth = 0;

            public MacroStepVisitor(QCodeMacro macro, IServiceProvider provider) {
                this.macro = macro;
                this.provider = provider;
            }

            public bool IsUsed {
                get;
                private set;
            }

            private int maxDepth = 10;

            /// <summary>
            /// The macro's own steps run at depth 1, and each nested expansion, repeat set or
            /// unknown-step target adds one. A call that would reach depth 11 undoes its increment
            /// and returns at once, so that branch is cut off silently rather than reported.
            /// </summary>
            public void Visit(IEnumerable<Step> steps) {
                this.currentDepth++;
                if (currentDepth > maxDepth) {
                    this.currentDepth--;
                    return;
                }

                var service = provider.GetService<Quaneno.QCode.Compiler.IxbeZo.Services.IMacroService>();
                foreach (var step in steps) {
                    if (step is StepMacro) {
                        var expandMacro = service.Get(step.Name);
                        // The match is on name, not reference, and ignores case, so a step naming
                        // "beep" matches a macro "Beep". On a match the walk does not descend into
                        // it but goes on with the remaining steps. IsUsed is never reset to false.
                        if (String.Compare(expandMacro.Name, macro.Name, true) == 0) {
                            this.IsUsed = true;
                        } else {
                            this.Visit(expandMacro.StepsImpl);
                        }
                    } else if (step is StepUnknown) {
                        var target = (step as StepUnknown).TargetStep;
                        if (target != null) {
                            this.Visit(new[] { target });
                        }
                    } else if (step is StepRepeatSet) {
                        var set = (step as StepRepeatSet);
                        Visit(set.Steps);
                    } else if (step is StepConditionalBase) {
                        var set = (step as StepConditionalBase);
                        // A path counts only if it is non-empty and the macro service says a macro
                        // of that name exists. Any other path text is ignored here.
                        var truePath = String.Empty;
                        if (set.TruePath != null) {
                            truePath = set.TruePath.Text;
                        }

                        var falsePath = String.Empty;
                        if (set.FalsePath != null) {
                            falsePath = set.FalsePath.Text;
                        }

                        var srv = provider.GetService<Quaneno.QCode.Compiler.IxbeZo.Services.IMacroService>();
                        if (!String.IsNullOrEmpty(truePath) && srv.Exists(truePath)) {
                            var expandMacro = srv.Get(truePath);
                            if (String.Compare(expandMacro.Name, macro.Name, true) == 0) {
                                this.IsUsed = true;
                            } else {
                                this.Visit(expandMacro.StepsImpl);
                            }
                        }

                        // Both branches are checked on their own, so a conditional whose true and
                        // false paths name the same macro expands it twice.
                        if (!String.IsNullOrEmpty(falsePath) && srv.Exists(falsePath)) {
                            var expandMacro = srv.Get(falsePath);
                            if (String.Compare(expandMacro.Name, macro.Name, true) == 0) {
                                this.IsUsed = true;
                            } else {
                                this.Visit(expandMacro.StepsImpl);
                            }
                        }
                    }
                }
                this.currentDepth--;
            }
        }
    }
}
