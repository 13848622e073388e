/*
 * Builds the NY4A configuration block by copying IR carrier, IR frequency and supply voltage from
 * the program options into the NY4MaskRom body, then setting electrical properties for each pin of
 * port A from its assigned mode. Pins whose mode matches none of the branches keep whatever values
 * the body already held. The filled body is passed to ConfigBlockConverter.ConvertFrom, whose
 * result is returned.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Core;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY45.Chip.Profiles
{
    class NY4AChipProfile : ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(QCodeProgramOld prog)
        {
            var body = prog.Option.Body as NY4MaskRom;
            body.IrCarry = prog.Option.IrActive;
            body.IrFreq = prog.Option.IrFreq;
            body.Vdd = prog.Option.Voltage;

            // Both loop bounds name PortA, so this runs once and covers feet 0 to 3 of port A
            // only.
            for (MicronPort port = MicronPort.PortA; port <= MicronPort.PortA; port++)
            {
                for (int feet = 0; feet < 4; feet++)
                {
                    Pin pin = prog.getIOPin(port, feet);
                    // First throws if the body has no pin with this port and foot, so the body's
                    // pin list must contain all four port A entries.
                    var micron = body.Pins.First(p => p.Port == port && p.Feet == feet) as NY4MicronPin;

                    if (pin.Mode == PinMode.Input)
                    {
                        micron.Type = MicronPinType.OpenDrain;
                        // Aperiodic, unset and toggle-switch inputs get a Schmitt trigger; every
                        // other input mode gets CMOS-level thresholds.
                        if (pin.InputMode == PinInputMode.Apereodical || pin.InputMode == PinInputMode.None || pin.InputMode == PinInputMode.ToggleSwitch)
                        {
                            micron.InputType = MicronPinInputType.Schmitt;
                        }
                        else
                        {
                            micron.InputType = MicronPinInputType.CmosLevel;
                        }

                        // The pull-up is only ever cleared here, never set: when the pin asks for
                        // a resistor, the body's existing value is left untouched.
                        if (pin.PullHighResist == PullHighR.None)
                        {
                            micron.PullHighR = PullHighR.None; //根据选项设置，无上拉电阻
                        }
                    }
                    else if (pin.Mode == PinMode.Output)
                    {
                        micron.Type = MicronPinType.OpenDrain;
                        if (pin.InputMode == PinInputMode.Apereodical)
                        {
                            micron.InputType = MicronPinInputType.Schmitt;
                        }
                        else
                        {
                            micron.InputType = MicronPinInputType.CmosLevel;
                        }

                        // Checked after the InputMode choice, so the two PWM outputs and the
                        // oscillator output override it and always end with a Schmitt input.
                        if (pin.OutputMode == PinOutputMode.Pwm2Out || pin.OutputMode == PinOutputMode.OscOut || pin.OutputMode ==  PinOutputMode.Pwm1Out)
                        {
                            micron.InputType = MicronPinInputType.Schmitt;
                        }

                        if (pin.PullHighResist == PullHighR.None)
                        {
                            micron.PullHighR = PullHighR.None; //根据选项设置，无上拉电阻
                        }
                    }

                    else if (pin.Mode == PinMode.Reset)
                    {
                        micron.Type = MicronPinType.ResetPos;
                        // The reset option is read for the reset pin; both negative modes take a
                        // Schmitt input, plain Negative also drops the pull-up, and NegativeOsc
                        // keeps it. Other modes leave InputType unchanged.
                        var mode = (ResetMode)prog.Option.GetValue(OptionId.ResetMode);
                        if (mode == ResetMode.Negative || mode == ResetMode.NegativeOsc)
                        {
                            micron.InputType = MicronPinInputType.Schmitt;
                        }
                        if (mode == ResetMode.Negative)
                        {
                            micron.PullHighR = PullHighR.None;
                        }
                    }
                    else if (pin.Mode == PinMode.IRCarry)
                    {
                        micron.Type = MicronPinType.Modulation;
                    }
                    else if (pin.Mode == PinMode.ADInput || pin.Mode == PinMode.CompareInput)
                    {
                        micron.Type = MicronPinType.OpenDrain;
                        micron.InputType = MicronPinInputType.Schmitt;
                        micron.PullHighR = PullHighR.None;
                    }
                    else if (pin.Mode == PinMode.OverLimit || pin.Mode == PinMode.Clock)
                    {
                        micron.Type = MicronPinType.OpenDrain;
                    }
                }
            }
            return ConfigBlockConverter.ConvertFrom(body);
        }
    }
}
