/*
 * Reads the timer into a list of destination registers. Operands are appended through
 * AddLowerOperand and registered with the operand service during collection. validate requires the
 * TIMER config to be set and COUNTER not to be set, and each operand to be a 16- or 24-bit
 * register under a bit-width rule of 8. codegen emits M_QCI_TmrRead with page/name pairs in the
 * order the operands were added.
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
    class StepSystemFunctionTmrRead : StepSystemFunction
    {
        /// <summary>
        /// The order of AddLowerOperand calls is the order of the arguments in the generated
        /// command.
        /// </summary>
        List<Operand> ops = new List<Operand>();

        public void AddLowerOperand(Operand op)
        {
            ops.Add(op);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var os = provider.GetService<IOperandService>();

            ops.ForEach(o => os.FindOperand(o));
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            var os = provider.GetService<IOptionService>();

            if (config.IsAnySet(ConfigId.COUNTER))
                ec.Add(Location, QCodeErrorId.CNT001);

            // TIMER is only set by the timer-on step's collectInformation, so reading without one
            // reports FUN013 naming "TMR_On".
            if (!config.IsAnySet(ConfigId.TIMER))
                ec.Add(Location, QCodeErrorId.FUN013, "TMR_On");

            // Every operand must be a Register16 or Register24, checked together with a bit-width
            // rule parameterised by 8; all failures are written into ec.
            ParameterRules
                .Bitwidth(ParameterRules.OfType(SymbolType.Register16, SymbolType.Register24), 8)
                .Apply(ops)
                .PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registers = provider.GetService<IRegisterService>();

            var args = new List<INyasmExpression>();

            // A 16-bit register adds its page and its name. A 24-bit register named R adds four
            // arguments: the page of Rl, then Rl, then the page of Rh, then Rh. Operands of any
            // other type add nothing.
            ops.ForEach(o =>
            {
                if (o.Type == SymbolType.Register16)
                {
                    var r = registers.GetRegisterByName(o.RegisterValue);
                    args.Add(r.Page.AsExpression());
                    args.Add(o.RegisterValue.AsExpression());
                }
                else if (o.Type == SymbolType.Register24)
                {
                    var l = registers.GetRegisterByName(o.RegisterValue + "l");
                    var h = registers.GetRegisterByName(o.RegisterValue + "h");
                    args.Add(l.Page.AsExpression());
                    args.Add((o.RegisterValue + "l").AsExpression());
                    args.Add(h.Page.AsExpression());
                    args.Add((o.RegisterValue + "h").AsExpression());
                }
            });
            return new NyasmCommand("M_QCI_TmrRead", args);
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
