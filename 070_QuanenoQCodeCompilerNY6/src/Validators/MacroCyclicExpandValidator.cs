/*
 * Reports a macro whose expansion leads back to itself. Each macro gets a fresh visitor that walks
 * its steps. The visitor follows macro calls, the target of unknown steps, repeat-set bodies and
 * the macro names on conditional true and false paths, and sets a flag when any of them names the
 * starting macro. The walk stops descending beyond ten nested levels, so a cycle reachable only
 * deeper than that is not reported.
 */
using System.Collections.Generic;

using System.Linq;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    /// <summary>
    /// 驗證 Macro 不可循環執行
    /// </summary>
    class MacroCyclicExpandValidator : INy6Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (var exp in prog.Macros.Select(o => o.Value))
            {
                validateMacro(exp, ec, prog);
            }
        }

        /// <summary>
        /// A new visitor per macro keeps IsUsed and the depth counter from carrying over between
        /// macros. A cycle A→B→A is therefore reported on both A and B, since each finds the other
        /// leading back to itself.
        /// </summary>
        private void validateMacro(QCodeMacro macro, IErrorCollect ec, QCodeProgram prog)
        {
            MacroStepVisitor visitor = new MacroStepVisitor(macro,prog.Context.ServiceProvider);
            visitor.Visit(macro.StepsImpl);
            if (visitor.IsUsed)
            {
                ec.Add(macro.Location, QCodeErrorId.MacroUsedCyclic);
            }
        }

        #region private class Visitor
        private class MacroStepVisitor
        {
            private System.IServiceProvider provider;
            private List<QCodeMacro> visitedMacros = new List<QCodeMacro>();
            private QCodeMacro macro;
            /// <summary>
            /// The counter is raised on entry to Visit and lowered on exit, so it measures nesting
            /// depth, not the total number of steps visited.
            /// </summary>
            private int maxDepth = 10;//最大 10 層 
            private int currentDepth;

            public MacroStepVisitor(QCodeMacro macro,System.IServiceProvider provider) { this.macro = macro; this.provider = provider; }

            public bool IsUsed { get; private set; }

            public void Visit(IEnumerable<Step> steps)
            {
                currentDepth++;
                // Decrementing before the early return keeps the counter balanced, so sibling
                // branches still within the limit continue to be walked.
                if (currentDepth > maxDepth) { currentDepth--; return; }


                IMacroService mc = provider.GetService<IMacroService>();
                foreach (Step step in steps)
                {
                    if (step is StepMacro)
                    {
                        QCodeMacro target = mc.Get(step.Name);
                        // Names compare case-insensitively. For example, when checking A, whose
                        // steps call B, whose steps call a: Visit runs at depth 1, finds B,
                        // recurses at depth 2 and finds a, which matches A ignoring case, so
                        // IsUsed becomes true. A match stops following that branch, but the
                        // remaining steps in the list are still walked.
                        if (string.Compare(target.Name, macro.Name,true) == 0)
                        {
                            IsUsed = true;
                        }
                        else
                        {
                            Visit(target.StepsImpl);
                        }
                    }
                    else if (step is StepUnknown)
                    {
                        // An unknown step is followed only when it has a target step, which is
                        // visited as a one-element list.
                        Step target = (step as StepUnknown).TargetStep;
                        if (target != null)
                            Visit(new Step[] { target });
                    }
                    else if (step is StepRepeatSet)
                    {
                        Visit((step as StepRepeatSet).Steps);

                    }
                    else if (step is StepConditionalBase)
                    {
                        StepConditionalBase sc = (step as StepConditionalBase);
                        // The text of each conditional path is treated as a macro name. A null
                        // path, empty text, or a name the macro service does not know is skipped.
                        string macroNameTrue = sc.TruePath==null?string.Empty:sc.TruePath.Text;
                        string macroNameFalse = sc.FalsePath == null ? string.Empty : sc.FalsePath.Text;
                        var targetService = provider.GetService<IMacroService>();
                        if(!string.IsNullOrEmpty(macroNameTrue) && targetService.Exists(macroNameTrue))
                        {
                            var target = targetService.Get(macroNameTrue);
                            if(string.Compare(target.Name,macro.Name,true)==0)
                            {
                                IsUsed = true;
                            }
                            else
                            {
                                Visit(target.StepsImpl);
                            }
                        }
                        if (!string.IsNullOrEmpty(macroNameFalse) && targetService.Exists(macroNameFalse))
                        {
                            var target = targetService.Get(macroNameFalse);
                            if (string.Compare(target.Name, macro.Name, true) == 0)
                            {
                                IsUsed = true;
                            }
                            else
                            {
                                Visit(target.StepsImpl);
                            }
                        }
                    }
                }
                currentDepth--;


            }

        }
        #endregion
    }
}
