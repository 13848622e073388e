/*
 * Builds the NY5A configuration block, also used for the NY5EA group: it copies IR, pause/resume,
 * pull-up, PWM current, clock and voltage settings into the NY5MaskRom body, then sets type, input
 * threshold, initial output level and large-sink flag for each pin of ports A and B from the pin's
 * mode. Pins with no mode are also configured, as push-pull outputs starting High. The filled body
 * goes to ConfigBlockConverter.ConvertFrom, whose result is returned.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Core;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY45.Chip.Profiles
{
    class NY5AChipProfile : ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(QCodeProgramOld prog)
        {
            var body = prog.Option.Body as NY5MaskRom;
            body.IrCarry = prog.Option.IrActive;
            body.IrFreq = prog.Option.IrFreq;
            // Pause/resume is enabled when the program has either a resume-up or a pause-down;
            // with neither, it is Normal.
            body.PauseResume = (prog.hasResumeUp || prog.hasPauseDown) ? OptionSwitch.Switch : OptionSwitch.Normal;
            // The pull-up is set once for the whole body from the pin mapping; the pin loop below
            // never sets a pull-up.
            body.PullHighR = prog.IOPinMapping.PullHighResistor;
            body.PwmCurrent = (PwmCurrent)prog.Option.GetValue(OptionId.PwmCurrent);
            body.SystemClock = prog.Option.Clock;
            body.Vdd = prog.Option.Voltage;
            for (MicronPort port = MicronPort.PortA; port <= MicronPort.PortB; port++)
            {
                for (int feet = 0; feet < 4; feet++)
                {
                    Pin pin = prog.getIOPin(port, feet);
                    var micron = body.Pins.First(p => p.Port == port && p.Feet == feet) as NY5MicronPin;

                    if (pin.Mode == PinMode.Input)
                    {
                        // CmosInput is the default type for inputs; only the two normally closed
                        // key branches replace it with OpenDrain.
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
                            micron.InputType = MicronPinInputType.Schmitt;
                            // For a normally closed key the large-sink flag follows the pin's
                            // OutputMode, even though the pin is in input mode.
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
                            // Any other input mode, including None and Apereodical, gets a Schmitt
                            // input on a CMOS input type.
                            micron.Type = MicronPinType.CmosInput;
                            micron.InputType = MicronPinInputType.Schmitt;
                        }
                    }
                    else if (pin.Mode == PinMode.Output)
                    {
                        // A PWM output becomes an open-drain pin with a Schmitt input and leaves
                        // its initial level and large-sink flag untouched; every other output mode
                        // is push-pull.
                        if (pin.OutputMode == PinOutputMode.PwmOut)
                        {
                            micron.Type = MicronPinType.OpenDrain;
                            micron.InputType = MicronPinInputType.Schmitt;
                        }
                        else
                        {
                            micron.Type = MicronPinType.PushPull;
                            // Only High and Low are copied, so any other OutputInitState leaves
                            // the body's initial level as it was.
                            if (pin.OutputInitState == OutputInitial.High)
                            {
                                micron.OutputInitial = OutputInitial.High;
                            }
                            else if (pin.OutputInitState == OutputInitial.Low)
                            {
                                micron.OutputInitial = OutputInitial.Low;
                            }

                            // OpenDrainLargeSink still yields a push-pull type here; only the
                            // large-sink flag reflects it, and it is never cleared.
                            if (pin.OutputMode == PinOutputMode.OpenDrainLargeSink)
                                micron.LargeSink = OptionSwitch.Switch;
                        }
                    }

                    else if (pin.Mode == PinMode.Reset)
                    {
                        micron.Type = MicronPinType.ResetPos;

                        var mode = (ResetMode)prog.Option.GetValue(OptionId.ResetMode);
                        // Normal reset mode takes a Schmitt input and every other mode CMOS level,
                        // the reverse split from the NY4 profiles, which key on the negative
                        // modes.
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
                        // The initial output level matches the IR carrier option: High gives High,
                        // Low gives Low, and any other value leaves it unchanged.
                        if (IrCarry.High.Equals(prog.Option.IrActive))
                        {
                            micron.OutputInitial = OutputInitial.High;
                        }
                        else if (IrCarry.Low.Equals(prog.Option.IrActive))
                        {
                            micron.OutputInitial = OutputInitial.Low;
                        }
                    }
                    else if (pin.Mode == PinMode.OverLimit || pin.Mode == PinMode.Clock)
                    {
                        micron.Type = MicronPinType.CmosInput;
                        micron.InputType = MicronPinInputType.CmosLevel;
                    }
                    else if (pin.Mode == PinMode.None)
                    {
                        // An unassigned pin becomes a push-pull output starting High.
                        micron.Type = MicronPinType.PushPull;
                        micron.OutputInitial = OutputInitial.High;
                    }
                }
            }

            return ConfigBlockConverter.ConvertFrom(body);
        }
    }
}
