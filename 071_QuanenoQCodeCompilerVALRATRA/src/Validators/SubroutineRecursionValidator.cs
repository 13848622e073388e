/*
 * Reports subroutines that, through the steps they can reach, call themselves or call other
 * subroutines deeper than allowed. Validate takes each subroutine in turn, and a new
 * SubroutineVisitor walks its steps recursively, descending into called subroutines, repeat blocks
 * and the paths or inline steps of conditional branches. During the walk the visitor keeps two
 * counters, one for overall nesting and one for subroutine calls, and raises HasRecursion or
 * CallingDepthOver when a call fails a check. Validate turns each raised flag into an error at the
 * subroutine's location.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Paths = Quaneno.QCode.Compiler.VALRATRA.Model.Paths;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    class SubroutineRecursionValidator : INy7Validator
    {
        /// <summary>
        /// Each subroutine gets its own visitor, so flags and counters never carry over from one
        /// subroutine to the next.
        /// </summary>
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (var kvp in prog.Subroutines)
            {
                validateSubroutine(kvp.Value, ec, prog.Context.ServiceProvider);
            }
        }

        private void validateSubroutine(QCodeSubroutine sub, IErrorCollect ec, IServiceContainer serviceProvider)
        {
            var visitor = new SubroutineVisitor(sub, serviceProvider);
            visitor.Accept(sub.StepsImpl);
            // Both flags are checked independently, so one subroutine can get both E0466 and
            // E0468.
            if (visitor.HasRecursion)
            {
                ec.Add(sub.Location, QCodeErrorId.E0466);
            }
            if(visitor.CallingDepthOver)
            {
                ec.Add(sub.Location, QCodeErrorId.E0468);
            }
        }

        /// <summary>
        /// Walks the steps reachable from one subroutine. The flags record what was found, and the
        /// two counters are raised on the way down and lowered on the way back.
        /// </summary>
        private class SubroutineVisitor
        {
            /// <summary>
            /// maxDepth bounds nested Accept calls of any kind. maxCallingDepth bounds subroutine
            /// calls, counted in callingDepth, which starts at 1 for the subroutine being
            /// validated.
            /// </summary>
            const int maxDepth = 20;
            const int maxCallingDepth = 1;
            Paths.QCodeSubroutine sub;
            IServiceProvider provider;

            int currentDepth = 0;

            public bool HasRecursion { get; private set; } = false;
            public bool CallingDepthOver { get; private set; } = false;
            int callingDepth = 1;

            public SubroutineVisitor(QCodeSubroutine sub, IServiceProvider provider) 
            {
                this.sub = sub;
                this.provider = provider;
            }
            public void Accept(IEnumerable<Quaneno.QCode.Compiler.VALRATRA.Model.Step> steps)
            {
                // The counter is lowered again before the early return, so sibling branches at
                // shallower levels are still walked.
                currentDepth++;
                if (currentDepth > maxDepth) // depth が規定数を超えてしまったので板を降りる。それにより解析しないステップが存在してしまう可能性があるが、仕様が正気と狂気の境目に立っているのでこの件に関しては考えないものとする。
                {
                    currentDepth--;
                    return;
                }

                foreach (var step in steps)
                {
                    if (step.Type == StepType.SUBROUTINE)
                    {
                        // This local sub is the called subroutine, while this.sub remains the
                        // subroutine being validated.
                        var sub = provider.GetService<ISubroutineService>().GetSubroutine(step.Name);

                        // With callingDepth at 1 and maxCallingDepth at 1, 1 + 1 > 1 already holds
                        // at the first call, so reaching a subroutine step sets CallingDepthOver.
                        // The return ends only this level's loop, and enclosing levels keep
                        // walking their remaining steps.
                        if (callingDepth + 1 > maxCallingDepth)
                        {
                            CallingDepthOver = true;
                            return;
                        }
                        // The called name is compared with the validated subroutine's name
                        // case-insensitively, so SUB1 and sub1 match.
                        if (string.Compare(this.sub.Name, step.Name, true) == 0)
                        {
                            HasRecursion = true;
                            return;
                        }

                        // DO 文で参照するパスに関してはここで depth 更新
                        callingDepth++;
                        // callingDepth is raised around the nested walk and lowered after it, so
                        // sibling calls are measured from the same level.
                        Accept(sub.StepsImpl);
                        callingDepth--;
                    }
                    else if (step is StepRepeatSet)
                    {
                        var stepRepeat = step as StepRepeatSet;
                        // Repeat blocks are walked in place and do not change callingDepth.
                        Accept(stepRepeat.Steps);
                    }
                    else if (step is StepConditionalBase)
                    {
                        // Each branch target name is the text of TruePath or FalsePath, or null
                        // when the branch has no path object.
                        string truePath = (step as StepConditionalBase).TruePath != null ? (step as StepConditionalBase).TruePath.Text : null;
                        string falsePath = (step as StepConditionalBase).FalsePath != null ? (step as StepConditionalBase).FalsePath.Text : null;
                        var subService = provider.GetService<ISubroutineService>();
                        var pathService = provider.GetService<IPathService>();
                        var macroService = provider.GetService<IMacroResolver>();

                        // A named target is resolved in a fixed order: subroutine, foreground
                        // path, Bg1 path, Bg2 path, macro. The first kind that contains the name
                        // wins, and a name found in none of them is skipped. Only the subroutine
                        // case counts toward callingDepth and the recursion check.
                        if (!string.IsNullOrEmpty(truePath))
                        {
                            if (subService.Contains(truePath))
                            {
                                var sub = subService.GetSubroutine(truePath);

                                if (callingDepth + 1 > maxCallingDepth)
                                {
                                    CallingDepthOver = true;
                                    return;
                                }
                                if (string.Compare(this.sub.Name, truePath, true) == 0)
                                {
                                    HasRecursion = true;
                                    return;
                                }

                                // DO 文で参照するパスに関してはここで depth 更新
                                callingDepth++;
                                Accept(sub.StepsImpl);
                                callingDepth--;
                            }
                            else if (pathService.ContainsFgPath(truePath))
                            {
                                var path = pathService.GetFgPath(truePath);
                                Accept(path.StepsImpl);
                            }
                            else if (pathService.ContainsBg1Path(truePath))
                            {
                                // Bg1 and Bg2 paths are chosen from the full list by
                                // case-insensitive name, taking the first match.
                                var path = pathService.Bg1Paths.First(o => string.Compare(o.Name, truePath, true) == 0);
                                Accept(path.StepsImpl);
                            }
                            else if (pathService.ContainsBg2Path(truePath))
                            {
                                var path = pathService.Bg2Paths.First(o => string.Compare(o.Name, truePath, true) == 0);
                                Accept(path.StepsImpl);
                            }
                            else if (macroService.Contains(truePath))
                            {
                                var path = macroService.GetMacro(truePath);
                                Accept(path.StepsImpl);
                            }
                        }
                        else if ((step as StepConditionalBase).TruePath == null && (step as StepConditionalBase).TrueSteps != null)
                        {
                            Accept((step as StepConditionalBase).TrueSteps);
                        }
                        // The false branch follows the same rules as the true branch. It is still
                        // walked after the true branch unless the walk has already returned on a
                        // flag.
                        if (!string.IsNullOrEmpty(falsePath))
                        {
                            if (subService.Contains(falsePath))
                            {
                                var sub = subService.GetSubroutine(falsePath);

                                if (callingDepth + 1 > maxCallingDepth)
                                {
                                    CallingDepthOver = true;
                                    return;
                                }
                                if (string.Compare(this.sub.Name, falsePath, true) == 0)
                                {
                                    HasRecursion = true;
                                    return;
                                }

                                // DO 文で参照するパスに関してはここで depth 更新
                                callingDepth++;
                                Accept(sub.StepsImpl);
                                callingDepth--;
                            }
                            else if (pathService.ContainsFgPath(falsePath))
                            {
                                var path = pathService.GetFgPath(falsePath);
                                Accept(path.StepsImpl);
                            }
                            else if (pathService.ContainsBg1Path(falsePath))
                            {
                                var path = pathService.Bg1Paths.First(o => string.Compare(o.Name, falsePath, true) == 0);
                                Accept(path.StepsImpl);
                            }
                            else if (pathService.ContainsBg2Path(falsePath))
                            {
                                var path = pathService.Bg2Paths.First(o => string.Compare(o.Name, falsePath, true) == 0);
                                Accept(path.StepsImpl);
                            }
                            else if (macroService.Contains(falsePath))
                            {
                                var path = macroService.GetMacro(falsePath);
                                Accept(path.StepsImpl);
                            }
                        }
                        else if ((step as StepConditionalBase).FalsePath == null && (step as StepConditionalBase).FalseSteps != null)
                        {
                            Accept((step as StepConditionalBase).FalseSteps);
                        }
                    }
                }
                currentDepth--;
            }

            /// <summary>
            /// Collects the steps of both branches into one list, true branch first. Named targets
            /// resolve as foreground, Bg1, Bg2 or macro path, and a null path adds the inline steps
            /// instead. Unlike Accept, it does not look up subroutines.
            /// </summary>
            private IEnumerable<Quaneno.QCode.Compiler.VALRATRA.Model.Step> getConditionalSteps(
                StepConditionalBase step,
                System.IServiceProvider provider)
            {
                var pathService = provider.GetService<IPathService>();
                var macroService = provider.GetService<IMacroResolver>();
                var cond = step;
                var ret = new List<Quaneno.QCode.Compiler.VALRATRA.Model.Step>();
                if (cond.TruePath != null)
                {
                    if (pathService.ContainsFgPath(cond.TruePath.Text))
                    {
                        ret.AddRange(pathService.GetFgPath(cond.TruePath.Text).StepsImpl);
                    }
                    else if (pathService.ContainsBg1Path(cond.TruePath.Text))
                    {
                        ret.AddRange(pathService.Bg1Paths.First(o => string.Compare(o.Name, cond.TruePath.Text, true) == 0).StepsImpl);
                    }
                    else if (pathService.ContainsBg2Path(cond.TruePath.Text))
                    {
                        ret.AddRange(pathService.Bg2Paths.First(o => string.Compare(o.Name, cond.TruePath.Text, true) == 0).StepsImpl);
                    }
                    else if (macroService.Contains(cond.TruePath.Text))
                    {
                        ret.AddRange(macroService.GetMacro(cond.TruePath.Text).StepsImpl);
                    }
                }
                else
                {
                    ret.AddRange(cond.TrueSteps);
                }

                if (cond.FalsePath != null)
                {
                    if (pathService.ContainsFgPath(cond.FalsePath.Text))
                    {
                        ret.AddRange(pathService.GetFgPath(cond.FalsePath.Text).StepsImpl);
                    }
                    else if (pathService.ContainsBg1Path(cond.FalsePath.Text))
                    {
                        ret.AddRange(pathService.Bg1Paths.First(o => string.Compare(o.Name, cond.FalsePath.Text, true) == 0).StepsImpl);
                    }
                    else if (pathService.ContainsBg2Path(cond.FalsePath.Text))
                    {
                        ret.AddRange(pathService.Bg2Paths.First(o => string.Compare(o.Name, cond.FalsePath.Text, true) == 0).StepsImpl);
                    }
                    else if (macroService.Contains(cond.FalsePath.Text))
                    {
                        ret.AddRange(macroService.GetMacro(cond.FalsePath.Text).StepsImpl);
                    }
                }
                else
                {
                    ret.AddRange(cond.FalseSteps);
                }
                return ret;
            }
        }

    }
}
