/*
 * Fills the NY5MaskRom in the program's option body with chip options and a configuration for
 * every pin on ports P0 to P7, then returns the config block that ConfigBlockConverter builds from
 * it. Each program pin, fetched by port and foot, is matched with the mask pin from GetPin. Its
 * mode, input mode, output mode and initial state decide the type, pull, sink and initial level.
 * Unlike the NY5C profiles in this namespace, an active IR carrier starts the IRTX pin High, and
 * no branch handles SystemClock pins.
 */
namespace Quaneno.QCode.Compiler.NY45.Chip.Profiles {
    using System;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.NY45.Model;
    using Quaneno.QCode;

    internal class NY5PC60ChipProfile : ChipProfile {
        internal override ConfigBlockConvertResult GenerateOption(QCodeProgramOld prog) {
            // Body is expected to be an NY5MaskRom, because otherwise the as cast gives null and
            // the next assignment throws NullReferenceException.
            var maskrom = (prog.Option.Body as NY5MaskRom);
            maskrom.IrCarry=(IrCarry) prog.Option.IrActive;
            maskrom.IrFreq=(IrFreq) prog.Option.IrFreq;
            // Enable when at least one of hasPauseDown and hasResumeUp is true.
            maskrom.PauseResume=prog.hasPauseDown || prog.hasResumeUp?OptionSwitch.Enable:OptionSwitch.Disable;
            maskrom.PullHighR=(PullHighR)prog.IOPinMapping.PullHighResistor;
            maskrom.PwmCurrent=(PwmCurrent)prog.Option.GetValue(Quaneno.QCode.Compiler.OptionId.PWMCURRENT);
            maskrom.SystemClock=(SystemClock)prog.Option.Clock;
            maskrom.Vdd=(VddVoltage)prog.Option.Voltage;
            // P0 to P7 with four feet each gives 8 × 4 = 32 pins, and since the enum is stepped by
            // its underlying value, every value in between is visited.
            for (MicronPort port = MicronPort.P0; port <= MicronPort.P7; port++)
                for (int feet = 0; feet < 4; feet++) {
                    var pin = prog.getIOPin(port, feet);
                    // The direct cast throws InvalidCastException if GetPin returns a pin of
                    // another class.
                    var maskpin = ((NY5MicronPin)(maskrom.GetPin(port, feet)));
                    // Pins whose mode matches no branch, SystemClock among them, and any field a
                    // branch skips keep the values already in the mask.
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
                        // NoPull is written as a floating IO pin, and the initial level and sink
                        // are not set.
                        if (pin.OutputMode == PinOutputMode.NoPull) {
                            maskpin.Type = MicronPinType.IOpin;
                            maskpin.InputType = MicronPinInputType.Float;
                        }else {
                            maskpin.Type=MicronPinType.Output;
                            // Initial states other than High or Low leave OutputInitial as it was.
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
                        // Unboxing requires the option value to be a ResetMode or its underlying
                        // type. Disable floats the reset pin, and anything else pulls it up.
                        var m = (ResetMode)prog.Option.GetValue(OptionId.Reset_Function);
                        maskpin.Type=MicronPinType.RESET;
                        if (m == ResetMode.Disable ) {
                            maskpin.InputType=MicronPinInputType.Float;
                        }else {
                            maskpin.InputType=MicronPinInputType.PullUp;
                        }
                    }else if (pin.Mode == PinMode.VDDAudio || pin.Mode==PinMode.VDD) {
                        maskpin.Type=MicronPinType.Input;
                        maskpin.InputType=MicronPinInputType.Float;
                    }else if (pin.Mode == PinMode.IRTX) {
                        maskpin.Type=MicronPinType.IRTX ;
                        // An enabled carrier starts the IRTX pin High and a disabled one Low. If
                        // IrActive equals neither, OutputInitial is unchanged.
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
