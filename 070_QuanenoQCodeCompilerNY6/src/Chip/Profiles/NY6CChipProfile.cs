/*
 * Builds this chip's mask-ROM config block from the program's options and pin mapping. Voltage,
 * PWM current, IR settings and the pull-high resistor are copied first, and the SPI supply and
 * power-ok switches are derived. Each pin is then looked up in the mapping by port and foot, and a
 * branch chosen by its mode sets type, pull-high, register pull-high and sink switches. Pins in an
 * unlisted mode are left unchanged before the body is converted.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Chip.Profiles
{
    /// <summary>
    /// Fills the mask-ROM option body for this chip. The pin rules match the other profiles. The
    /// SPI supply follows the SPI_PB_VDD option, and no LVD set is written.
    /// </summary>
    class NY6CChipProfile : ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(QCodeProgram program)
        {
            var prog = program;
            // Throws InvalidCastException when the option body is some other type than NY6MaskRom.
            var n = (NY6MaskRom)prog.Option.Body;
            n.VddVoltage = prog.Option.Voltage;
            n.PwmCurrent = prog.Option.PwmCurrent;
            n.IrCarry = prog.Option.IrCarry;
            n.IrFrequency = prog.Option.IrFreq;
            n.PullHightResistor = prog.IOPinMapping.PullHighResistor;
            // Vdd selected in SPI_PB_VDD gives Off. Every other result from GetValue, a null
            // included, gives On.
            n.SpiSupplyVdd = (SpiPbVdd.Vdd.Equals(prog.Option.GetValue(OptionId.SPI_PB_VDD))) ? OptionSwitch.Off : OptionSwitch.On;
            // The path check through IsLvdEnable runs first. The LVD config bits decide only when
            // that check returns false.
            var powerOk = IsLvdEnable(prog.Paths.Select(kvp => kvp.Value)) || prog.Config.IsAnySet(Model.ConfigId.LVD);
            n.PowerOk = powerOk ? OptionSwitch.On : OptionSwitch.Off;

            foreach (NY6MicronPin mp in n.Pins)
            {
                // The first pin in the mapping with matching port and foot wins. Any later match
                // is never read.
                var pin = prog.IOPinMapping.Pins.FirstOrDefault(p => p.Port == mp.Port && p.Feet == mp.Feet);
                if (pin.Mode == Quaneno.QCode.PinMode.IO || pin.Mode == Quaneno.QCode.PinMode.LED || pin.Mode == Quaneno.QCode.PinMode.Melody || pin.Mode == Quaneno.QCode.PinMode.ActionOut || pin.Mode == Quaneno.QCode.PinMode.ADCINOUT)
                {
                    mp.Type = (pin.Mode == Quaneno.QCode.PinMode.ADCINOUT) ? MicronPinType.ADCINOUT : MicronPinType.NORMAL;
                    // Example: an IO pin with input QuickHigh gets pull-high on here, while an
                    // ADCIN pin with the same input would get it off.
                    if (pin.InputMode == Quaneno.QCode.PinInputMode.Pull || pin.InputMode == Quaneno.QCode.PinInputMode.LVD || pin.InputMode == Quaneno.QCode.PinInputMode.ShareRegPull || pin.InputMode == PinInputMode.QuickHigh)
                    {
                        mp.PullHigh = OptionSwitch.On;
                    }
                    else
                    {
                        mp.PullHigh = OptionSwitch.Off;
                    }
                    mp.RegisterPH = (pin.InputMode == Quaneno.QCode.PinInputMode.ShareRegPull ? OptionSwitch.On : OptionSwitch.Off);
                    // Placed after the input-mode step so that output PullHigh wins over a
                    // non-pull input mode and leaves pull-high on.
                    if (
                        pin.OutputMode == PinOutputMode.PullHigh
                        )
                        mp.PullHigh = OptionSwitch.On;
                    // LargeDriving selects the large sink only. PushPull and PullHigh disable both
                    // sinks, and any remaining output mode enables just the constant sink.
                    if (pin.OutputMode == Quaneno.QCode.PinOutputMode.LargeDriving)
                    {
                        mp.LargeSink = OptionSwitch.On;
                        mp.ConstantSink = OptionSwitch.Off;
                    }
                    else if (pin.OutputMode == Quaneno.QCode.PinOutputMode.PushPull || pin.OutputMode == PinOutputMode.PullHigh)
                    {
                        mp.LargeSink = OptionSwitch.Off;
                        mp.ConstantSink = OptionSwitch.Off;
                    }
                    else
                    {
                        mp.LargeSink = OptionSwitch.Off;
                        mp.ConstantSink = OptionSwitch.On;
                    }
                }
                else if (pin.Mode == Quaneno.QCode.PinMode.ADCIN)
                {
                    mp.Type = MicronPinType.NORMAL;
                    // Differs from the general IO branch: QuickHigh does not pull high, and output
                    // PullHigh does not force pull-high on, though it still clears both sinks.
                    if (pin.InputMode == Quaneno.QCode.PinInputMode.Pull || pin.InputMode == Quaneno.QCode.PinInputMode.LVD || pin.InputMode == Quaneno.QCode.PinInputMode.ShareRegPull)
                    {
                        mp.PullHigh = OptionSwitch.On;
                    }
                    else
                    {
                        mp.PullHigh = OptionSwitch.Off;
                    }
                    mp.RegisterPH = (pin.InputMode == Quaneno.QCode.PinInputMode.ShareRegPull ? OptionSwitch.On : OptionSwitch.Off);
                    if (pin.OutputMode == Quaneno.QCode.PinOutputMode.LargeDriving)
                    {
                        mp.LargeSink = OptionSwitch.On;
                        mp.ConstantSink = OptionSwitch.Off;
                    }
                    else if (pin.OutputMode == Quaneno.QCode.PinOutputMode.PushPull || pin.OutputMode == PinOutputMode.PullHigh)
                    {
                        mp.LargeSink = OptionSwitch.Off;
                        mp.ConstantSink = OptionSwitch.Off;
                    }
                    else
                    {
                        mp.LargeSink = OptionSwitch.Off;
                        mp.ConstantSink = OptionSwitch.On;
                    }
                }
                else if (pin.Mode == Quaneno.QCode.PinMode.CLOCK)
                {
                    mp.Type = MicronPinType.CLOCK;
                    // Pull-high follows the reset mode alone. The register pull-high and sink
                    // switches keep the body's values for clock pins.
                    if (prog.Option.ResetMode == ResetMode.Pull)
                    {
                        mp.PullHigh = OptionSwitch.On;
                    }
                    else
                    {
                        mp.PullHigh = OptionSwitch.Off;
                    }
                }
                else if (pin.Mode == Quaneno.QCode.PinMode.PWM || pin.Mode == PinMode.PWMQ)
                {
                    // PWMQ is handled like PWM: normal type with both pull-high switches off and
                    // sinks untouched.
                    mp.Type = MicronPinType.NORMAL;
                    mp.PullHigh = OptionSwitch.Off;
                    mp.RegisterPH = OptionSwitch.Off;
                }
                else if (pin.Mode == PinMode.PwmPrpPb11 || pin.Mode == PinMode.QuickPulsePb11)
                {
                    // Only the PB11 PWM and quick-pulse modes become FSTPWM pins, always with
                    // pull-high on and register pull-high off.
                    mp.Type = MicronPinType.FSTPWM;
                    mp.PullHigh = OptionSwitch.On;
                    mp.RegisterPH = OptionSwitch.Off;
                }
            }

            // Conversion reads the body after every pin has been processed, so all changes made
            // above are included.
            return ConfigBlockConverter.ConvertFrom(n);
        }
    }
}
