/*
 * Records, for each subroutine, whether it is called from foreground or background code. Execute
 * flattens the steps of foreground paths, both background path sets and sentences into one
 * sequence and passes it to StepVisitor. The visitor finds subroutine calls, descends into called
 * subroutines and macro sets, and checks the branch targets of conditionals. Each call it finds
 * invokes the Execute delegate, which copies the caller's context flags onto the subroutine and
 * sets UseLevel4. Nesting is capped at 20 levels.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    internal class ScanSubroutineTask : IExecutionTask
    {
        private IServiceProvider provider;

        public ScanSubroutineTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public void Execute()
        {
            var pg = this.provider.GetService<Model.QCodeProgram>();
            // Subroutine bodies and macros are not starting points; subroutines are reached only
            // through calls found from these steps.
            var paths = pg.Paths.SelectMany(o => o.Value.StepsImpl).Concat(pg.Bg1Paths.SelectMany(o => o.Value.StepsImpl)).Concat(pg.Bg2Paths.SelectMany(o => o.Value.StepsImpl)).Concat(pg.Sentences.SelectMany(o => o.Value.StepsImpl));
            var visitor = new StepVisitor()
            {
                ServiceProvider = this.provider,
                Execute = (o, p) =>
                {
                    // p is the calling step, and its BgPath and FgPath decide which flags the
                    // called subroutine o receives.
                    if (p.BgPath is Model.Paths.NY9TQCodeBgPath1)
                        o.UsedInBg1 = true;
                    if (p.BgPath is Model.Paths.NY9TQCodeBgPath2)
                        o.UsedInBg2 = true;
                    if (p.FgPath != null)
                        o.UsedInFg = true;
                    // When the caller sits in another subroutine, that subroutine's flags pass on
                    // to the callee, but only those already set when the call is found, so
                    // visiting order affects the result.
                    if (p.FgPath is QCodeSubroutine)
                    {
                        var fg = p.FgPath as QCodeSubroutine;
                        if (fg.UsedInFg)
                            o.UsedInFg = true;
                        if (fg.UsedInBg1)
                            o.UsedInBg1 = true;
                        if (fg.UsedInBg2)
                            o.UsedInBg2 = true;
                    }
                    // Every subroutine reached through a call or a branch target gets UseLevel4,
                    // whatever the caller.
                    o.UseLevel4 = true;
                }
            };
            visitor.Visit(paths);
        }

        private class StepVisitor
        {
            public IServiceProvider ServiceProvider { get; set; }

            public System.Action<QCodeSubroutine, Model.Steps.Step> Execute { get; set; }

            /// <summary>
            /// Each Visit call increments this depth counter on entry and decrements it on exit, so
            /// it is back at 0 after the top-level call.
            /// </summary>
            private int currentLevel = 0;
            private const int MAX_LEVEL = 20;

            public void Visit(IEnumerable<Model.Steps.Step> steps)
            {
                currentLevel++;
                // Deeper steps are skipped without a message; a subroutine that calls itself is
                // walked at levels 2 to 20, 19 times, then the walk stops.
                if (currentLevel > MAX_LEVEL)
                {
                    currentLevel--;
                    return;
                }
                var subroutine = this.ServiceProvider.GetService<ISubroutineService>();
                foreach (var c in steps)
                {
                    if (c.Type == Model.StepType.SUBROUTINE)
                    {
                        if (subroutine.Contains(c.Name))
                        {
                            this.Execute?.Invoke(subroutine.GetSubroutine(c.Name), c);
                            // The called subroutine is looked up and walked only when Contains
                            // was true.
                            var paths = subroutine.GetSubroutine(c.Name);
                            this.Visit(paths.StepsImpl);
                        }
                    }
                    else if (c.Type == Model.StepType.STEP_COLLECTION)
                        this.Visit((c as Model.Steps.StepSetMacro).Steps);
                    else if (c.Type == Model.StepType.CONDITION)
                    {
                        // Branch targets named by TruePath and FalsePath are reported to Execute,
                        // but their bodies are not walked and the conditional's nested steps are
                        // not visited here.
                        var cond = c as Model.Steps.StepConditionalBase;
                        var name1 = (c as Model.Steps.StepConditionalBase).TruePath?.Text;
                        var name2 = cond.FalsePath?.Text;
                        if (!string.IsNullOrEmpty(name1) && subroutine.Contains(name1))
                            this.Execute?.Invoke(subroutine.GetSubroutine(name1), c);
                        if (!string.IsNullOrEmpty(name2) && subroutine.Contains(name2))
                            this.Execute?.Invoke(subroutine.GetSubroutine(name2), c);
                    }
                }
                currentLevel--;
            }
        }
    }
}
