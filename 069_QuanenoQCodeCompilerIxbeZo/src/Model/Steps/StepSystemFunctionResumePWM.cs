/*
 * Compiles a resume-PWM step into an M_QCI_ResumePWM command that always has two arguments. The
 * target is the pin if given, else a channel, else all PIO, else a fixed pair of constants.
 * validate requires a PWM output or PlayPWM configuration and checks whichever of pin or channel
 * is set. collectInformation only resolves the pin, so validate and codegen see its resolved form.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using Quaneno.QCode.Compiler.Validators;

    /// <summary>
    /// ResumePWM instruction
    /// </summary>
    internal class StepSystemFunctionResumePWM : StepSystemFunction, IPwmIoStep
    {
        public Operand Pin { get; set; }

        public Operand Channel { get; set; }

        public bool AllPio { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            if (this.Pin != default(Operand))
            {
                provider.GetService<IOperandIncludeExpanderService>().FindOperand(this.Pin);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();
            var progConfig = provider.GetService<IProgramConfigService>();
           
            // Either configuration satisfies this check. With neither set, ConfigurationRequired
            // is reported and the other checks still run.
            if (!progConfig.IsAnySet(CompositeConfigId.PWMOUT, CompositeConfigId.PWMPLAY))
            {
                errors.Add(this.Location, QCodeErrorId.ConfigurationRequired, "PlayPWM / PWMOut");
            }

            if (this.Pin != default(Operand))
            {
                ParameterRules.Apply(ParameterRules.OfType(SymbolType.InstructioInputOutputDeclare), this.Pin).PopulateTo(errors);
                provider.GetService<IOperandIncludeExpanderService>().ValidateOperand(provider, this.Pin);
            }

            if (this.Channel != default(Operand))
            {
                // The channel must be one of Info.SupportedPlayPwmChannels.
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedPlayPwmChannels, Info.PlayPwmChannelsText), this.Channel).PopulateTo(errors);
            }
        }

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            var codegen = new List<INyasmExpression>();

            if (this.Pin != default(Operand))
            {
                // Expander pins are addressed by 16 plus the bus id and the hardware channel;
                // other pins by port and feet.
                if (IoExpanderHelper.IsExpanderPin(this.Pin.PinValue))
                {
                    int busId, devAddr;
                    provider.GetService<IIoExpanderService>().TryGetCodegenParam(this.Pin.PinValue.Port, out busId, out devAddr);
                    var channel = IoExpanderHelper.GetHwPwmChannel(this.Pin.PinValue);
                    codegen.Add(CodegenHelper.AsExpression(16 + busId));
                    codegen.Add(CodegenHelper.AsExpression(channel));
                }
                else
                {
                    codegen.Add(CodegenHelper.AsExpression(this.Pin.PinValue.Port));
                    codegen.Add(CodegenHelper.AsExpression(this.Pin.PinValue.Feet));
                }
            }
            else if (this.Channel != default(Operand))
            {
                // The channel is emitted one lower, so channel 3 becomes 2; the second argument is
                // FirmwareApi.RamNoUsed.
                codegen.Add(CodegenHelper.AsExpression(this.Channel.NumberValue - 1));
                codegen.Add(FirmwareApi.RamNoUsed);
            }
            else if (this.AllPio)
            {
                /* all Pio. */
                codegen.Add(FirmwareApi.AllPio);
                codegen.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                /* legacy mode.*/
                codegen.Add(CodegenHelper.AsExpression(0xFFF));
                // These constants are emitted only when no pin, channel or AllPio is given.
                codegen.Add(CodegenHelper.AsExpression(0x00));
            }

            return new NyasmCommand("M_QCI_ResumePWM", codegen);

        }

        /// <summary>
        /// Rebuilt on each read, with the same nine forbidden paths as the other PWM steps.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new List<PathType>
                    {
                        PathType.Bg1TimerEvent,
                        PathType.Bg1MsgEvent,
                        PathType.Bg2TimerEvent,
                        PathType.Bg2MsgEvent,
                        PathType.BgTimerEventCompat,
                        PathType.KeyResponse,
                        PathType.VoiceResponse,
                        PathType.ExtInputResponse,
                        PathType.SerialResponse
                    };
            }
        }
    }
}
