/*
 * Reports CYCLIC_MACRO_REFERENCE on each macro whose steps can lead back to the macro itself.
 * validateMacro builds one MacroStepVisitor per macro, and the visitor walks the macro's steps
 * recursively through IMacroService. It follows called macros, the targets of unknown steps, the
 * steps of set-macro steps, and the true and false paths of conditional steps that name a macro.
 * Reaching a macro with the starting macro's name, compared case-insensitively, sets IsUsed.
 * Nesting is capped at ten levels, which also keeps loops among other macros from recursing
 * forever.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class MacroCyclicExpandValidator : INy45Validator
    {
        class MacroStepVisitor
        {
            IServiceProvider provider;
            QCodeMacro macro;
            List<QCodeMacro> visitedMacros = new List<QCodeMacro>();
            int currentDepth;
            /// <summary>
            /// Beyond ten nested Visit calls a branch is dropped silently, so a cycle reached only
            /// through deeper nesting is not reported.
            /// </summary>
            int maxDepth = 10;

            public MacroStepVisitor(QCodeMacro macro, IServiceProvider provider)
            {
                this.macro = macro;
                this.provider = provider;
            }

            public bool IsUsed { get; private set; }

            public void Visit(IEnumerable<Step> steps)
            {
                // Depth counts nesting of Visit calls; the early return undoes its increment so
                // later branches keep their full depth.
                currentDepth++;
                if (currentDepth > maxDepth)
                {
                    currentDepth--;
                    return;
                }

                foreach (var step in steps)
                {
                    if (step is StepMacro)
                    {
                        var macro = provider.GetService<IMacroService>().GetMacro(step.Name);
                        // A match stops descent along this branch, but the loop goes on over the
                        // remaining steps and IsUsed is never reset. Example: A calls B and B
                        // calls A; visiting A's steps is depth 1 and B's steps depth 2, where the
                        // call to A sets IsUsed.
                        if (String.Compare(macro.Name, this.macro.Name, true) == 0)
                        {
                            IsUsed = true;
                        }
                        else
                        {
                            Visit(macro.StepsImpl);
                        }
                    }
                    else if (step is StepUnknown)
                    {
                        Step targetStep = (step as StepUnknown).TargetStep;
                        if (targetStep != null)
                            Visit(new Step[] { targetStep });
                    }
                    else if (step is StepSetMacro)
                    {
                        Visit((step as StepSetMacro).Steps);
                    }
                    else if (step is StepConditionalBase)
                    {
                        var conditional = step as StepConditionalBase;
                        // A missing path becomes an empty name; only names the macro service
                        // contains are followed, and each matched path is handled like a macro
                        // call.
                        var truePath = conditional.TruePath == null ? String.Empty : conditional.TruePath.Text;
                        var falsePath = conditional.FalsePath == null ? String.Empty : conditional.FalsePath.Text;
                        var macroService = provider.GetService<IMacroService>();

                        if (macroService.Contains(truePath))
                        {
                            var tMacro = macroService.GetMacro(truePath);
                            if (String.Compare(tMacro.Name, this.macro.Name, true) == 0)
                                IsUsed = true;
                            else
                                Visit(tMacro.StepsImpl);
                        }

                        if (!String.IsNullOrEmpty(falsePath) && macroService.Contains(falsePath))
                        {
                            var tMacro = macroService.GetMacro(falsePath);
                            if (String.Compare(tMacro.Name, this.macro.Name, true) == 0)
                                IsUsed = true;
                            else
                                Visit(tMacro.StepsImpl);
                        }
                    }
                }
                currentDepth--;
            }
        }

        #region INy45Validator 멤버

        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            foreach (var macro in prog.Macros.Select(o => o.Value))
            {
                validateMacro(macro, ec, prog);
            }
        }

        private void validateMacro(QCodeMacro macro, IErrorCollect ec, QCodeProgramOld prog)
        {
            // A new visitor for each macro keeps IsUsed and the depth count from carrying over
            // between macros.
            MacroStepVisitor visitor = new MacroStepVisitor(macro, prog.Context.ServiceProvider);
            visitor.Visit(macro.StepsImpl);
            if (visitor.IsUsed)
                ec.Add(macro.Location, QCodeErrorId.CYCLIC_MACRO_REFERENCE);
        }

        #endregion
    }
}
