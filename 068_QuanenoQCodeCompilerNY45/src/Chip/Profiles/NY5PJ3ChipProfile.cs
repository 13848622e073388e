/*
 * Builds the config block for a chip with ports P0 to P5 by writing option values and per-pin
 * settings onto the NY5MaskRom held in the program's option body. Chip-wide fields are copied
 * first. Then, for each of the 24 port and foot positions, the program pin's mode and sub-modes
 * pick the mask pin's type, pull, sink and initial level. The mask is changed in place and handed
 * to ConfigBlockConverter.ConvertFrom. Pin handling is the same as in NY5PJ2ChipProfile and
 * NY5PC60ChipProfile, so IRTX starts High with an active carrier and SystemClock pins get no
 * setting.
 */
namespace Quaneno.QCode.Compiler.NY45.Chip.Profiles {
    using System;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.NY45.Model;
    using Quaneno.QCode;
    internal class NY5PJ3ChipProfile : ChipProfile {

        internal override ConfigBlockConvertResult GenerateOption(QCodeProgramOld prog) {
            // If the option body is not an NY5MaskRom this is null, and the next line throws
            // NullReferenceException.
            var maskrom = (prog.Option.Body as NY5MaskRom);
            maskrom.IrCarry=(IrCarry)prog.Option.IrActive;
            maskrom.IrFreq=(IrFreq)prog.Option.IrFreq;
            // Enable if the program has a pause-down or a resume-up, and Disable otherwise.
            maskrom.PauseResume=prog.hasPauseDown || prog.hasResumeUp?OptionSwitch.Enable:OptionSwitch.Disable;
            maskrom.PullHighR=(PullHighR)prog.IOPinMapping.PullHighResistor;
            maskrom.PwmCurrent=(PwmCurrent)prog.Option.GetValue(Quaneno.QCode.Compiler.OptionId.PWMCURRENT);
            maskrom.SystemClock=(SystemClock)prog.Option.Clock;
            maskrom.Vdd=(VddVoltage)prog.Option.Voltage;
            // Every underlying enum value from P0 to P5 is visited, giving 6 ports × 4 feet = 24
            // pins.
            for (MicronPort port = MicronPort.P0; port <= MicronPort.P5; port++)
                for (int feet = 0; feet < 4; feet++) {
                    var pin = prog.getIOPin(port, feet);
                    // The cast throws InvalidCastException when GetPin returns another pin class.
                    var maskpin = ((NY5MicronPin)(maskrom.GetPin(port, feet)));
                    // Fields a branch leaves out, and pins whose mode no branch matches, keep
                    // their existing mask values.
                    if (pin.Mode == PinMode.Input){
                        if (pin.InputMode == PinInputMode.PullUp || pin.InputMode == PinInputMode.PullHigh){
                            maskpin.Type=MicronPinType.Input;
                            maskpin.InputType=MicronPinInputType.PullUp;
                        }else if (pin.InputMode == PinInputMode.Float){
                            maskpin.Type=MicronPinType.Input;
                            maskpin.InputType=MicronPinInputType.Float;
                        }else if (pin.InputMode == PinInputMode.DynamicPull) {
                            maskpin.Type = MicronPinType.IOpin;
                            maskpin.InputType = MicronPinInputType.Float;
                            if (pin.OutputMode == PinOutputMode.Strong) {
                                maskpin.LargeSink = OptionSwitch.Enable;
                            }else {
                                maskpin.LargeSink=OptionSwitch.Disable;
                            }
                        } else if (pin.InputMode == PinInputMode.InputPullUp) {
                            maskpin.Type = MicronPinType.IOpin;
                            maskpin.InputType=MicronPinInputType.PullUp;
                            if (pin.OutputMode==PinOutputMode.Strong){
                                maskpin.LargeSink=OptionSwitch.Enable;
                            }else {
                                maskpin.LargeSink=OptionSwitch.Disable;
                            }
                        }else{
                            maskpin.Type=MicronPinType.Input;
                            maskpin.InputType = MicronPinInputType.Float;
                        }
                    }else if (pin.Mode == PinMode.Output){
                        if (pin.OutputMode == PinOutputMode.NoPull) {
                            maskpin.Type = MicronPinType.IOpin;
                            maskpin.InputType = MicronPinInputType.Float;
                        }else {
                            // Type is Output for every non-NoPull output. OutputInitial is copied
                            // only for High or Low, and LargeSink follows whether the mode is
                            // Strong.
                            maskpin.Type=MicronPinType.Output;
                            if (pin.OutputInitState==OutputInitial.High){
                                maskpin.OutputInitial=OutputInitial.High;
                            }else if (pin.OutputInitState==OutputInitial.Low){
                                maskpin.OutputInitial=OutputInitial.Low;
                            }
                            if (pin.OutputMode==PinOutputMode.Strong){
                                maskpin.LargeSink=OptionSwitch.Enable;
                            }else {
                                maskpin.LargeSink = OptionSwitch.Disable;
                            }
                        }
                    }else if (pin.Mode == PinMode.RESET) {
                        // The option value must unbox to ResetMode, and only Disable leaves the
                        // reset pin floating.
                        var m = (ResetMode)prog.Option.GetValue(OptionId.Reset_Function);
                        maskpin.Type=MicronPinType.RESET;
                        if (m == ResetMode.Disable){
                            maskpin.InputType=MicronPinInputType.Float;
                        }else {
                            maskpin.InputType=MicronPinInputType.PullUp;
                        }
                    }else if (pin.Mode == PinMode.VDDAudio || pin.Mode==PinMode.VDD) {
                        maskpin.Type=MicronPinType.Input;
                        maskpin.InputType=MicronPinInputType.Float;
                    }else if (pin.Mode == PinMode.IRTX) {
                        maskpin.Type=MicronPinType.IRTX ;
                        // IrActive equal to Enable starts the IRTX pin High and Disable starts it
                        // Low, while any other value leaves OutputInitial unchanged.
                        if (IrCarry.Enable.Equals(prog.Option.IrActive)){
                            maskpin.OutputInitial = OutputInitial.High;
                        }else if (IrCarry.Disable.Equals(prog.Option.IrActive)){
                            maskpin.OutputInitial = OutputInitial.Low;
                        }
                    }else if (pin.Mode == PinMode.PWM || pin.Mode==PinMode.ADC){
                        maskpin.Type=MicronPinType.Input;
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
