/*
 * Fills a program's NY7 mask-ROM option body from its option section and IO pin mapping, then
 * converts that body into a configuration block. GenerateOption first copies the clock, voltage,
 * PWM current, IR carrier and frequency, gain and pull-high resistor. It then walks every pin of
 * the body, finds the pin-mapping entry with the same port and feet, and sets the pin type,
 * pull-high, wakeup register and sink flags from that entry's mode. The program's Option.Body must
 * be an NY7MaskRom whose pins are NY7MicronPin objects, or the casts throw.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.Core;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.VALRATRA.Chip.Profiles
{
    class NY7BChipProfile: ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(QCodeProgram program)
        {
            var p = program;
            var body = (NY7MaskRom)p.Option.Body;
            // Only the clock values 1, 2 and 4 map to a system clock; any other value, such as 3,
            // leaves the body's SystemClock as it was.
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
            body.PullHighR = p.IOPinMapping.PullHighResistor;

            // A pin whose mapped mode matches none of the branches below keeps its earlier
            // settings.
            foreach (MicronPin mp in body.Pins)
            {
                var pin = (NY7MicronPin)mp;
                // The first mapping entry with a matching port and feet wins, and any later
                // duplicates are ignored.
                var pinInPinControl = p.IOPinMapping.Pins.FirstOrDefault(o => o.Port == mp.Port && o.Feet == mp.Feet);
                if (pinInPinControl.Mode == PinMode.DigitalInput || pinInPinControl.Mode == PinMode.SpecialInput
                        || pinInPinControl.Mode == PinMode.WakeupInput)
                {
                    pin.Type = MicronPinType.IO;
                    // An input pin gets pull-high for a pull-high, wakeup-on-change,
                    // wakeup-on-high or floating input mode, or for an open-drain output mode. For
                    // example, a floating digital input ends with PullHigh On.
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
                    // The wakeup register bit follows wakeup-on-change alone.
                    pin.RegisterPH = pinInPinControl.InputMode == PinInputMode.WakeupOnChange?OptionSwitch.On:OptionSwitch.Off;
                    // Every branch that sets sinks uses this rule: large sink turns LargeSink on,
                    // small sink and open drain turn both flags off, and any other output mode
                    // turns ConstantSink on.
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
                    // A melody pin becomes an IR pin type, while a plain output-or-melody pin
                    // stays IO.
                    pin.Type = pinInPinControl.Mode == PinMode.Melody?MicronPinType.IR:MicronPinType.IO;
                    if (pinInPinControl.OutputMode == PinOutputMode.OpenDrain)
                    {
                        pin.PullHigh = OptionSwitch.On;
                    }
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
                    // This test decides the final PullHigh value. It covers an open-drain output
                    // as well as the pull-high, wakeup and floating input modes.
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
                    // A PWM output gets pull-high only for the pull-high input mode and the two
                    // wakeup input modes. A floating input or an open-drain output leaves it off
                    // here.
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
                    pin.RegisterPH = pinInPinControl.InputMode == PinInputMode.WakeupOnChange ? OptionSwitch.On : OptionSwitch.Off;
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
                else if (pinInPinControl.Mode == PinMode.Reset)
                {
                    pin.Type = MicronPinType.Reset;
                    // A reset pin is pulled high only in Rst reset mode; its sink and wakeup
                    // register flags are not touched.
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
                    // Supply and capacitor pins are forced to plain IO with pull-high and the
                    // wakeup register off. Their sink flags keep their previous values.
                    pin.Type = MicronPinType.IO;
                    pin.PullHigh = OptionSwitch.Off;
                    pin.RegisterPH = OptionSwitch.Off;
                }
            }
            // The converter receives the body only after every pin is set, so any pin change must
            // be made before this line.
            return ConfigBlockConverter.ConvertFrom(body);
        }
    }
}
