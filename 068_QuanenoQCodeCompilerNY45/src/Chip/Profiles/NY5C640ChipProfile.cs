/*
 * Writes chip-wide options and a per-pin setup for ports P0 to P5 onto the NY5MaskRom held in the
 * program's option body, then converts that mask into the returned config block. GenerateOption
 * overrides the NY5CChipProfile version, which covers only P0 to P4, tests the reset option
 * through a cast, and sets the Output type only for a High or Low initial state. For each port and
 * foot, the program pin's mode and sub-modes choose the type, pull, sink and initial level written
 * onto the matching mask pin. The mask is changed in place before conversion.
 */
namespace Quaneno.QCode.Compiler.NY45.Chip.Profiles {
    using System;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.NY45.Model;
    using Quaneno.QCode;
    internal class NY5C640ChipProfile : NY5CChipProfile {

        internal override ConfigBlockConvertResult GenerateOption(QCodeProgramOld prog) {
            // Body must be an NY5MaskRom, because the as cast gives null for anything else and the
            // next line then throws NullReferenceException.
            var maskrom = (prog.Option.Body as NY5MaskRom);
            maskrom.IrCarry=(IrCarry) prog.Option.IrActive;
            maskrom.IrFreq=(IrFreq) prog.Option.IrFreq;
            // Enabled when the program has a pause-down or a resume-up, and disabled only when it
            // has neither.
            maskrom.PauseResume=prog.hasPauseDown || prog.hasResumeUp?OptionSwitch.Enable:OptionSwitch.Disable;
            maskrom.PullHighR=(PullHighR)prog.IOPinMapping.PullHighResistor;
            maskrom.PwmCurrent=(PwmCurrent)prog.Option.GetValue(Quaneno.QCode.Compiler.OptionId.PWMCURRENT);
            maskrom.SystemClock=(SystemClock)prog.Option.Clock;
            maskrom.Vdd=(VddVoltage)prog.Option.Voltage;
            // Stepping the enum visits every underlying value from P0 to P5, which with four feet
            // each makes 24 pins.
            for (MicronPort port = MicronPort.P0; port <= MicronPort.P5; port++)
                for (int feet = 0; feet < 4; feet++) {
                    var pin = prog.getIOPin(port, feet);
                    // First throws InvalidOperationException when no mask pin has this port and
                    // foot.
                    var maskpin = (maskrom.Pins.First(p => p.Port == port && p.Feet == feet)) as NY5MicronPin;
                    // Branches write only some fields. Unwritten fields, and pins whose mode
                    // matches no branch, keep what the mask already held.
                    if (pin.Mode == PinMode.Input){
                        // Input is set first and is overwritten with IOpin by the DynamicPull and
                        // InputPullUp cases.
                        maskpin.Type=MicronPinType.Input;
                        if (pin.InputMode == PinInputMode.PullUp || pin.InputMode == PinInputMode.PullHigh){
                            maskpin.InputType = MicronPinInputType.PullUp;
                        }else if (pin.InputMode == PinInputMode.Float){
                            maskpin.InputType=MicronPinInputType.Float;
                        }else if (pin.InputMode == PinInputMode.DynamicPull) {
                            // Example: DynamicPull with a Strong output mode gives IOpin, Float
                            // and LargeSink Enable, while any other output mode gives LargeSink
                            // Disable.
                            maskpin.Type=MicronPinType.IOpin;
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
                        } else {
                            maskpin.Type=MicronPinType.Input;
                            maskpin.InputType=MicronPinInputType.Float;
                        }
                    }else if (pin.Mode == PinMode.Output){
                        // A NoPull output is written as a floating IO pin, and OutputInitial and
                        // LargeSink are left untouched.
                        if (pin.OutputMode == PinOutputMode.NoPull) {
                             maskpin.Type = MicronPinType.IOpin;
                            maskpin.InputType = MicronPinInputType.Float;
                        }else {
                            maskpin.Type=MicronPinType.Output;
                            // Only High and Low are copied, so any other initial state keeps the
                            // mask pin's earlier OutputInitial.
                            if (pin.OutputInitState==OutputInitial.High){
                                maskpin.OutputInitial=OutputInitial.High;
                            }else if (pin.OutputInitState==OutputInitial.Low){
                                maskpin.OutputInitial=OutputInitial.Low;
                            }
                            if (pin.OutputMode==PinOutputMode.Strong){
                                maskpin.LargeSink=OptionSwitch.Enable;
                            }else{
                                maskpin.LargeSink=OptionSwitch.Disable;
                            }
                        }
                    }else if (pin.Mode == PinMode.RESET) {
                        maskpin.Type=MicronPinType.RESET;
                        // Enum Equals is true only when GetValue returns a boxed
                        // ResetMode.Disable, and any other result, including null, gives the reset
                        // pin a pull-up.
                        if (ResetMode.Disable.Equals(prog.Option.GetValue(OptionId.Reset_Function))) {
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
                        maskpin.Type=MicronPinType.IRTX;
                        // Here an enabled IR carrier starts the IRTX pin Low and a disabled one
                        // High. If IrActive equals neither, OutputInitial is unchanged.
                        if (IrCarry.Enable.Equals(prog.Option.IrActive)) {
                            maskpin.OutputInitial = OutputInitial.Low;
                        }else if (IrCarry.Disable.Equals(prog.Option.IrActive)) {
                            maskpin.OutputInitial = OutputInitial.High;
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
