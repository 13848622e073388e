/*
 * Compiles a step that stops the timer: it collects and validates nothing and emits the
 * argument-free M_QCI_TmrDis command. It is rejected in the same nine path types as the
 * timer-start step.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// Tmr1Off
    /// </summary>
    class StepSystemFunctionTmrOff : StepSystemFunction
    {
        #region ICodeGenStep 成员

        public override void collectInformation(IServiceProvider provider)
        {
        }

        #endregion

        public override void validate(IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_TmrDis", new INyasmExpression[0]);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.STEP_32k, PathType.STEP_1K, PathType.STEP_16K, PathType.STEP_2K, PathType.PERIODIC, PathType.STEP_2K_LCD, PathType.STEP_1K_LCD, PathType.STEP_16K_LCD, PathType.PERIODIC_LCD };
            }
        }
    }
}
