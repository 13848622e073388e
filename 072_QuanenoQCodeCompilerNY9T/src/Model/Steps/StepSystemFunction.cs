/*
 * Base for system-function steps; its constructor tags each derived step with StepType.SYS_FUNC.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    /// <summary>
    /// 系统函数
    /// </summary>
    internal abstract class StepSystemFunction : Step
    {
        public StepSystemFunction()
        {
            Type = StepType.SYS_FUNC;
        }
    }
}
