/*
 * Handles a WaitDN step with an optional thread operand. collectInformation sets the WAITD_N flag
 * for the thread the step runs in and for the threads of an enclosing subroutine, plus ALL_WAITD_N
 * when no thread is named. validate checks the operand and rejects interrupts. codegen picks a
 * thread-specific WaitDN command and passes the thread number, or 3 when none is given.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepSystemFunctionWaitDN : StepSystemFunction
    {
        public NY9TOperand Thread { get; set; }

        protected override IEnumerable<PathType> ForbiddenPaths =>
            new PathType[] { PathType.False, PathType.True, PathType.Macro, PathType.CoTrue, PathType.CoFalse };

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            if (InSubroutine)
            {
                var subroutine = Subroutine;
                if (subroutine.UsedInBg1)
                    programConfig.Set(ConfigId.BG1_WAITD_N);
                if (subroutine.UsedInBg2)
                    programConfig.Set(ConfigId.BG2_WAITD_N);
                else
                    programConfig.Set(ConfigId.FG_WAITD_N);
            }

            if (IsFg) programConfig.Set(ConfigId.FG_WAITD_N);
            if (IsBg1) programConfig.Set(ConfigId.BG1_WAITD_N);
            if (IsBg2) programConfig.Set(ConfigId.BG2_WAITD_N);
            // ALL_WAITD_N depends only on the missing operand, not on which thread the step runs
            // in.
            if (Thread == null) programConfig.Set(ConfigId.ALL_WAITD_N);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (Thread != null)
                ParameterRules.Apply(NY9TParameterRules.IsThread(), Thread).PopulateTo(ec);
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.Step_Position_NotAvailalbe, "WaitDN(n)");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Example: WaitDN(1) in BG2 emits BG2_WaitDN 1, and WaitDN with no operand in FG emits
            // FG_WaitDN 3.
            int thread = Thread == null ? 3 : Thread.NumberValue;
            // Any step not in BG1 or BG2, including one in FG, falls through to FG_WaitDN.
            if (IsBg1)
            {
                return new NyasmCommand("BG1_WaitDN", CodegenHelper.AsExpression(thread));
            }
            if (IsBg2)
            {
                return new NyasmCommand("BG2_WaitDN", CodegenHelper.AsExpression(thread));
            }
            else
            {
                return new NyasmCommand("FG_WaitDN", CodegenHelper.AsExpression(thread));
            }
        }
    }
}
