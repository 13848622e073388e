/*
 * Compiles a step that drives a 1 kHz output on a pin for a whole number of seconds.
 * collectInformation looks up the target operand and sets the STOP and USE_1KHZ program config
 * flags. validate checks the operand, then checks that it is a pin listed in the mask ROM's Pins,
 * then checks that the time is one of the allowed millisecond values. codegen emits Output1KHz
 * with the port, the pin and the time converted to seconds.
 */
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Validators;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunction1KHz : StepSystemFunction, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }

        private Operand target;
        public Operand Target {
            get { return target;}
            set { target = value; }
        }
        /// <summary>
        /// Time in milliseconds; validation accepts only whole multiples of 1000 from 0 to 15000.
        /// </summary>
        public Operand TimeInMs { get; set; }
        public override void collectInformation(IServiceProvider provider) {
            var operands = provider.GetService<IOperandService>();
            var config = provider.GetService<IProgramConfigService>();
            operands.FindOperand(target);
            config.Set(ConfigId.STOP);
            config.Set(ConfigId.USE_1KHZ);
        }

        public override void validate(IServiceProvider provider) {
            var errors = provider.GetService<IErrorCollect>();

            var operands = provider.GetService<IOperandService>();
            operands.ValidateOperand(provider, target);

            var options = provider.GetService<IOptionService>();
            // The option body is read as an IMicronMaskRom so that its pin list can be searched.
            var mask = options.Body as IMicronMaskRom;

            // A target that is not a pin gets one error and skips the pin lookup. A pin that
            // matches no mask pin on both Port and Feet gets the output-pin error.
            if (target.Type != SymbolType.Pin) {
                errors.Add(target.Location,
                    QCodeErrorId.NoSwitchableRegister,
                    SymbolType.Pin.QcText()
                );
            }else if (!mask.Pins.Any(o =>
                o.Port == target.PinValue.Port &&
                o.Feet == target.PinValue.Feet
            )) {
                errors.Add(target.Location,
                    QCodeErrorId.IllegalPin_OutputPin,
                    target.PinValue.ToString()
                );
            }
            // Range(0, 16) times 1000 gives the 16 values 0, 1000, ..., 15000, and the message
            // text shows them as 0 ~ 15s.
            ParameterRules.Apply(
                ParameterRules.Values(
                    ParameterRules.OfType(SymbolType.Number),
                    Enumerable
                        .Range(0, 16)
                        .Select(o => o * 1000)
                    ,
                    "0 ~ 15s"
                ),
                TimeInMs
            ).PopulateTo(errors);
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            // Seconds come from integer division, so a TimeInMs of 3000 is passed as 3. Values
            // that pass validation are exact multiples of 1000, so nothing is dropped.
            return
                    new NyasmCommand(FirmwareApi.Output1KHz
                        /* ENY_Port*         */ , CodegenHelper.AsExpression(target.PinValue.Port)
                        /* ENY_Pin*          */ , CodegenHelper.AsExpression(target.PinValue.Feet)
                        /* dw_On12.8msUnit_s */ , CodegenHelper.AsExpression(TimeInMs.NumberValue / 1000)
                    );
        }

        protected override System.Collections.Generic.IEnumerable<PathType> ForbiddenInPaths {
            get {
                return forbiddenPathFor.StopPwm;
            }
        }
    }
}
