/*
 * Converts a program's option section and IO pin mapping into the NY7 mask-ROM configuration
 * block. For the same program it produces the same body settings as NY7BChipProfile. The global
 * values (voltage, clock, PWM current, IR carrier and frequency, gain, pull-high resistor) are
 * copied first. Each body pin is then matched by port and feet to its mapping entry, and it takes
 * its type, sink, pull-high and wakeup register flags from that entry's mode and its input and
 * output modes. The body and its pins must be NY7MaskRom and NY7MicronPin, or the casts throw.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.Core;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.VALRATRA.Chip.Profiles
{
    class NY7CChipProfile: ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(QCodeProgram program)
        {
            var p = program;
            var body = (NY7MaskRom)p.Option.Body;
            body.VDD = p.Option.Voltage;
            // Clock 1, 2 or 4 selects 1, 2 or 4 MHz; any other value leaves SystemClock unchanged.
            switch (p.Option.Clock)
            {
                case 1:
                    body.SystemClock = Quaneno.Core.SystemClock.CLOCK_1MHZ;
                    break;
                case 2:
                    body.SystemClock = Quaneno.Core.SystemClock.CLOCK_2MHZ;
                    break;
                case 4:
                    body.SystemClock = Quaneno.Core.SystemClock.CLOCK_4MHZ;
                    break;
                default:
                    break;
            }
            body.VDD = p.Option.Voltage;
            body.PwmCurrent = p.Option.PwmCurrent;
            body.IrCarry = p.Option.IrCarry;
            body.IrFrequency = p.Option.IrFreq;
            body.Gain = p.Option.PushPullGain;
            // The pull-high resistor value comes from the pin mapping, not from the option
            // section.
            body.PullHighR = p.IOPinMapping.PullHighResistor;

            // A pin whose mapped mode fits no branch below is left exactly as the body had it.
            foreach (MicronPin mp in body.Pins)
            {
                var pin = (NY7MicronPin)mp;
                // A match needs both Port and Feet to be equal, and when several entries match,
                // the first one is used.
                var pinInPinControl = p.IOPinMapping.Pins.FirstOrDefault(o => o.Port == mp.Port && o.Feet == mp.Feet);
                if (pinInPinControl.Mode == PinMode.DigitalInput || pinInPinControl.Mode == PinMode.SpecialInput
                        || pinInPinControl.Mode == PinMode.WakeupInput)
                {
                    pin.Type = MicronPinType.IO;
                    // Example: a wakeup-on-change digital input gets PullHigh On and RegisterPH
                    // On. Unless its output mode says otherwise, it also gets ConstantSink On.
                    if (pinInPinControl.InputMode == PinInputMode.PullHigh
                        || pinInPinControl.InputMode == PinInputMode.WakeupOnChange
                        || pinInPinControl.InputMode == PinInputMode.WakeupOnHigh
                        || pinInPinControl.OutputMode == PinOutputMode.OpenDrain
                        || pinInPinControl.InputMode == PinInputMode.Floating)
                    {
                        pin.PullHigh = OptionSwitch.On;
                    }
                    else
                    {
                        pin.PullHigh = OptionSwitch.Off;
                    }
                    pin.RegisterPH = pinInPinControl.InputMode == PinInputMode.WakeupOnChange?OptionSwitch.On:OptionSwitch.Off;
                    // Large sink sets only LargeSink, small sink or open drain clears both sink
                    // flags, and every other output mode sets only ConstantSink.
                    if (pinInPinControl.OutputMode == PinOutputMode.LargeSink)
                    {
                        pin.LargeSink = OptionSwitch.On;
                        pin.ConstantSink = OptionSwitch.Off;
                    }
                    else if (pinInPinControl.OutputMode == PinOutputMode.SmallSink
                            || pinInPinControl.OutputMode == PinOutputMode.OpenDrain)
                    {
                        pin.LargeSink = OptionSwitch.Off;
                        pin.ConstantSink = OptionSwitch.Off;
                    }
                    else
                    {
                        pin.LargeSink = OptionSwitch.Off;
                        pin.ConstantSink = OptionSwitch.On;
                    }
                }
                else if (pinInPinControl.Mode == PinMode.OutputOrMelodyOutput || pinInPinControl.Mode == PinMode.Melody)
                {
                    // Melody mode maps to the IR pin type, and output-or-melody maps to IO.
                    pin.Type = pinInPinControl.Mode==PinMode.Melody?MicronPinType.IR:MicronPinType.IO;
                    if (pinInPinControl.OutputMode == PinOutputMode.LargeSink)
                    {
                        pin.LargeSink = OptionSwitch.On;
                        pin.ConstantSink = OptionSwitch.Off;
                    }
                    else if (pinInPinControl.OutputMode == PinOutputMode.SmallSink
                            || pinInPinControl.OutputMode == PinOutputMode.OpenDrain)
                    {
                        pin.LargeSink = OptionSwitch.Off;
                        pin.ConstantSink = OptionSwitch.Off;
                    }
                    else
                    {
                        pin.LargeSink = OptionSwitch.Off;
                        pin.ConstantSink = OptionSwitch.On;
                    }
                    // Open drain counts as pull-high for output pins just as it does for inputs,
                    // along with the pull-high, wakeup and floating input modes.
                    if (pinInPinControl.InputMode == PinInputMode.PullHigh
                        || pinInPinControl.InputMode == PinInputMode.WakeupOnChange
                        || pinInPinControl.InputMode == PinInputMode.WakeupOnHigh
                        || pinInPinControl.InputMode == PinInputMode.Floating
                        || pinInPinControl.OutputMode == PinOutputMode.OpenDrain)
                    {
                        pin.PullHigh = OptionSwitch.On;
                    }
                    else
                    {
                        pin.PullHigh = OptionSwitch.Off;
                    }
                    pin.RegisterPH = pinInPinControl.InputMode == PinInputMode.WakeupOnChange?OptionSwitch.On:OptionSwitch.Off;
                }
                else if (pinInPinControl.Mode == PinMode.PwmOutput)
                {
                    pin.Type = MicronPinType.IO;
                    if (pinInPinControl.OutputMode == PinOutputMode.LargeSink)
                    {
                        pin.LargeSink = OptionSwitch.On;
                        pin.ConstantSink = OptionSwitch.Off;
                    }
                    else if (pinInPinControl.OutputMode == PinOutputMode.SmallSink
                            || pinInPinControl.OutputMode == PinOutputMode.OpenDrain)
                    {
                        pin.LargeSink = OptionSwitch.Off;
                        pin.ConstantSink = OptionSwitch.Off;
                    }
                    else
                    {
                        pin.LargeSink = OptionSwitch.Off;
                        pin.ConstantSink = OptionSwitch.On;
                    }
                    // The PWM pull-high test is narrower, so a floating input or an open-drain
                    // output leaves PullHigh Off.
                    if (pinInPinControl.InputMode == PinInputMode.PullHigh
                        || pinInPinControl.InputMode == PinInputMode.WakeupOnChange
                        || pinInPinControl.InputMode == PinInputMode.WakeupOnHigh)
                    {
                        pin.PullHigh = OptionSwitch.On;
                    }
                    else
                    {
                        pin.PullHigh = OptionSwitch.Off;
                    }
                    // In every branch that sets the wakeup register bit, only wakeup-on-change
                    // turns it on.
                    pin.RegisterPH = pinInPinControl.InputMode == PinInputMode.WakeupOnChange ? OptionSwitch.On : OptionSwitch.Off;
                }
                else if (pinInPinControl.Mode == PinMode.Reset)
                {
                    pin.Type = MicronPinType.Reset;
                    // ResetMode.Rst pulls the reset pin high, and any other reset mode clears
                    // pull-high.
                    if(p.Option.ResetMode == ResetMode.Rst)
                    {
                        pin.PullHigh = OptionSwitch.On;
                    }
                    else
                    {
                        pin.PullHigh = OptionSwitch.Off;
                    }
                }
                else if (pinInPinControl.Mode == PinMode.VddOrVss || pinInPinControl.Mode == PinMode.CapOrBackVdd)
                {
                    // These pins are treated as plain IO with no pull-high and no wakeup register,
                    // and their sink flags are left as they were.
                    pin.Type = MicronPinType.IO;
                    pin.PullHigh = OptionSwitch.Off;
                    pin.RegisterPH = OptionSwitch.Off;
                }
            }
            // Conversion runs once, after every pin has been updated.
            return ConfigBlockConverter.ConvertFrom(body);
        }
    }
}
