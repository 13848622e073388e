/*
 * Handles a step that emits the `Px@n_1KHz` command for one output pin and a duration.
 * `collectInformation` runs first: it replaces `target` with the operand resolved by the operand
 * service and raises the `hasStop` and `has1KHz` program-config flags. `validate` then requires an
 * `out8` operand whose port and feet appear in the chip body's pin list, and a whole-second
 * `TimeInMs` up to 15000. `codegen` turns the pin and the milliseconds into the command's three
 * arguments. The step may not appear in subroutine or interrupt-routine paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Core;


namespace Quaneno.QCode.Compiler.NY45.Model.Steps {
    internal class StepSystemFunction1KHz : StepSystemFunction , IUsageRestrictedStep{


        public StepSystemFunction1KHz() {
          
        }

        private Operand target;

        public Operand Target {
            get { return target; }
            set { target = value; }
        }

        public Operand TimeInMs { get; set; }

        public override void collectInformation(IServiceProvider provider) {
            var opService = provider.GetService<IOperandService>();
            var cfgService = provider.GetService<IProgramConfig>();
            // Later stages read `Type`, `Location` and `PinValue` from this resolved operand, not
            // from the one set through `Target`.
            target = opService.findOperand(target);

            cfgService.hasStop = true;
            cfgService.has1KHz = true;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            var opService = provider.GetService<IOperandService>();
            
            var optService = provider.GetService<IOptionService>();
            var micron = optService.Body as IMicronMaskRom;

            opService.validateOperand(ec, target);

            if (target.Type !=  SymbolType.out8) {
                ec.Add(target.Location, QCodeErrorId.Out8PortRequired, SymbolType.out8.QcText());
            }
            else if(micron.Pins.Any(o=>o.Port == target.PinValue.Port && o.Feet == target.PinValue.Feet) == false) {
                ec.Add(target.Location, QCodeErrorId.PinIsNotSupportedForSinPlay, target.PinValue.ToString());
            }


            // Allowed values are 0, 1000, 2000 … 15000, which is 0 to 15 times 1000. A value such
            // as 2500 or 16000 fails, and the message quotes the range as "0 ~ 15s".
            ParameterRules.Apply(
                ParameterRules.Values(ParameterRules.OfType(SymbolType.number), Enumerable.Range(0, 16).Select(o => o * 1000), "0 ~ 15s")
                , TimeInMs).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            // Milliseconds become whole seconds for the command. For example, 3000 emits 3;
            // validate has already limited the value to exact multiples of 1000.
            return new NyasmCommand("Px@n_1KHz", CodegenHelper.AsExpression(target.PinValue.Port), CodegenHelper.AsExpression(target.PinValue.Feet), CodegenHelper.AsExpression(TimeInMs.NumberValue / 1000 ));
        }

        /// <summary>
        /// This step is rejected inside subroutines and interrupt routines.
        /// </summary>
        protected override IEnumerable<Quaneno.QCode.Compiler.PathType> ForbiddenPaths {
            get {
                return new PathType[] { PathType.Subroutine, PathType.InterruptRoutine };
            }
        }

    
    }
}
