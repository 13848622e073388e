/*
 * An abstract base that tags every system-function step as StepType.TYPE_SYS_FUNC at construction;
 * subclasses supply the checks and the code.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal abstract class StepSystemFunction : Step
    {
        protected StepSystemFunction()
        {
            Type = StepType.TYPE_SYS_FUNC;
        }
    }
}
