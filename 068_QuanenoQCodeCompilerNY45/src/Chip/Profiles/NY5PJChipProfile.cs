/*
 * Fills the NY5 mask-ROM option block from a compiled program and converts it into the chip's
 * configuration block. The global settings (IR carrier, IR frequency, pause/resume, pull-high
 * resistor, PWM current, clock and voltage) are copied first. Then each pin of ports PA to PD is
 * mapped from its pin mode and input/output modes onto a pin type, input type, initial output
 * level and large-sink switch. prog.Option.Body must already hold an NY5MaskRom. Any field that a
 * branch does not set keeps whatever value the pin object already held.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using System;

namespace Quaneno.QCode.Compiler.NY45.Chip.Profiles
{
    class NY5PJChipProfile : ChipProfile
    {

        internal override ConfigBlockConvertResult GenerateOption(QCodeProgramOld prog)
        {
            // The as-cast yields null when Body is another option type, and the next line then
            // throws NullReferenceException.
            var cfg = prog.Option.Body as NY5MaskRom;
            cfg.IrCarry = prog.Option.IrActive;
            cfg.IrFreq = prog.Option.IrFreq;
            // Enabled when either hasPauseDown or hasResumeUp is set; Disable only when both are
            // false.
            cfg.PauseResume = (prog.hasPauseDown || prog.hasResumeUp) ? OptionSwitch.Enable : OptionSwitch.Disable;
            cfg.PullHighR = prog.IOPinMapping.PullHighResistor;
            // The stored option value is cast straight to PwmCurrent, so it must match that enum's
            // numbering.
            cfg.PwmCurrent = (PwmCurrent)prog.Option.GetValue(OptionId.PWMCURRENT);

            cfg.SystemClock = prog.Option.Clock;
            cfg.Vdd = prog.Option.Voltage;
            // Walks the ports in enum order from PA through PD, pins 0 to 3 of each, so every
            // MicronPort value in that range is visited.
            for (MicronPort p = MicronPort.PA; p <= MicronPort.PD; p++)
            {
                for (int i = 0; i < 4; i++)
                {
                    var pin = prog.getIOPin(p, i);
                    // Direct cast: GetPin must return an NY5MicronPin, or this throws
                    // InvalidCastException.
                    var pinCfg = (NY5MicronPin)cfg.GetPin(p, i);
                    if (pin.Mode == PinMode.PIN_INPUT)
                    {
                        // Schmitt and non-Schmitt no-pull inputs get the same floating CMOS input
                        // setting.
                        if (pin.InputMode == PinInputMode.PIM_NOPULL || pin.InputMode == PinInputMode.PIM_NOPULL_SCHMITT)
                        {
                            pinCfg.Type = MicronPinType.CmosInputOrI0z;
                            pinCfg.InputType = MicronPinInputType.Floating;
                        }
                        else if (pin.InputMode == PinInputMode.PIM_PULLUP)
                        {
                            pinCfg.Type = MicronPinType.CmosInputOrI0z;
                            pinCfg.InputType = MicronPinInputType.PullHigh;
                        }
                        else if (pin.InputMode == PinInputMode.PIM_PULLUP_NMOS)
                        {
                            // An NMOS pull-up input takes the NMOS 0/0z type with pull-high;
                            // LargeSink is Enable only when the output mode is POM_NMOS_SINK.
                            pinCfg.Type = MicronPinType.NmosOutput0or0z;
                            pinCfg.InputType = MicronPinInputType.PullHigh;
                            if (pin.OutputMode == PinOutputMode.POM_NMOS_SINK)
                            {
                                pinCfg.LargeSink = OptionSwitch.Enable;
                            }
                            else
                            {
                                pinCfg.LargeSink = OptionSwitch.Disable;
                            }
                        }
                        else if (pin.InputMode == PinInputMode.PIM_PULLUP_NMOS_SCHMITT)
                        {
                            // Same setting as the plain NMOS pull-up case above.
                            pinCfg.Type = MicronPinType.NmosOutput0or0z;
                            pinCfg.InputType = MicronPinInputType.PullHigh;
                            if (pin.OutputMode == PinOutputMode.POM_NMOS_SINK)
                            {
                                pinCfg.LargeSink = OptionSwitch.Enable;
                            }
                            else
                            {
                                pinCfg.LargeSink = OptionSwitch.Disable;
                            }
                        }
                        else
                        {
                            // Any other input mode falls back to a pulled-high CMOS input.
                            pinCfg.Type = MicronPinType.CmosInputOrI0z;
                            pinCfg.InputType = MicronPinInputType.PullHigh;
                        }

                    }
                    else if (pin.Mode == PinMode.PIN_OUTPUT)
                    {
                        if (pin.OutputMode == PinOutputMode.POM_STANDBY_0Z_HIGH)
                        {
                            // A standby-0z-high output becomes an NMOS 0/0z pin with pull-high;
                            // OutputInitial and LargeSink keep their earlier values.
                            pinCfg.Type = MicronPinType.NmosOutput0or0z;
                            pinCfg.InputType = MicronPinInputType.PullHigh;
                        }
                        else
                        {
                            pinCfg.Type = MicronPinType.CmosOutput;
                            // Only ACTIVE and STANDBY are copied; any other initial state leaves
                            // OutputInitial unchanged.
                            if (pin.OutputInitState == OutputInitial.INIT_STATE_ACTIVE)
                            {
                                pinCfg.OutputInitial = OutputInitial.INIT_STATE_ACTIVE;
                            }
                            else if (pin.OutputInitState == OutputInitial.INIT_STATE_STANDBY)
                            {
                                pinCfg.OutputInitial = OutputInitial.INIT_STATE_STANDBY;
                            }
                            if (pin.OutputMode == PinOutputMode.POM_NMOS_SINK)
                            {
                                pinCfg.LargeSink = OptionSwitch.Enable;
                            }
                            else
                            {
                                pinCfg.LargeSink = OptionSwitch.Disable;
                            }
                        }
                    }
                    else if (pin.Mode == PinMode.PIN_RESET)
                    {
                        // The reset pin's pull depends on the global reset option: RESET_PULLDN
                        // gives a floating input, and every other reset mode gives pull-high.
                        var reset = (ResetMode)prog.Option.GetValue(OptionId.RESETMODE);
                        pinCfg.Type = MicronPinType.GeneralInput;
                        if (reset == ResetMode.RESET_PULLDN)
                        {
                            pinCfg.InputType = MicronPinInputType.Floating;
                        }
                        else
                        {
                            pinCfg.InputType = MicronPinInputType.PullHigh;
                        }

                    }
                    else if (pin.Mode == PinMode.PIN_AD_BAT || pin.Mode == PinMode.PIN_AD_INPUT)
                    {
                        // Battery and general A/D inputs share one pulled-high CMOS input setting.
                        pinCfg.Type = MicronPinType.CmosInputOrI0z;
                        pinCfg.InputType = MicronPinInputType.PullHigh;
                    }
                    else if (pin.Mode == PinMode.PIN_IR)
                    {
                        pinCfg.Type = MicronPinType.IR;
                        // The IR initial level follows the IR carrier option: Enable gives ACTIVE,
                        // Disable gives STANDBY, and any other value leaves OutputInitial
                        // unchanged.
                        if (IrCarry.Enable.Equals(prog.Option.IrActive))
                        {
                            pinCfg.OutputInitial = OutputInitial.INIT_STATE_ACTIVE;
                        }
                        else if (IrCarry.Disable.Equals(prog.Option.IrActive))
                        {
                            pinCfg.OutputInitial = OutputInitial.INIT_STATE_STANDBY;
                        }
                    }
                    else if (pin.Mode == PinMode.PIN_VOICE_OUT || pin.Mode == PinMode.PIN_VOICE_AVDD)
                    {
                        // Voice-output and AVDD pins are both set as floating CMOS inputs.
                        pinCfg.Type = MicronPinType.CmosInputOrI0z;
                        pinCfg.InputType = MicronPinInputType.Floating;
                    }
                    else if (pin.Mode == PinMode.PIN_OHM)
                    {
                        // OHM pins are CMOS outputs that start ACTIVE.
                        pinCfg.Type = MicronPinType.CmosOutput;
                        pinCfg.OutputInitial = OutputInitial.INIT_STATE_ACTIVE;
                    }
                }
            }
            // A pin whose mode matches no branch above keeps its earlier settings in cfg when the
            // block is converted.
            return ConfigBlockConverter.ConvertFrom(cfg);
        }
    }
}
