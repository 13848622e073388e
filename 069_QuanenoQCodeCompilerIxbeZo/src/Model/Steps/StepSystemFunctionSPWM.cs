/*
 * Generates the StopPWM and WaitPN commands. They share the same target selection, validation and
 * parameter layout, and differ only in the macro name and in WaitPN recording the WAITPN program
 * config. Codegen chooses the target by priority: Pin, else Channel, else AllPio, else a fixed
 * default pair. Every command carries FBG followed by exactly two target parameters. Validation
 * needs the PWMOUT or PWMPLAY composite config, a Pin of Pio type that passes the io-expander
 * operand service, and a Channel within the supported PlayPWM channels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    //StopPWM
    internal class StepSystemFunctionStopPWM : StepSystemFunction, IPwmIoStep
    {
        /// <summary>
        /// Pin, Channel and AllPio are alternatives. Nothing stops several of them being set;
        /// codegen then uses only the first one present, in the order Pin, Channel, AllPio.
        /// </summary>
        public Operand Pin { get; set; }
        public Operand Channel { get; set; }
        public bool AllPio { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            // Only a pin goes through operand lookup; a channel is checked by rule alone in
            // validate.
            if (Pin != null)
            {
                provider.GetService<IOperandIncludeExpanderService>().FindOperand(Pin);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();
            // Either composite config satisfies this check. The error does not return early, so
            // the pin and channel checks still run.
            if (provider.GetService<IProgramConfigService>().IsAnySet(
                    CompositeConfigId.PWMOUT, CompositeConfigId.PWMPLAY) == false)
            {
                errors.Add(this.Location, QCodeErrorId.UnableToExecuteCommand, "PlayPWM / PWMOut");
            }

            if (Pin != null)
            {
                ParameterRules.Apply(
                    ParameterRules.OfType(SymbolType.Pio), Pin
                ).PopulateTo(errors);
                provider.GetService<IOperandIncludeExpanderService>().ValidateOperand(provider, Pin);
            }
            if (Channel != null)
            {
                // The channel is checked against Info's supported PlayPWM channel set, with
                // PlayPwmChannelsText passed along for the error.
                ParameterRules.Apply(
                    ParameterRules.IsChannel(Info.SupportedPlayPwmChannels, Info.PlayPwmChannelsText), Channel
                ).PopulateTo(errors);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            List<INyasmExpression> parameters = new List<INyasmExpression>();
            // FBG always comes first, ahead of the two target values.
            parameters.Add(FBG);
            if (Pin != null)
            {
                // check if io expander pin
                if (IoExpanderHelper.IsExpanderPin(Pin.PinValue))
                {
                    int index, pin, type;
                    // The expander index is looked up from the pin's port. The second value sent
                    // is the hardware PWM channel from GetHwPwmChannel, not the pin's feet.
                    provider.GetService<IIoExpanderService>().TryGetCodegenParam(Pin.PinValue.Port, out index, out type);
                    pin = IoExpanderHelper.GetHwPwmChannel(Pin.PinValue);
                    // Expander targets are sent as 16 plus the expander index; for example, index
                    // 1 is sent as 17.
                    parameters.Add(CodegenHelper.AsExpression(16 + index));
                    parameters.Add(CodegenHelper.AsExpression(pin));
                }
                else
                {
                    // Ordinary pins pass their port and feet directly.
                    parameters.Add(CodegenHelper.AsExpression(Pin.PinValue.Port));
                    parameters.Add(CodegenHelper.AsExpression(Pin.PinValue.Feet));
                }
            }
            else if (Channel != null)
            {
                // Channel numbers are 1-based in the source and sent 0-based, so channel 3 is sent
                // as 2; RamNoUsed fills the second slot.
                parameters.Add(CodegenHelper.AsExpression(Channel.NumberValue - 1));
                parameters.Add(FirmwareApi.RamNoUsed);
            }
            else if (AllPio)
            {
                // AllPio also fills the second slot with RamNoUsed.
                parameters.Add(FirmwareApi.AllPio);
                parameters.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                // PIO max
                parameters.Add(CodegenHelper.AsExpression(0xfff));
                // With no target set, validate raises no target error, and this fixed pair is
                // sent.
                parameters.Add(CodegenHelper.AsExpression(0));
            }
            //M_QCI_StopPWM pin,feet
            return new NyasmCommand("M_QCI_StopPWM", parameters);
        }

        /// <summary>
        /// The step is rejected in timer, RTC and external interrupt paths.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[]
                {
                    PathType.TimerAInterrupt,
                    PathType.TimerBInterrupt,
                    PathType.TimerCInterrupt,
                    PathType.TimerDInterrupt,
                    PathType.RtcInterrupt,
                    PathType.ExtInterrupt0,
                    PathType.ExtInterrupt1,
                    PathType.ExtInterrupt2,
                    PathType.ExtInterrupt3
                };
            }
        }
    }

    //WaitPN
    internal class StepSystemFunctionWaitPN : StepSystemFunction
    {
        public Operand Pin { get; set; }
        public Operand Channel { get; set; }
        public bool AllPio { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            // WAITPN is set for every WaitPN step, whatever its target.
            provider.GetService<IProgramConfigService>().Set(ConfigId.WAITPN);
            if (Pin != null)
            {
                provider.GetService<IOperandIncludeExpanderService>().FindOperand(Pin);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();
            // This is the same config requirement as StopPWM; the WAITPN flag set above does not
            // satisfy it.
            if (provider.GetService<IProgramConfigService>().IsAnySet(
                    CompositeConfigId.PWMOUT, CompositeConfigId.PWMPLAY) == false)
            {
                errors.Add(this.Location, QCodeErrorId.UnableToExecuteCommand, "PlayPWM / PWMOut");
            }

            if (Pin != null)
            {
                ParameterRules.Apply(
                    ParameterRules.OfType(SymbolType.Pio), Pin
                ).PopulateTo(errors);
                provider.GetService<IOperandIncludeExpanderService>().ValidateOperand(provider, Pin);
            }
            if (Channel != null)
            {
                ParameterRules.Apply(
                    ParameterRules.IsChannel(Info.SupportedPlayPwmChannels, Info.PlayPwmChannelsText), Channel
                ).PopulateTo(errors);
            }
        }

        /// <summary>
        /// The parameter layout is identical to StopPWM: FBG, then two target values chosen by the
        /// same priority.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            List<INyasmExpression> parameters = new List<INyasmExpression>();
            parameters.Add(FBG);
            if (Pin != null)
            {
                // check if io expander pin
                if (IoExpanderHelper.IsExpanderPin(Pin.PinValue))
                {
                    int index, pin, type;
                    provider.GetService<IIoExpanderService>().TryGetCodegenParam(Pin.PinValue.Port, out index, out type);
                    pin = IoExpanderHelper.GetHwPwmChannel(Pin.PinValue);
                    parameters.Add(CodegenHelper.AsExpression(16 + index));
                    parameters.Add(CodegenHelper.AsExpression(pin));
                }
                else
                {
                    parameters.Add(CodegenHelper.AsExpression(Pin.PinValue.Port));
                    parameters.Add(CodegenHelper.AsExpression(Pin.PinValue.Feet));
                }
            }
            else if (Channel != null)
            {
                parameters.Add(CodegenHelper.AsExpression(Channel.NumberValue - 1));
                parameters.Add(FirmwareApi.RamNoUsed);
            }
            else if (AllPio)
            {
                parameters.Add(FirmwareApi.AllPio);
                parameters.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                // PIO max
                parameters.Add(CodegenHelper.AsExpression(0xfff));
                parameters.Add(CodegenHelper.AsExpression(0));
            }
            //M_QCI_WaitPN pin,feet
            return new NyasmCommand("M_QCI_WaitPN", parameters);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[]
                {
                    PathType.TimerAInterrupt,
                    PathType.TimerBInterrupt,
                    PathType.TimerCInterrupt,
                    PathType.TimerDInterrupt,
                    PathType.RtcInterrupt,
                    PathType.ExtInterrupt0,
                    PathType.ExtInterrupt1,
                    PathType.ExtInterrupt2,
                    PathType.ExtInterrupt3
                };
            }
        }
    }
}
