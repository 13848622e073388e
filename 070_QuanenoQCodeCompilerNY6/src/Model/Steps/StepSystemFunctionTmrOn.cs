/*
 * Enables the timer. During collection it marks TIMER in the program config, which the timer-off
 * and timer-read steps later require. validate rejects the step when COUNTER is set and checks the
 * period. codegen emits M_QCI_TmrEn with the constant 0 and the period value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionTmrOn : StepSystemFunction
    {
        /// <summary>
        /// The timer period in microseconds; its value is sent to the command unchanged.
        /// </summary>
        public NumberModel TimeInUs { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfigService>();

            // use timer
            pc.Set(ConfigId.TIMER);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();
            var config = provider.GetService<IProgramConfigService>();

            if(config.IsAnySet(ConfigId.COUNTER))
                ec.Add(Location, QCodeErrorId.CNT001);

            // Wraps TimeInUs in a single literal Operand carrying its location so the generic
            // parameter rules can check it. It must be exactly one number literal within
            // 1000–4000, so a value of 500 or 5000 is reported at TimeInUs.Location with the "1ms
            // ~ 4ms" hint.
            ParameterRules
                .Range(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.NumberLiteral)), 1000, 4000, "1ms ~ 4ms")
                .Apply(new[] {new Operand(TimeInUs.Value) {Location = TimeInUs.Location}})
                .PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The first argument is always 0; the second is the raw period, for example 2000 for 2
            // ms.
            return new NyasmCommand("M_QCI_TmrEn", 0.AsExpression(), TimeInUs.Value.AsExpression());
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
