/*
 * Validates and emits a timer-disable command with no arguments; collectInformation does nothing.
 * Validation reports CNT001 when the COUNTER config is set, and FUN013 naming "TMR_On" when the
 * TIMER config is not.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionTmrOff : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {

        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();
            var config = provider.GetService<IProgramConfigService>();

            // Any COUNTER setting in the program config rejects this step at its own location.
            if (config.IsAnySet(ConfigId.COUNTER))
                ec.Add(Location, QCodeErrorId.CNT001);

            // TIMER is set by StepSystemFunctionTmrOn.collectInformation, so this check only
            // passes if that ran for some step before this validate.
            if (!config.IsAnySet(ConfigId.TIMER))
                ec.Add(Location, QCodeErrorId.FUN013, "TMR_On");
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The command carries no arguments, so nothing about the timer's earlier settings is
            // passed back.
            return new NyasmCommand("M_QCI_TmrDis");
        }

        protected override IEnumerable<Quaneno.QCode.Compiler.PathType> ForbiddenInPaths
        {
            get
            {
                return new[]
                {
                    QCode.Compiler.PathType.TimerIn,
                    QCode.Compiler.PathType.CounterIn,
                    QCode.Compiler.PathType.BasicInterrupt,
                    QCode.Compiler.PathType.ExtendedInterrupt,
                    QCode.Compiler.PathType.SleepIn,
                    QCode.Compiler.PathType.WakeupIn,
                    QCode.Compiler.PathType.UartIn,
                    QCode.Compiler.PathType.UartOut,
                };
            }
        }
    }
}
