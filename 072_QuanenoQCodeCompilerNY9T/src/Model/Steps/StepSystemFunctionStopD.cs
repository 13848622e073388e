/*
 * Handles a StopD step with an optional thread operand. collectInformation enables the STOPD flag
 * for the selected thread, or for all three threads when the operand is absent. validate applies
 * the thread rule and rejects interrupts. codegen emits StopD with the thread number, or 3.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepSystemFunctionStopD : StepSystemFunction
    {
        protected override IEnumerable<PathType> ForbiddenPaths =>
            new PathType[] { PathType.False, PathType.True, PathType.Macro, PathType.CoTrue, PathType.CoFalse };

        public NY9TOperand Thread { get; set; }
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            // With no operand the step applies to every thread, so all three flags are set before
            // returning.
            if (Thread == null)
            {
                programConfig.Set(ConfigId.STOPD_FG);
                programConfig.Set(ConfigId.STOPD_BG1);
                programConfig.Set(ConfigId.STOPD_BG2);
                return;
            }
            // The switch maps 0 to FG, 1 to BG1 and 2 to BG2; a number outside 0 to 2 matches no
            // case and sets nothing.
            switch (Thread.NumberValue)
            {
                case 0:
                    programConfig.Set(ConfigId.STOPD_FG); break;
                case 1:
                    programConfig.Set(ConfigId.STOPD_BG1); break;
                case 2:
                    programConfig.Set(ConfigId.STOPD_BG2); break;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (Thread != null)
                ParameterRules.Apply(NY9TParameterRules.IsThread(), Thread).PopulateTo(ec);
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.Step_Position_NotAvailalbe, "StopD(n)");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("StopD", Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue));
        }
    }
}
