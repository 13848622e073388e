/*
 * Reports subroutines that reach themselves, or that call further subroutines, by following the
 * steps they execute. Validate builds a fresh SubroutineVisitor for each subroutine in the
 * program, so the flags and counters never carry over from one subroutine to the next. The visitor
 * walks the steps and recurses into called subroutines, macro-setting steps and the paths named by
 * conditional branches. It records two flags that the validator turns into CX9300 and CX9302 at
 * the subroutine's location. Names are looked up through the subroutine, path and macro services
 * in the provider.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class SubroutineRecursionValidator : INY9TValidator
    {
        /// <summary>
        /// currentDepth counts nested Accept calls across every kind of followed target.
        /// callingDepth counts only nested subroutine calls.
        /// </summary>
        class SubroutineVisitor
        {
            const int maxDepth = 20;
            const int maxCallingDepth = 1;
            QCodeSubroutine sub;
            IServiceProvider provider;
            int currentDepth = 0;
            /// <summary>
            /// Starts at maxCallingDepth. On the first subroutine reference met, 1 + 1 &gt; 1 is
            /// true, so CallingDepthOver is set and that level of the walk stops before the
            /// recursion test is reached.
            /// </summary>
            int callingDepth = maxCallingDepth;
            public bool HasRecursion { get; private set; }
            public bool CallingDepthOver { get; private set; }

            public SubroutineVisitor(QCodeSubroutine sub, IServiceProvider provider)
            {
                this.sub = sub;
                this.provider = provider;
            }

            /// <summary>
            /// Walking stops once more than 20 Accept levels are nested, which bounds the walk
            /// through paths and macros that refer to each other. A return on a detected problem
            /// leaves only the current level. The caller's loop keeps going, and flags once set
            /// stay set.
            /// </summary>
            public void Accept(IEnumerable<Model.Steps.Step> steps)
            {
                currentDepth++;
                if (currentDepth > maxDepth) return;
                foreach (var step in steps)
                {
                    if (step.Type == StepType.SUBROUTINE)    // ジャンプ型
                    {
                        // The subroutine is looked up before the depth and recursion tests,
                        // although it is only used in the final branch.
                        var subRoutine = provider.GetService<ISubroutineService>().GetSubroutine(step.Name);
                        if (callingDepth + 1 > maxCallingDepth) { CallingDepthOver = true; return; }
                        else if (string.Compare(sub.Name, step.Name, true) == 0) { HasRecursion = true; return; }
                        else
                        {
                            callingDepth++;

                            // callingDepth is raised around the nested walk and lowered
                            // afterwards, so sibling calls later in the same step list are
                            // measured from the same level.
                            Accept(subRoutine.StepsImpl);

                            callingDepth--;
                        }
                        
                    }
                    else if (step is NY9T.Model.Steps.StepSetMacro)
                    {
                        var macro = step as NY9T.Model.Steps.StepSetMacro;
                        // Steps set by a macro step are walked inline at the next Accept level,
                        // without changing the subroutine call depth.
                        Accept(macro.Steps);
                    }
                    else if (step is StepConditionalBase)
                    {
                        // Only branch targets given by name are followed here. Inline TrueSteps
                        // and FalseSteps are not walked, and an empty or missing name is skipped.
                        var truePath = (step as StepConditionalBase).TruePath?.Text;
                        var falsePath = (step as StepConditionalBase).FalsePath?.Text;

                        ISubroutineService subSv = provider.GetService<ISubroutineService>();
                        IPathService pthSv = provider.GetService<IPathService>();
                        IMacroService macroSv = provider.GetService<IMacroService>();

                        if (!string.IsNullOrEmpty(truePath))
                        {
                            // The lookup order is subroutine, foreground path, BG1 path, BG2 path,
                            // then macro. The first service that knows the name wins, and a name
                            // known to none of them is ignored. Only the subroutine branch goes
                            // through the call-depth and recursion tests.
                            if (subSv.Contains(truePath))
                            {

                                QCodeSubroutine subRoutine = subSv.GetSubroutine(truePath);
                                if (callingDepth + 1 > maxCallingDepth) { CallingDepthOver = true; return; }
                                else if (string.Compare(sub.Name, truePath, true) == 0) { HasRecursion = true; return; }
                                else
                                {
                                    callingDepth++;
                                    Accept(subRoutine.StepsImpl);
                                    callingDepth--;
                                }
                            }
                            else if (pthSv.ContainsFgPath(truePath))
                            {
                                var fgPath = pthSv.GetFgPath(truePath);
                                Accept(fgPath.StepsImpl);
                            }
                            else if (pthSv.ContainsBg1Path(truePath))
                            {
                                var bgPath = pthSv.GetBg1Path(truePath);
                                Accept(bgPath.StepsImpl);
                            }
                            else if (pthSv.ContainsBg2Path(truePath))
                            {
                                var bgPath = pthSv.GetBg2Path(truePath);
                                Accept(bgPath.StepsImpl);
                            }
                            else if (macroSv.Contains(truePath))
                            {
                                var mcr = macroSv.GetMacro(truePath);
                                Accept(mcr.StepsImpl);
                            }
                        }
                        // The false branch is resolved in the same order and independently. If the
                        // true branch already set a flag and returned, this code is not reached
                        // for that step.
                        if (!string.IsNullOrEmpty(falsePath))
                        {
                            if (subSv.Contains(falsePath))
                            {
                                QCodeSubroutine subRoutine = subSv.GetSubroutine(falsePath);
                                if (callingDepth + 1 > maxCallingDepth) { CallingDepthOver = true; return; }
                                else if (string.Compare(sub.Name, falsePath, true) == 0) { HasRecursion = true; return; }
                                else
                                {
                                    callingDepth++;
                                    Accept(subRoutine.StepsImpl);
                                    callingDepth--;
                                }

                            }
                            else if (pthSv.ContainsFgPath(falsePath))
                            {
                                var fgPath = pthSv.GetFgPath(falsePath);
                                Accept(fgPath.StepsImpl);
                            }
                            else if (pthSv.ContainsBg1Path(falsePath))
                            {
                                var bgPath = pthSv.GetBg1Path(falsePath);
                                Accept(bgPath.StepsImpl);
                            }
                            else if (pthSv.ContainsBg2Path(falsePath))
                            {
                                var bgPath = pthSv.GetBg2Path(falsePath);
                                Accept(bgPath.StepsImpl);
                            }
                            else if (macroSv.Contains(falsePath))
                            {
                                var mcr = macroSv.GetMacro(falsePath);
                                Accept(mcr.StepsImpl);
                            }
                        }
                    }
                }
                currentDepth--;
            }
            private IEnumerable<Model.Steps.Step> getConditionalSteps(StepConditionalBase step, IServiceProvider provider)
            {
                var pthSv = provider.GetService<IPathService>();
                var macroSv = provider.GetService<IMacroService>();
                var t_step = step as QCode.Compiler.NY9T.Model.Steps.StepConditionalBase;
                var branchSteps = new List<Model.Steps.Step>();

                if (t_step.TruePath != null)
                {
                    if (pthSv.ContainsFgPath(t_step.TruePath.Text))
                    {
                        branchSteps.AddRange(pthSv.GetFgPath(t_step.TruePath.Text).StepsImpl);
                    }
                    else if (pthSv.ContainsBg1Path(t_step.TruePath.Text))
                    {
                        branchSteps.AddRange(pthSv.GetBg1Path(t_step.TruePath.Text).StepsImpl);
                    }
                    else if (pthSv.ContainsBg2Path(t_step.TruePath.Text))
                    {
                        branchSteps.AddRange(pthSv.GetBg2Path(t_step.TruePath.Text).StepsImpl);
                    }
                    else if (macroSv.Contains(t_step.TruePath.Text))
                    {
                        branchSteps.AddRange(macroSv.GetMacro(t_step.TruePath.Text).StepsImpl);
                    }
                }
                else
                {
                    branchSteps.AddRange(t_step.TrueSteps);
                }

                if (t_step.FalsePath != null)
                {
                    if (pthSv.ContainsFgPath(t_step.FalsePath.Text))
                    {
                        branchSteps.AddRange(pthSv.GetFgPath(t_step.FalsePath.Text).StepsImpl);
                    }
                    else if (pthSv.ContainsBg1Path(t_step.FalsePath.Text))
                    {
                        branchSteps.AddRange(pthSv.GetBg1Path(t_step.FalsePath.Text).StepsImpl);
                    }
                    else if (pthSv.ContainsBg2Path(t_step.FalsePath.Text))
                    {
                        branchSteps.AddRange(pthSv.GetBg2Path(t_step.FalsePath.Text).StepsImpl);
                    }
                    else if (macroSv.Contains(t_step.FalsePath.Text))
                    {
                        branchSteps.AddRange(macroSv.GetMacro(t_step.FalsePath.Text).StepsImpl);
                    }
                }
                else
                {
                    branchSteps.AddRange(t_step.FalseSteps);
                }

                return branchSteps;
            }
        }

        /// <summary>
        /// Each entry in prog.Subroutines is checked independently through the program context's
        /// service provider.
        /// </summary>
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach(var sub in prog.Subroutines)
            {
                validateSubroutine(sub.Value, ec, prog.Context.ServiceProvider);
            }
        }
        private void validateSubroutine(QCodeSubroutine sub, IErrorCollect ec, IServiceProvider serviceProvider)
        {
            var visitor = new SubroutineVisitor(sub, serviceProvider);
            visitor.Accept(sub.StepsImpl);

            // Both errors can be reported for the same subroutine, and each is added at most once
            // per subroutine.
            if (visitor.HasRecursion)
            {
                ec.Add(sub.Location, QCodeErrorId.CX9300);
            }

            if (visitor.CallingDepthOver)
            {
                ec.Add(sub.Location, QCodeErrorId.CX9302);
            }
        }
    }
}
