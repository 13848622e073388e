/*
 * Copies the program's IR, pause/resume, pull-high resistor, PWM current, clock and supply voltage
 * options onto the NY5MaskRom in the option body. It then sets up every mask pin on ports P0 to P4
 * from the program's pin at the same port and foot. The mask is modified in place and finally
 * passed to ConfigBlockConverter.ConvertFrom, whose result is returned. NY5C640ChipProfile derives
 * from this class and overrides GenerateOption.
 */
namespace Quaneno.QCode.Compiler.NY45.Chip.Profiles {
    using System;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.NY45.Model;
    using Quaneno.QCode;

    /// <summary>
    /// Covers ports P0 to P4, so 5 ports × 4 feet = 20 pins are configured.
    /// </summary>
    internal class NY5CChipProfile : ChipProfile {

        internal override ConfigBlockConvertResult GenerateOption(QCodeProgramOld prog) {
            // A body that is not an NY5MaskRom becomes null here, and the following assignment
            // throws NullReferenceException.
            var maskrom = (prog.Option.Body as NY5MaskRom);
            maskrom.IrFreq = (IrFreq)prog.Option.IrFreq;
            maskrom.IrCarry=(IrCarry)prog.Option.IrActive;
            // PauseResume is Enable if either hasPauseDown or hasResumeUp is set.
            maskrom.PauseResume=prog.hasPauseDown || prog.hasResumeUp?OptionSwitch.Enable:OptionSwitch.Disable;
            maskrom.PullHighR=(PullHighR)prog.IOPinMapping.PullHighResistor;
            maskrom.PwmCurrent=(PwmCurrent)prog.Option.GetValue(Quaneno.QCode.Compiler.OptionId.PWMCURRENT);
            maskrom.SystemClock=(SystemClock)prog.Option.Clock;
            maskrom.Vdd=(VddVoltage)prog.Option.Voltage;
            for (MicronPort port = MicronPort.P0; port <= MicronPort.P4; port++)
                for (int feet = 0; feet < 4; feet++) {
                    var pin = prog.getIOPin(port, feet);
                    // First throws InvalidOperationException if the mask lacks this port and foot,
                    // and a pin of a different class yields null through as.
                    var maskpin = (maskrom.Pins.First(p => p.Port == port && p.Feet == feet)) as NY5MicronPin;
                    // Fields a branch does not write, and pins whose mode no branch handles, keep
                    // the values the mask already had.
                    if (pin.Mode == PinMode.Input){
                        maskpin.Type=MicronPinType.Input;
                        if (pin.InputMode == PinInputMode.PullUp || pin.InputMode == PinInputMode.PullHigh){
                            maskpin.InputType = MicronPinInputType.PullUp;
                        }else if (pin.InputMode == PinInputMode.Float){
                            maskpin.InputType=MicronPinInputType.Float;
                        }else if (pin.InputMode == PinInputMode.DynamicPull) {
                            // DynamicPull and InputPullUp replace the Input type set above with
                            // IOpin and take LargeSink from whether the output mode is Strong.
                            maskpin.Type = MicronPinType.IOpin;
                            maskpin.InputType = MicronPinInputType.Float;
                            if (pin.OutputMode == PinOutputMode.Strong) {
                                maskpin.LargeSink = OptionSwitch.Enable;
                            }else{
                                maskpin.LargeSink=OptionSwitch.Disable;
                            }
                        } else if (pin.InputMode == PinInputMode.InputPullUp) {
                            maskpin.Type = MicronPinType.IOpin;
                            maskpin.InputType=MicronPinInputType.PullUp;
                            if (pin.OutputMode == PinOutputMode.Strong) {
                                maskpin.LargeSink = OptionSwitch.Enable;
                            }else{
                                maskpin.LargeSink=OptionSwitch.Disable;
                            }
                        }else{
                            maskpin.Type=MicronPinType.Input;
                            maskpin.InputType=MicronPinInputType.Float;
                        }
                    }else if (pin.Mode == PinMode.Output){
                        // NoPull outputs become floating IO pins with no initial level or sink
                        // setting.
                        if (pin.OutputMode == PinOutputMode.NoPull) {
                            maskpin.Type = MicronPinType.IOpin;
                            maskpin.InputType = MicronPinInputType.Float;
                        }else {
                            // Type becomes Output only for a High or Low initial state. Any other
                            // state leaves the earlier type, though LargeSink below is still
                            // written.
                            if (pin.OutputInitState == OutputInitial.High) {
                                maskpin.Type = MicronPinType.Output;
                                maskpin.OutputInitial=OutputInitial.High;
                            }else if (pin.OutputInitState==OutputInitial.Low) {
                                maskpin.Type = MicronPinType.Output;
                                maskpin.OutputInitial=OutputInitial.Low;
                            }
                            if (pin.OutputMode==PinOutputMode.Strong){
                                maskpin.LargeSink=OptionSwitch.Enable;
                            }else{
                                maskpin.LargeSink=OptionSwitch.Disable;
                            }
                        }
                    }else if (pin.Mode == PinMode.RESET) {
                        // The option value is unboxed to ResetMode, so it must hold a ResetMode or
                        // its underlying integer type, or the cast throws.
                        var m = (ResetMode)prog.Option.GetValue(OptionId.Reset_Function);
                        maskpin.Type=MicronPinType.RESET;
                        if (m == ResetMode.Disable) {
                            maskpin.InputType=MicronPinInputType.Float;
                        }else {
                            maskpin.InputType=MicronPinInputType.PullUp;
                        }
                    }else if (pin.Mode == PinMode.SystemClock) {
                        maskpin.Type=MicronPinType.OSC1;
                    }else if (pin.Mode == PinMode.VDDAudio || pin.Mode==PinMode.VDD) {
                        maskpin.Type=MicronPinType.Input;
                        maskpin.InputType=MicronPinInputType.Float;
                    }else if (pin.Mode == PinMode.IRTX) {
                        // An enabled IR carrier gives the IRTX pin an initial Low and a disabled
                        // one High, and otherwise OutputInitial stays as it was.
                        maskpin.Type=MicronPinType.IRTX;
                        if (IrCarry.Enable.Equals(prog.Option.IrActive)) {
                            maskpin.OutputInitial = OutputInitial.Low;
                        }else if (IrCarry.Disable.Equals(prog.Option.IrActive)) {
                            maskpin.OutputInitial = OutputInitial.High;
                        }
                    }else if (pin.Mode == PinMode.PWM || pin.Mode==PinMode.ADC){
                        maskpin.Type=MicronPinType.Input;
                        // PWM and ADC pins are written as pulled-up inputs.
                        maskpin.InputType=MicronPinInputType.PullUp;
                    }else if (pin.Mode == PinMode.NC) {
                        maskpin.Type=MicronPinType.Output;
                        maskpin.OutputInitial=OutputInitial.High;
                    }
                }
            return ConfigBlockConverter.ConvertFrom(maskrom);
        }
    }
}
