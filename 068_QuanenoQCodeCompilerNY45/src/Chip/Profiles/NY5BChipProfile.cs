/*
 * Builds the NY5B configuration block: it copies IR, pause/resume, pull-up, PWM current, clock and
 * voltage settings into the NY5MaskRom body, then sets each pin from PortA through PortD before
 * converting the body with ConfigBlockConverter.ConvertFrom. The pin rules follow the NY5A profile
 * closely, but an IR carrier pin starts at the opposite level from the configured carrier, and a
 * normally closed key input keeps its input threshold unchanged.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Core;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY45.Chip.Profiles
{
    class NY5BChipProfile : ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(QCodeProgramOld prog)
        {
            var body = prog.Option.Body as NY5MaskRom;
            body.IrCarry = prog.Option.IrActive;
            body.IrFreq = prog.Option.IrFreq;
            // Either a pause-down or a resume-up in the program turns pause/resume on.
            body.PauseResume = (prog.hasPauseDown || prog.hasResumeUp) ? OptionSwitch.Switch : OptionSwitch.Normal;
            body.PullHighR = prog.IOPinMapping.PullHighResistor;
            body.PwmCurrent = (PwmCurrent)prog.Option.GetValue(OptionId.PwmCurrent);
            body.SystemClock = prog.Option.Clock;
            body.Vdd = prog.Option.Voltage;
            for (MicronPort port = MicronPort.PortA; port <= MicronPort.PortD; port++)
            {
                // Port D has only feet 0 to 2, so f drops to 3 there; if the range holds ports A,
                // B, C and D, that gives 4+4+4+3 = 15 pins.
                int f = 4;
                if(port == MicronPort.PortD)
                {
                    f = 3;
                }
                for (int feet = 0; feet < f; feet++)
                {
                    Pin pin = prog.getIOPin(port, feet);
                    // First throws when the body has no pin for this port and foot, so the body
                    // must list every visited pin, including port D feet 0 to 2.
                    var micron = body.Pins.First(p => p.Port == port && p.Feet == feet) as NY5MicronPin;
                    if (pin.Mode == PinMode.Input)
                    {
                        micron.Type = MicronPinType.CmosInput;
                        if (pin.InputMode == PinInputMode.Cmos || pin.InputMode == PinInputMode.CmosPullLow)
                        {
                            micron.InputType = MicronPinInputType.CmosLevel;
                        }
                        else if (pin.InputMode == PinInputMode.ToggleSwitch)
                        {
                            micron.InputType = MicronPinInputType.Schmitt;
                        }
                        else if (pin.InputMode == PinInputMode.NormalClosedKey)
                        {
                            micron.Type = MicronPinType.OpenDrain;
                            if (pin.OutputMode == PinOutputMode.OpenDrainLargeSink)
                            {
                                micron.LargeSink = OptionSwitch.Switch;
                            }
                        }
                        else if (pin.InputMode == PinInputMode.NormalClosedKeyPullLow)
                        {
                            micron.Type = MicronPinType.OpenDrain;
                            micron.InputType = MicronPinInputType.CmosLevel;
                            if (pin.OutputMode == PinOutputMode.OpenDrainLargeSink)
                            {
                                micron.LargeSink = OptionSwitch.Switch;
                            }
                        }
                        else
                        {
                            // Unset, aperiodic and any other remaining input mode get a Schmitt
                            // input on the default CmosInput type.
                            micron.InputType = MicronPinInputType.Schmitt;
                        }
                    }
                    else if (pin.Mode == PinMode.Output)
                    {
                        // PWM outputs become open drain with a Schmitt input; other outputs are
                        // push-pull, with their initial level copied only when it is High or Low.
                        if (pin.OutputMode == PinOutputMode.PwmOut)
                        {
                            micron.Type = MicronPinType.OpenDrain;
                            micron.InputType = MicronPinInputType.Schmitt;
                        }
                        else
                        {
                            micron.Type = MicronPinType.PushPull;

                            if (pin.OutputInitState == OutputInitial.High)
                            {
                                micron.OutputInitial = OutputInitial.High;
                            }
                            else if (pin.OutputInitState == OutputInitial.Low)
                            {
                                micron.OutputInitial = OutputInitial.Low;
                            }

                            // The large-sink flag is only set, never cleared, so a value already
                            // in the body stays when the mode differs.
                            if (pin.OutputMode == PinOutputMode.OpenDrainLargeSink)
                                micron.LargeSink = OptionSwitch.Switch;
                        }
                    }

                    else if (pin.Mode == PinMode.Reset)
                    {
                        micron.Type = MicronPinType.ResetPos;

                        var mode = (ResetMode)prog.Option.GetValue(OptionId.ResetMode);

                        // Normal reset mode gives a Schmitt input; every other reset mode,
                        // including the negative ones, gives CMOS level.
                        if (mode == ResetMode.Normal)
                        {
                            micron.InputType = MicronPinInputType.Schmitt;
                        }
                        else
                        {
                            micron.InputType = MicronPinInputType.CmosLevel;
                        }

                    }
                    else if (pin.Mode == PinMode.HighDriver)
                    {
                        micron.Type = MicronPinType.HighDriver;
                    }
                    else if (pin.Mode == PinMode.ADInput || pin.Mode == PinMode.CompareInput)
                    {
                        micron.Type = MicronPinType.CmosInput;
                        micron.InputType = MicronPinInputType.Schmitt;
                    }
                    else if (pin.Mode == PinMode.IRCarry)
                    {
                        micron.Type = MicronPinType.Modulation;
                        // The starting level is the inverse of the carrier option: a High carrier
                        // starts Low, a Low carrier starts High, and other values leave it
                        // unchanged.
                        if (IrCarry.High.Equals(prog.Option.IrActive))
                        {
                            micron.OutputInitial = OutputInitial.Low;
                        }
                        else if (IrCarry.Low.Equals(prog.Option.IrActive))
                        {
                            micron.OutputInitial = OutputInitial.High;
                        }
                    }
                    else if (pin.Mode == PinMode.OverLimit || pin.Mode == PinMode.Clock)
                    {
                        // Over-limit and clock pins are CMOS inputs with CMOS-level thresholds.
                        micron.Type = MicronPinType.CmosInput;
                        micron.InputType = MicronPinInputType.CmosLevel;
                    }
                    else if (pin.Mode == PinMode.None)
                    {
                        // A pin with no mode becomes a push-pull output driven High.
                        micron.Type = MicronPinType.PushPull;
                        micron.OutputInitial = OutputInitial.High;
                    }
                }
            }

            return ConfigBlockConverter.ConvertFrom(body);
        }
    }
}
