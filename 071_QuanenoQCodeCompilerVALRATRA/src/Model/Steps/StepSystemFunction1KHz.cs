/*
 * Models a step that drives a pin output by emitting one M_QCI_PxbOut1K command with the pin's
 * port, its Feet number and a time in whole seconds. During collectInformation it swaps Target for
 * the operand the operand service returns, and marks STOP and USE_1KHZ in the program
 * configuration. validate and codegen then read that stored operand. validate requires Target to
 * be a PIN_VALUE and TimeInMs to be a NUMBER from a fixed list of millisecond values.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunction1KHz : StepSystemFunction
    {
        private Operand target;

        public StepSystemFunction1KHz()
        {
        }

        public Operand Target
        {
            get { return target; }
            set { target = value; }
        }

        public Operand TimeInMs { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            Services.IOperandService opserv = provider.GetService<Services.IOperandService>();
            Services.IProgramConfig configserv = provider.GetService<Services.IProgramConfig>();

            // The looked-up operand overwrites the field, so validate and codegen work on the
            // resolved operand rather than the one assigned through Target.
            target = opserv.findOperand(target);

            configserv.Set(ConfigId.STOP);
            configserv.Set(ConfigId.USE_1KHZ);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            Services.IOptionService optserv = provider.GetService<Services.IOptionService>();
            Services.IOperandService opserv = provider.GetService<Services.IOperandService>();

            opserv.validateOperand(ec, target);

            ParameterRules.Apply(ParameterRules.OfType(SymbolType.PIN_VALUE), target).PopulateTo(ec);
            // Enumerable.Range(0, 16) scaled by 1000 gives the 16 allowed values 0, 1000, ...,
            // 15000, so 3000 passes while 2500 or 16000 is rejected.
            ParameterRules.Apply(ParameterRules.Values(ParameterRules.OfType(SymbolType.NUMBER), Enumerable.Range(0, 16).Select(o => o * 1000), "0 ~ 15s"), TimeInMs).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // TimeInMs is divided by 1000 with integer division, so a validated 3000 becomes the
            // seconds argument 3.
            return new NyasmCommand("M_QCI_PxbOut1K", new NyasmIdentifierExpression(target.PinValue.Port.ToString()), new NyasmNumberExpression(target.PinValue.Feet), new NyasmNumberExpression(TimeInMs.NumberValue / 1000));
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.COMMON_INTERRUPT, PathType.COMBO_INTERRUPT, PathType.TIMER0_INTERRUPT,
                    PathType.TIMER1_INTERRUPT, PathType.XBUS_INTERRUPT, PathType.RTI_INTERRUPT };
            }
        }
    }
}
