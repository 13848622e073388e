/*
 * Walks a list of steps and hands each subroutine they reference to the ProcessRoutine callback,
 * leaving what to do with it to the caller. Subroutine-call steps are looked up by name. Set-macro
 * steps are walked recursively through their nested steps. Condition steps pass on the subroutines
 * named by their true and false path text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Processors.Tasks
{
    class SubroutineVisitor
    {
        public IServiceProvider ServiceProvider { get; set; }
        public Action<QCodeSubroutine> ProcessRoutine { get; set; }
        private int maxLevel = 20;
        /// <summary>
        /// Counts the nesting of Visit calls so that recursion through set-macro steps stops once
        /// it passes maxLevel.
        /// </summary>
        private int currentLevel = 0;

        public void Visit(IEnumerable<Step> steps)
        {
            currentLevel++;
            if (currentLevel > maxLevel)
                return;

            foreach (var step in steps)
            {
                if (step.Type == StepType.TYPE_SUBROUTINE)
                {
                    // Looked up by the step's name without a Contains check, unlike the condition
                    // branch below.
                    var subRoutine = ServiceProvider.GetService<ISubroutineService>().GetSubroutine(step.Name);
                    if (ProcessRoutine != null)
                        ProcessRoutine(subRoutine);
                }
                else if (step.Type == StepType.TYPE_SET_MACRO)
                {
                    var stepForLoop = step as StepSetMacro;
                    Visit(stepForLoop.Steps);
                }
                else if (step.Type == StepType.TYPE_CONDITION)
                {
                    var stepConditionInt = step as StepConditionalBase;
                    var ss = ServiceProvider.GetService<ISubroutineService>();

                    if (stepConditionInt.TruePath != null)
                    {
                        var p = stepConditionInt.TruePath.Text;
                        // A path's text is treated as a subroutine reference only when the service
                        // knows that name; any other path text is skipped.
                        if (ss.Contains(p))
                        {
                            var r = ss.GetSubroutine(p);
                            if (ProcessRoutine != null)
                                ProcessRoutine(r);
                        }
                    }

                    if (stepConditionInt.FalsePath != null)
                    {
                        var p = stepConditionInt.FalsePath.Text;
                        if (ss.Contains(p))
                        {
                            var r = ss.GetSubroutine(p);
                            if (ProcessRoutine != null)
                                ProcessRoutine(r);
                        }
                    }
                }
            }
            currentLevel--;
        }
    }
}
