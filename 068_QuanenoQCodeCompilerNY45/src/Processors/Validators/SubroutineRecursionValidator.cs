/*
 * Walks the body of each subroutine in the program. It reports E0466 when a call path leads back
 * to that subroutine and E0468 when the allowed subroutine calling depth is exceeded. Each
 * subroutine gets a new SubroutineVisitor, so the depth counters and flags start fresh. The
 * visitor resolves calls, macro contents and conditional branch targets through the services in
 * the program context. It recurses into every body it resolves: subroutines, foreground and
 * background paths, macros and inline steps.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    internal class SubroutineRecursionValidator : INy45Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
		{
			foreach (var item in prog.Subroutines)
            {
                validateSubroutine(item.Value, ec, prog.Context.ServiceProvider);
            }
		}

        /// <summary>
        /// The two flags are tested independently, so one subroutine can get both errors, each at
        /// the subroutine's own location.
        /// </summary>
        void validateSubroutine(QCodeSubroutine sub, IErrorCollect ec, IServiceContainer serviceProvider)
        {
            var visitor = new SubroutineVisitor(sub, serviceProvider);
            visitor.Accept(sub.StepsImpl);
            if (visitor.HasRecursion)
            {
                ec.Add(sub.Location, QCodeErrorId.E0466);
            }
            if (visitor.CallingDepthOver)
            {
                ec.Add(sub.Location, QCodeErrorId.E0468);
            }
        }

        /// <summary>
        /// Holds the root subroutine and the walk state. Recursion is judged only against the
        /// root's name, so an indirect cycle such as A → B → A is found while walking A, when B's
        /// body names A.
        /// </summary>
        class SubroutineVisitor
        {
            /// <summary>
            /// Caps the number of nested Accept calls. A walk deeper than 20 levels stops without
            /// setting either flag, which also ends cycles that never lead back to the root.
            /// </summary>
            const int maxDepth = 20;
            const int maxCallingDepth = 1;
            QCodeSubroutine sub;
            IServiceProvider provider;
            int currentDepth = 0;
            /// <summary>
            /// The root subroutine counts as calling level 1. Each subroutine entered adds one, and
            /// entering one is allowed only while the new level stays at or below maxCallingDepth.
            /// </summary>
            int callingDepth = 1;
            public bool HasRecursion { get; private set; }
            public bool CallingDepthOver { get; private set; }

            public SubroutineVisitor(QCodeSubroutine sub, IServiceProvider provider)
            {
                this.sub = sub;
                this.provider = provider;
            }

            public void Accept(IEnumerable<Step> steps)
            {
                // currentDepth rises on entry and falls at the end of the loop, so it counts how
                // many Accept calls are active.
                currentDepth++;
                if (currentDepth > maxDepth)
                {
                    currentDepth--;
                    return;
                }
                foreach (var item in steps)
                {
					// A direct subroutine call step. Its target is looked up by name, checked
					// against both limits, and its body is walked one calling level deeper.
					if (item.Type == StepType.TYPE_SUBROUTINE)
					{
						var iSub = provider.GetService<ISubroutineService>()
							.GetSubroutine(item.Name);
                        // callingDepth starts at 1 and the limit is 1, so 1 + 1 = 2 > 1. The first
                        // subroutine target met therefore sets CallingDepthOver before the name
                        // comparison below runs.
                        if (callingDepth + 1 > maxCallingDepth)
                        {
                            CallingDepthOver = true;
                            // return ends only this Accept level. Callers further up continue with
                            // their remaining steps.
                            return;
                        }
                        // The name comparison ignores case, so a call to "MAIN" from subroutine
                        // "Main" counts as recursion.
                        if (string.Compare(sub.Name, item.Name, true) == 0)
                        {
                            HasRecursion = true;
                            return;
                        }
						// callingDepth is restored after the nested walk, so sibling calls are
						// judged at the same level.
						callingDepth++;
						Accept(iSub.StepsImpl);
						callingDepth--;
					}
                    else if (item is StepSetMacro)
                    {
                        var setMacro = (StepSetMacro)item;
                        // Macro contents are walked in place without changing callingDepth.
                        Accept(setMacro.Steps);
                    }
                    else if (item is StepConditionalBase)
                    {
                        // The null-conditional gives null when a branch has no path, which sends
                        // that branch to the inline-steps case below.
                        var trueSymbol = ((StepConditionalBase)item).TruePath?.Text;
                        var falseSymbol = ((StepConditionalBase)item).FalsePath?.Text;
                        var subService = provider.GetService<ISubroutineService>();
                        var pathService = provider.GetService<IPathService>();
                        var macroService = provider.GetService<IMacroService>();
                        // A branch symbol is resolved in a fixed order: subroutine, foreground
                        // path, background 1 path, background 2 path, macro. Only the first match
                        // is walked, and a symbol that matches none is skipped without an error.
                        if (!string.IsNullOrEmpty(trueSymbol))
                        {
                            // A subroutine used as a branch target is treated like a call: same
                            // depth limit, same self-name test, same depth bookkeeping.
                            if (subService.Contains(trueSymbol))
                            {
                                var check = subService.GetSubroutine(trueSymbol);
                                if (callingDepth + 1 > maxCallingDepth)
                                {
                                    CallingDepthOver = true;
                                    return;
                                }
                                if (string.Compare(sub.Name, trueSymbol, true) == 0)
                                {
                                    HasRecursion = true;
                                    return;
                                }
                                callingDepth++;
                                Accept(check.StepsImpl);
                                callingDepth--;
                            }
                            else if (pathService.ContainsFgPath(trueSymbol))
                            {
                                var path = pathService.GetFgPath(trueSymbol);
                                // Path and macro bodies are walked without raising callingDepth,
                                // so only subroutine entries count toward the calling limit.
                                Accept(path.StepsImpl);
                            }
                            else if (pathService.ContainsBg1Path(trueSymbol))
                            {
                                var path = pathService.GetBg1Path(trueSymbol);
                                Accept(path.StepsImpl);
                            }
                            else if (pathService.ContainsBg2Path(trueSymbol))
                            {
                                var path = pathService.GetBg2Path(trueSymbol);
                                Accept(path.StepsImpl);
                            }
                            else if (macroService.Contains(trueSymbol))
                            {
                                var macro = macroService.GetMacro(trueSymbol);
                                Accept(macro.StepsImpl);
                            }
                        }
                        else if (((StepConditionalBase)item).TruePath == null && ((StepConditionalBase)item).TrueSteps != null)
                        {
                            Accept(((StepConditionalBase)item).TrueSteps);
                        }
                        // The false branch goes through the same resolution as the true branch,
                        // independently of it.
                        if (!string.IsNullOrEmpty(falseSymbol))
                        {
                            if (subService.Contains(falseSymbol))
                            {
                                var check = subService.GetSubroutine(falseSymbol);
                                if (callingDepth + 1 > maxCallingDepth)
                                {
                                    CallingDepthOver = true;
                                    return;
                                }
                                if (string.Compare(sub.Name, falseSymbol, true) == 0)
                                {
                                    HasRecursion = true;
                                    return;
                                }
                                callingDepth++;
                                Accept(check.StepsImpl);
                                callingDepth--;
                            }
                            else if (pathService.ContainsFgPath(falseSymbol))
                            {
                                var path = pathService.GetFgPath(falseSymbol);
                                Accept(path.StepsImpl);
                            }
                            else if (pathService.ContainsBg1Path(falseSymbol))
                            {
                                var path = pathService.GetBg1Path(falseSymbol);
                                Accept(path.StepsImpl);
                            }
                            else if (pathService.ContainsBg2Path(falseSymbol))
                            {
                                var path = pathService.GetBg2Path(falseSymbol);
                                Accept(path.StepsImpl);
                            }
                            else if (macroService.Contains(falseSymbol))
                            {
                                var macro = macroService.GetMacro(falseSymbol);
                                Accept(macro.StepsImpl);
                            }
                        }
                        else if (((StepConditionalBase)item).FalsePath == null && ((StepConditionalBase)item).FalseSteps != null)
                        {
                            Accept(((StepConditionalBase)item).FalseSteps);
                        }
                    }
                }
                currentDepth--;
            }

            /// <summary>
            /// Gathers the steps of both branches into one list. Path symbols are looked up among
            /// foreground, background 1 and background 2 paths and then macros, without the
            /// subroutine lookup that Accept uses. An unmatched symbol adds nothing. When a branch
            /// has no path, its inline steps are added as they are, so they must be non-null then.
            /// </summary>
            IEnumerable<Step> getConditionalSteps(StepConditionalBase step, IServiceProvider provider)
            {
                var pathService = provider.GetService<IPathService>();
                var macroService = provider.GetService<IMacroService>();
                var cond = step;
                var result = new List<Step>();
                if (cond.TruePath != null)
                {
                    if (pathService.ContainsFgPath(cond.TruePath.Text))
                    {
                        result.AddRange(pathService.GetFgPath(cond.TruePath.Text).StepsImpl);
                    }
                    else if (pathService.ContainsBg1Path(cond.TruePath.Text))
                    {
                        result.AddRange(pathService.GetBg1Path(cond.TruePath.Text).StepsImpl);
                    }
                    else if (pathService.ContainsBg2Path(cond.TruePath.Text))
                    {
                        result.AddRange(pathService.GetBg2Path(cond.TruePath.Text).StepsImpl);
                    }
                    else if (macroService.Contains(cond.TruePath.Text))
                    {
                        result.AddRange(macroService.GetMacro(cond.TruePath.Text).StepsImpl);
                    }
                }
                else
                {
                    result.AddRange(cond.TrueSteps);
                }
                if (cond.FalsePath != null)
                {
                    if (pathService.ContainsFgPath(cond.FalsePath.Text))
                    {
                        result.AddRange(pathService.GetFgPath(cond.FalsePath.Text).StepsImpl);
                    }
                    else if (pathService.ContainsBg1Path(cond.FalsePath.Text))
                    {
                        result.AddRange(pathService.GetBg1Path(cond.FalsePath.Text).StepsImpl);
                    }
                    else if (pathService.ContainsBg2Path(cond.FalsePath.Text))
                    {
                        result.AddRange(pathService.GetBg2Path(cond.FalsePath.Text).StepsImpl);
                    }
                    else if (macroService.Contains(cond.FalsePath.Text))
                    {
                        result.AddRange(macroService.GetMacro(cond.FalsePath.Text).StepsImpl);
                    }
                }
                else
                {
                    result.AddRange(cond.FalseSteps);
                }

                return result;
            }

        }
    }
}
