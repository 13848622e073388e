/*
 * Fills an NY7A mask-ROM option body from a compiled program and converts it into a config block.
 * Chip-wide settings (clock, voltage, PWM current, IR carrier and frequency, gain, pull-high
 * resistor) are copied first. Then each pin listed in the ROM body is looked up in the program's
 * pin mapping, and its type, pull-high, register pull-high and sink switches are chosen from that
 * pin's mode, input mode and output mode.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Chip.Profiles
{
    using System;
    using System.Linq;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.Core;

    class NY7AChipProfile : ChipProfile
    {
        /// <summary>
        /// Writes the program's clock, electrical options and per-pin settings into the VALRATRA
        /// mask-ROM body in place, then converts that body.
        /// </summary>
        internal override ConfigBlockConvertResult GenerateOption(QCodeProgram program)
        {
            QCodeProgram prog = program;

            // The option body must be an NY7MaskRom; any other body type makes the cast throw.
            NY7MaskRom rom = (NY7MaskRom)prog.Option.Body;
            int clock = prog.Option.Clock;
            // Only clock values 1, 2 and 4 are mapped; any other value leaves the ROM's existing
            // SystemClock untouched.
            switch (clock)
            {
                case 1:
                    rom.SystemClock = SystemClock.TC1;
                    break;
                case 2:
                    rom.SystemClock = SystemClock.TC2;
                    break;
                case 4:
                    rom.SystemClock = SystemClock.TC4;
                    break;
            }
            rom.VDD = prog.Option.Voltage;
            rom.PwmCurrent = prog.Option.PwmCurrent;
            rom.IrCarry = prog.Option.IrCarry;
            rom.IrFrequency = prog.Option.IrFreq;
            rom.Gain = prog.Option.PushPullGain;
            rom.PullHighR = prog.IOPinMapping.PullHighResistor;

            // The loop runs over the ROM's pins, not the program's, so pins in the mapping that
            // have no ROM counterpart are ignored.
            foreach (var mp in rom.Pins)
            {
                NY7MicronPin mpa = (NY7MicronPin)mp;
                // A ROM pin matches a mapping entry when both Port and Feet are equal; if the
                // mapping holds duplicates, the first one wins.
                Pin p = prog.IOPinMapping.Pins.FirstOrDefault(o => o.Port == mp.Port && o.Feet == mp.Feet);
                // Input-capable modes become general-purpose pins. Pull-high is on for PH, PTLF,
                // PTLH, no input mode, or open-drain output. For example, an IO pin with PTLH
                // input ends with PullHigh and RegisterPH both enabled.
                if (p.Mode == PinMode.I || p.Mode == PinMode.IO || p.Mode == PinMode.IF)
                {
                    mpa.Type = MicronPinType.GP;
                    if (p.InputMode == PinInputMode.PH || p.InputMode == PinInputMode.PTLF || p.InputMode == PinInputMode.PTLH || p.OutputMode == PinOutputMode.OD || p.InputMode == PinInputMode.None)
                    {
                        mpa.PullHigh = OptionSwitch.Enable;
                    }
                    else
                    {
                        mpa.PullHigh = OptionSwitch.Disable;
                    }

                    mpa.RegisterPH = p.InputMode == PinInputMode.PTLH ? OptionSwitch.Enable : OptionSwitch.Disable;

                    // Sink choice for input-capable pins: L gives the large sink, N or OD gives
                    // neither sink, and any other output mode gives the constant sink.
                    if (p.OutputMode == PinOutputMode.L)
                    {
                        mpa.LargeSink = OptionSwitch.Enable;
                        mpa.ConstantSink = OptionSwitch.Disable;
                    }
                    else if (p.OutputMode == PinOutputMode.N || p.OutputMode == PinOutputMode.OD)
                    {
                        mpa.LargeSink = OptionSwitch.Disable;
                        mpa.ConstantSink = OptionSwitch.Disable;
                    }
                    else
                    {
                        mpa.LargeSink = OptionSwitch.Disable;
                        mpa.ConstantSink = OptionSwitch.Enable;
                    }
                }
                else if (p.Mode == PinMode.O || p.Mode == PinMode.OF)
                {
                    mpa.Type = p.Mode == PinMode.OF ? MicronPinType.IOLI : MicronPinType.GP;

                    if (p.OutputMode == PinOutputMode.L)
                    {
                        mpa.LargeSink = OptionSwitch.Enable;
                        mpa.ConstantSink = OptionSwitch.Disable;
                    }
                    else if (p.OutputMode == PinOutputMode.NL)
                    {
                        mpa.LargeSink = OptionSwitch.Disable;
                        mpa.ConstantSink = OptionSwitch.Enable;
                    }
                    else
                    {
                        mpa.LargeSink = OptionSwitch.Disable;
                        mpa.ConstantSink = OptionSwitch.Disable;
                    }

                    if (p.InputMode == PinInputMode.PH || p.InputMode == PinInputMode.PTLF 
                        || p.InputMode == PinInputMode.PTLH || p.InputMode == PinInputMode.None 
                        || p.OutputMode == PinOutputMode.OD)
                    {
                        mpa.PullHigh = OptionSwitch.Enable;
                    }
                    else
                    {
                        mpa.PullHigh = OptionSwitch.Disable;
                    }
                    mpa.RegisterPH = p.InputMode == PinInputMode.PTLH ? OptionSwitch.Enable : OptionSwitch.Disable;
                }
                else if (p.Mode == PinMode.IOA)
                {
                    mpa.Type = MicronPinType.GP;
                    if (p.InputMode == PinInputMode.PH || p.InputMode == PinInputMode.PTLF || p.InputMode == PinInputMode.PTLH)
                    {
                        mpa.PullHigh = OptionSwitch.Enable;
                    }
                    else
                    {
                        mpa.PullHigh = OptionSwitch.Disable;
                    }
                    mpa.RegisterPH = p.InputMode == PinInputMode.PTLH ? OptionSwitch.Enable : OptionSwitch.Disable;
                    if (p.OutputMode == PinOutputMode.L)
                    {
                        mpa.LargeSink = OptionSwitch.Enable;
                        mpa.ConstantSink = OptionSwitch.Disable;
                    }
                    else if (p.OutputMode == PinOutputMode.N || p.OutputMode == PinOutputMode.OD)
                    {
                        mpa.LargeSink = OptionSwitch.Disable;
                        mpa.ConstantSink = OptionSwitch.Disable;
                    }
                    else
                    {
                        mpa.LargeSink = OptionSwitch.Disable;
                        mpa.ConstantSink = OptionSwitch.Enable;
                    }
                }
                else if (p.Mode == PinMode.PGR)
                {
                    mpa.Type = MicronPinType.RST;
                    if (prog.Option.ResetMode == ResetMode.PH)
                    {
                        mpa.PullHigh = OptionSwitch.Enable;
                    }
                    else
                    {
                        mpa.PullHigh = OptionSwitch.Disable;
                    }
                }
                else if (p.Mode == PinMode.A || p.Mode == PinMode.NU)
                {
                    mpa.Type = MicronPinType.GP;
                    mpa.PullHigh = OptionSwitch.Disable;
                    mpa.RegisterPH = OptionSwitch.Disable;
                }
            }

            // Conversion runs only after every chip-wide and per-pin field has been written, so
            // the block reflects the whole program.
            return ConfigBlockConverter.ConvertFrom(rom);
        }
    }
}
