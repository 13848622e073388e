/*
 * Handles a BreakFG step. collectInformation records in the shared program config that BREAK_FG is
 * used, and sets the stop flag for each thread that this step or its enclosing subroutine can run
 * in. validate rejects the step inside an interrupt or in the foreground thread itself. codegen
 * emits a single Break_FG command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepBreakFG : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            programConfig.Set(ConfigId.BREAK_FG);
            // A subroutine can be called from several threads, so each thread that uses it gets
            // its stop flag. The step's own thread is flagged below as well.
            if (InSubroutine)
            {
                if (Subroutine.UsedInFg) programConfig.Set(ConfigId.STOPD_FG);
                if (Subroutine.UsedInBg1) programConfig.Set(ConfigId.STOPD_BG1);
                if (Subroutine.UsedInBg2) programConfig.Set(ConfigId.STOPD_BG2);
            }
            if (IsFg) programConfig.Set(ConfigId.STOPD_FG);
            if (IsBg1) programConfig.Set(ConfigId.STOPD_BG1);
            if (IsBg2) programConfig.Set(ConfigId.STOPD_BG2);
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.Step_Position_NotAvailalbe, "BreakFG");
            }
            if (IsFg)
            {
                ec.Add(Location, QCodeErrorId.BreakFG_InFG, Name);
            }

        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("Break_FG");
        }
    }
}
