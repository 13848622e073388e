/*
 * Flags subroutines whose bodies go on to call subroutines, directly or through conditional
 * branches, reporting E_QC_300 for a call back to the subroutine itself and E_QC_302 when the
 * allowed calling depth is exceeded. Validate hands every subroutine from ISubroutineService to a
 * fresh SubroutineVisitor, which walks the body depth-first. Repeat sets and inline conditional
 * branches are walked in place, while branches naming a subroutine, path, background path or macro
 * are followed into that target's steps. Only entries into subroutines change callingDepth, while
 * every nested Accept changes currentDepth, which caps the walk at 20 levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    /// <summary>
    /// Holds no state of its own; all walking state lives in the SubroutineVisitor made per
    /// subroutine, so one subroutine's counters and flags never carry over to the next.
    /// </summary>
    class SubroutineRecursionValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {

            foreach (var sub in provider.GetService<ISubroutineService>().Subroutines)
            {
                validateSubroutine(sub, ec, provider);
            }
        }

        void validateSubroutine(Quaneno.QCode.Compiler.IxbeZo.Model.Paths.QCodeSubroutine sub, IErrorCollect ec, IServiceProvider serviceProvider)
        {
            // A new visitor per subroutine starts callingDepth, currentDepth and both flags at
            // their initial values for each check; the subroutine is passed in so that calls can
            // be compared against its name.
            var visitor = new SubroutineVisitor(sub, serviceProvider);
            visitor.Accept(sub.StepsImpl);
            if (visitor.HasRecursion)
            {
                ec.Add(sub.Location, QCodeErrorId.E_QC_300);
            }
            // Both errors are placed at the subroutine's own location, not at the offending call
            // step, because the visitor records only flags and no location.
            if (visitor.CallingDepthOver)
            {
                ec.Add(sub.Location, QCodeErrorId.E_QC_302);
            }
        }

        /// <summary>
        /// Depth-first walker over one subroutine's steps that only sets two flags; it reports no
        /// errors itself and keeps no set of visited names, so the two depth limits are what end a
        /// cycle.
        /// </summary>
        class SubroutineVisitor
        {
            /// <summary>
            /// Cap on nested Accept calls of any kind (repeat sets, inline branches, paths, macros,
            /// subroutines). A walk reaching level 21 stops descending, which also ends cycles
            /// between paths or macros that never touch callingDepth.
            /// </summary>
            const int maxDepth = 20;

            /// <summary>
            /// Allowed calling depth, compared against callingDepth + 1 before entering any
            /// subroutine, whether it is named by a step or by a branch.
            /// </summary>
            const int maxCallingDepth = 1;

            /// <summary>
            /// Starts at 1 for the subroutine being validated; with the limit also 1, the test 1 +
            /// 1 = 2 &gt; 1 holds for the first subroutine call met, so that call sets
            /// CallingDepthOver and ends the current loop.
            /// </summary>
            int callingDepth = 1;

            Quaneno.QCode.Compiler.IxbeZo.Model.Paths.QCodeSubroutine sub;
            IServiceProvider provider;

            /// <summary>
            /// Nesting level of Accept for the maxDepth cap, counted separately from callingDepth.
            /// </summary>
            int currentDepth = 0;

            public bool HasRecursion { get; private set; }

            public bool CallingDepthOver { get; private set; }

            public SubroutineVisitor(Quaneno.QCode.Compiler.IxbeZo.Model.Paths.QCodeSubroutine sub, IServiceProvider provider)
            {
                this.sub = sub;
                this.provider = provider;
            }

            /// <summary>
            /// Walks one step list, which may be a subroutine body, a repeat-set body, inline
            /// branch steps, or the steps of a path or macro, so the same counters span all of
            /// them. Steps that are not subroutine calls, repeat sets or conditionals are passed
            /// over.
            /// </summary>
            public void Accept(IEnumerable<Step> steps)
            {
                // Raised on entry and lowered on leaving; a return after a flag is set leaves it
                // raised, which only matters to later siblings in the same walk.
                currentDepth++;
                // Past the cap the list is ignored and the walk returns with no flag set, so
                // over-deep nesting alone produces no error.
                if (currentDepth > maxDepth)
                {
                    currentDepth--;
                    return;
                }
                foreach (var step in steps)
                {
                    if (step.Type == StepType.SUBROUTINE)
                    {
                        // The callee is matched by name ignoring case, and this lookup happens
                        // before either limit check.
                        var nextSubroutine = provider.GetService<ISubroutineService>().Subroutines.FirstOrDefault(o => string.Compare(o.Name, step.Name, true) == 0);
                        // Depth is tested before self-reference, so a call meeting both is
                        // recorded as CallingDepthOver. The return skips the rest of this list
                        // only; the enclosing Accept goes on with its own siblings.
                        if (callingDepth + 1 > maxCallingDepth)
                        {
                            CallingDepthOver = true;
                            return;
                        }
                        // Self-reference is checked only against the subroutine under validation,
                        // ignoring case; a call between two other subroutines is never matched
                        // here.
                        if (string.Compare(sub.Name, step.Name, true) == 0)
                        {
                            HasRecursion = true;
                            return;
                        }
                        // Entering the callee adds one calling level for the nested walk and
                        // removes it afterwards, so sibling calls are judged at the same depth.
                        callingDepth++;
                        Accept(nextSubroutine.StepsImpl);
                        callingDepth--;
                    }
                    else if (step is Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepRepeatSet)
                    {
                        // Repeat-set bodies are walked in place without adding a calling level.
                        var r = step as Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepRepeatSet;
                        Accept(r.Steps);
                    }
                    else if (step is Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase)
                    {
                        // The null-conditional reads give a null string when a branch has no
                        // TruePath or FalsePath object, which the checks below treat as no named
                        // target.
                        string truePath = (step as Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase).TruePath?.Text;
                        string falsePath = (step as Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase).FalsePath?.Text;

                        // The services are fetched once per conditional step. Each branch name is
                        // resolved in a fixed order: subroutines, then main paths, then Bg1 paths,
                        // then Bg2 paths, then macros. The first kind holding the name wins, and a
                        // name matching none is skipped without error.
                        var subService = provider.GetService<ISubroutineService>();
                        var pathService = provider.GetService<IPathService>();
                        var macroService = provider.GetService<IMacroService>();

                        if (!string.IsNullOrEmpty(truePath))
                        {
                            // A branch that names a subroutine counts as a call and goes through
                            // the same depth and self-reference checks as a SUBROUTINE step.
                            if (subService.Exists(truePath))
                            {
                                var nextSubroutine = subService.Subroutines.First(o => string.Compare(o.Name, truePath, true) == 0);
                                if (callingDepth + 1 > maxCallingDepth)
                                {
                                    CallingDepthOver = true;
                                    return;
                                }
                                if (string.Compare(sub.Name, truePath, true) == 0)
                                {
                                    HasRecursion = true;
                                    return;
                                }
                                callingDepth++;
                                Accept(nextSubroutine.StepsImpl);
                                callingDepth--;
                            }
                            else if (pathService.Paths.Any(o => string.Compare(o.Name, truePath, true) == 0))
                            {
                                // Paths and macros reached by name are walked without touching
                                // callingDepth, so a subroutine call inside them is judged at the
                                // caller's calling level.
                                var nextPath = pathService.Paths.First(o => string.Compare(o.Name, truePath, true) == 0);
                                Accept(nextPath.StepsImpl);
                            }
                            else if (pathService.Bg1Paths.Any(o => string.Compare(o.Name, truePath, true) == 0))
                            {
                                var nextPath = pathService.Bg1Paths.First(o => string.Compare(o.Name, truePath, true) == 0);
                                Accept(nextPath.StepsImpl);
                            }
                            else if (pathService.Bg2Paths.Any(o => string.Compare(o.Name, truePath, true) == 0))
                            {
                                var nextPath = pathService.Bg2Paths.First(o => string.Compare(o.Name, truePath, true) == 0);
                                Accept(nextPath.StepsImpl);
                            }
                            else if (macroService.Exists(truePath))
                            {
                                var nextPath = macroService.Get(truePath);
                                Accept(nextPath.StepsImpl);
                            }
                        }
                        else if ((step as Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase).TruePath == null && (step as Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase).TrueSteps != null)
                        {
                            // Inline steps are walked only when there is no TruePath object at
                            // all; a TruePath present with empty Text walks neither a named target
                            // nor TrueSteps.
                            Accept((step as Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase).TrueSteps);
                        }

                        // The false branch is handled like the true one, after it, unless a flag
                        // return above has already left this walk.
                        if (!string.IsNullOrEmpty(falsePath))
                        {
                            if (subService.Exists(falsePath))
                            {
                                var nextSubroutine = subService.Get(falsePath);
                                if (callingDepth + 1 > maxCallingDepth)
                                {
                                    CallingDepthOver = true;
                                    return;
                                }
                                if (string.Compare(sub.Name, falsePath, true) == 0)
                                {
                                    HasRecursion = true;
                                    return;
                                }
                                callingDepth++;
                                Accept(nextSubroutine.StepsImpl);
                                callingDepth--;
                            }
                            else if (pathService.Paths.Any(o => string.Compare(o.Name, falsePath, true) == 0))
                            {
                                var nextPath = pathService.Paths.First(o => string.Compare(o.Name, falsePath, true) == 0);
                                Accept(nextPath.StepsImpl);
                            }
                            else if (pathService.Bg1Paths.Any(o => string.Compare(o.Name, falsePath, true) == 0))
                            {
                                var nextPath = pathService.Bg1Paths.First(o => string.Compare(o.Name, falsePath, true) == 0);
                                Accept(nextPath.StepsImpl);
                            }
                            else if (pathService.Bg2Paths.Any(o => string.Compare(o.Name, falsePath, true) == 0))
                            {
                                var nextPath = pathService.Bg2Paths.First(o => string.Compare(o.Name, falsePath, true) == 0);
                                Accept(nextPath.StepsImpl);
                            }
                            else if (macroService.Exists(falsePath))
                            {
                                var nextPath = macroService.Get(falsePath);
                                Accept(nextPath.StepsImpl);
                            }
                        }
                        else if ((step as Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase).FalsePath == null && (step as Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase).FalseSteps != null)
                        {
                            Accept((step as Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase).FalseSteps);
                        }
                    }
                }
                currentDepth--;

            }

            IEnumerable<Step> getConditionalSteps(Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase step, IServiceProvider provider)
            {
                var pathService = provider.GetService<IPathService>();
                var macroService = provider.GetService<IMacroService>();
                var cond = step;
                var ret = new List<Step>();
                if (cond.TruePath is not null)
                {
                    if (pathService.Paths.Any(o => string.Compare(o.Name, cond.TruePath.Text, true) == 0))
                    {
                        ret.AddRange(pathService.Paths.First(o => string.Compare(o.Name, cond.TruePath.Text, true) == 0).StepsImpl);
                    }
                    else if (pathService.Bg1Paths.Any(o => string.Compare(o.Name, cond.TruePath.Text, true) == 0))
                    {
                        ret.AddRange(pathService.Bg1Paths.First(o => string.Compare(o.Name, cond.TruePath.Text, true) == 0).StepsImpl);
                    }
                    else if (pathService.Bg2Paths.Any(o => string.Compare(o.Name, cond.TruePath.Text, true) == 0))
                    {
                        ret.AddRange(pathService.Bg2Paths.First(o => string.Compare(o.Name, cond.TruePath.Text, true) == 0).StepsImpl);
                    }
                    else if (macroService.Exists(cond.TruePath.Text))
                    {
                        ret.AddRange(macroService.Get(cond.TruePath.Text).StepsImpl);
                    }
                }
                else
                {
                    ret.AddRange(cond.TrueSteps);
                }
                if (cond.FalsePath is not null)
                {
                    if (pathService.Paths.Any(o => string.Compare(o.Name, cond.FalsePath.Text, true) == 0))
                    {
                        ret.AddRange(pathService.Paths.First(o => string.Compare(o.Name, cond.FalsePath.Text, true) == 0).StepsImpl);
                    }
                    else if (pathService.Bg1Paths.Any(o => string.Compare(o.Name, cond.FalsePath.Text, true) == 0))
                    {
                        ret.AddRange(pathService.Bg1Paths.First(o => string.Compare(o.Name, cond.FalsePath.Text, true) == 0).StepsImpl);
                    }
                    else if (pathService.Bg2Paths.Any(o => string.Compare(o.Name, cond.FalsePath.Text, true) == 0))
                    {
                        ret.AddRange(pathService.Bg2Paths.First(o => string.Compare(o.Name, cond.FalsePath.Text, true) == 0).StepsImpl);
                    }
                    else if (macroService.Exists(cond.FalsePath.Text))
                    {
                        ret.AddRange(macroService.Get(cond.FalsePath.Text).StepsImpl);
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
