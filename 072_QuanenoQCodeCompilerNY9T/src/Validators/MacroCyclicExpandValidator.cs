/*
 * Flags every macro that can reach itself again through the steps it expands into. Validate gives
 * each macro its own MacroStepVisitor. The visitor walks the macro's steps depth first: it follows
 * macro calls, the target step of unknown steps, the steps of set-macro steps, and macros named by
 * the true and false paths of conditionals. It looks up referenced macros through the
 * IMacroService from the program's service provider. A cycle is reported as a single error at the
 * macro's location, however many paths lead back to it.
 */
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Compiler.NY9T.Services;
    using Quaneno.QCode.Compiler.NY9T.Model.Paths;
    using Quaneno.QCode.Compiler.NY9T.Model.Steps;

    internal class MacroCyclicExpandValidator : INY9TValidator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            // Only the values of the macro dictionary are visited, so each macro is checked once
            // as the start of a search.
            foreach (var macro in prog.Macros.Select(o => o.Value))
            {
                this.validateMacro(macro, ec, prog);
            }
        }

        // dfs
        private void validateMacro(QCodeMacro macro, IErrorCollect ec, QCodeProgram prog)
        {
            // A fresh visitor per macro keeps its depth counter and IsUsed flag from carrying over
            // from the previous macro.
            var v = new MacroStepVisitor(macro, prog.Context.ServiceProvider);
            v.Visit(macro.StepsImpl);
            if (v.IsUsed)
            {
                //#M-MacroCyclic
                ec.Add(macro.Location, QCodeErrorId.MacroCyclic);
            }
        }

        /// <summary>
        /// Holds the start macro and a depth counter across recursive Visit calls. IsUsed becomes
        /// true once any reference to a macro with the start macro's name is found.
        /// </summary>
        private class MacroStepVisitor
        {
            private IServiceProvider provider;

            private QCodeMacro macro;

            private List<QCodeMacro> visitedMacros = new List<QCodeMacro>();

            /// <summary>
            /// Cuts off the recursion. A cycle that does not pass through the start macro, such as
            /// B to C to B, would otherwise recurse without end.
            /// </summary>
            private int maxDepth = 10;

            private int currentDepth;

            public MacroStepVisitor(QCodeMacro macro, IServiceProvider provider)
            {
                this.macro = macro;
                this.provider = provider;
            }

            /// <summary>
            /// Stays true once set. Visiting does not stop when it is set, so later steps are still
            /// walked.
            /// </summary>
            public bool IsUsed { get; private set; }

            public void Visit(IEnumerable<Step> steps)
            {
                // The 11th nested call returns at once. A loop back to the start macro that is
                // deeper than 10 levels therefore goes unreported.
                this.currentDepth++;
                if (this.currentDepth > this.maxDepth)
                {
                    this.currentDepth--;
                    return;
                }

                foreach (var step in steps)
                {
                    if (step is StepMacro)
                    {
                        // Example: when checking A, where A calls B and B calls A, the call to B
                        // does not match and is visited at depth 2. The call to A inside B then
                        // matches and sets IsUsed.
                        var refMacro = this.provider.GetService<IMacroService>().GetMacro((step as StepMacro).Name);
                        // Names are compared ignoring case, so a call to "foo" counts as a call
                        // back to a macro named "FOO".
                        if (string.Compare(refMacro.Name, this.macro.Name, true) == 0)
                        {
                            this.IsUsed = true;
                        }
                        else
                        {
                            this.Visit(refMacro.StepsImpl);
                        }
                    }
                    else if (step is StepUnknown)
                    {
                        var refStep = ((StepUnknown)step).TargetStep;
                        if (refStep != null)
                        {
                            // The target step is wrapped in a one-element array so it goes through
                            // the same type dispatch and counts one more depth level.
                            this.Visit(new Step[] { refStep });
                        }
                    }
                    else if (step is StepSetMacro)
                    {
                        this.Visit((step as StepSetMacro).Steps);
                    }
                    else if (step is StepConditionalBase)
                    {
                        var condMacro = step as StepConditionalBase;
                        // A missing path becomes an empty string, so the text can be passed to the
                        // macro service without a null check.
                        string conSession = condMacro.TruePath == null ? string.Empty : condMacro.TruePath.Text;
                        string conElsSession = condMacro.FalsePath == null ? string.Empty : condMacro.FalsePath.Text;
                        IMacroService service = this.provider.GetService<IMacroService>();
                        // Path text that does not name a known macro, such as a plain label, is
                        // ignored here.
                        if (service.Contains(conSession))
                        {
                            var refMacro = service.GetMacro(conSession);
                            if (string.Compare(refMacro.Name, this.macro.Name, true) == 0)
                            {
                                this.IsUsed = true;
                            }
                            else
                            {
                                this.Visit(refMacro.StepsImpl);
                            }
                        }

                        // Unlike the true path, the false path is also checked for being empty
                        // before the service is asked about it.
                        if (!string.IsNullOrEmpty(conElsSession) && service.Contains(conElsSession))
                        {
                            var refMacro = service.GetMacro(conElsSession);
                            if (string.Compare(refMacro.Name, this.macro.Name, true) == 0)
                            {
                                this.IsUsed = true;
                            }
                            else
                            {
                                this.Visit(refMacro.StepsImpl);
                            }
                        }
                    }
                }

                // Undoing the increment lets sibling steps at this level start from the same
                // depth.
                this.currentDepth--;
            }
        }
    }
}
