/*
 * Handles a PauseD step with an optional thread operand. collectInformation turns on the PAUSED
 * flag for the named thread, or for all three threads when none is given. validate checks the
 * thread operand and rejects interrupts. codegen emits PauseD with the thread number, or 3 when no
 * thread is given.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepSystemFunctionPauseD : StepSystemFunction
    {
        protected override IEnumerable<PathType> ForbiddenPaths =>
            new PathType[] { PathType.False, PathType.True, PathType.Macro, PathType.CoTrue, PathType.CoFalse };

        public NY9TOperand Thread { get; set; }
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            if (Thread == null)
            {
                programConfig.Set(ConfigId.PAUSED_FG);
                programConfig.Set(ConfigId.PAUSED_BG1);
                programConfig.Set(ConfigId.PAUSED_BG2);
                return;
            }
            // Thread numbers map 0 to FG, 1 to BG1 and 2 to BG2; any other number sets no flag.
            if (Thread.NumberValue == 0)
                programConfig.Set(ConfigId.PAUSED_FG);
            else if (Thread.NumberValue == 1)
                programConfig.Set(ConfigId.PAUSED_BG1);
            else if (Thread.NumberValue == 2)
                programConfig.Set(ConfigId.PAUSED_BG2);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (Thread != null)
                ParameterRules.Apply(NY9TParameterRules.IsThread(), Thread).PopulateTo(ec);
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.Step_Position_NotAvailalbe, "PauseD(n)");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // A null Thread emits 3, the same case in which collectInformation enabled all three
            // PAUSED flags.
            return new NyasmCommand("PauseD", Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue));
        }
    }
}
