/*
 * Builds the NY4B configuration block from a program: it copies IR, PWM current and voltage
 * options into the NY4MaskRom body, derives three on/off switches, then sets each pin of ports A
 * and B from its mode before converting the body with ConfigBlockConverter.ConvertFrom. Pins whose
 * mode matches no branch keep the body's previous values.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Core;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY45.Chip.Profiles
{
    class NY4BChipProfile : ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(QCodeProgramOld prog)
        {
            var body = prog.Option.Body as NY4MaskRom;
            body.IrCarry = prog.Option.IrActive;
            body.IrFreq = prog.Option.IrFreq;
            body.PwmCurrent = (PwmCurrent)prog.Option.GetValue(OptionId.PwmCurrent);
            body.Vdd = prog.Option.Voltage;

            var config = prog.Context.ServiceProvider.GetService<IProgramConfig>();

            // The three flags start false so that any series other than NY4BC writes Normal for
            // LVD, volume control and pseudo 10-bit PWM, whatever the options hold.
            var mclr = false;
            var volume = false;
            var level_10bit = false;


            if(prog.Option.Body.Series == ChipSeries.NY4BC)
            {
                // Each option is compared with Equals on the value returned by GetValue, so only
                // an exact OptionSwitch.Switch turns a flag on. The LVD option feeds the variable
                // named mclr, which ends up in body.Lvd.
                if (OptionSwitch.Switch.Equals(prog.Option.GetValue(OptionId.LVD)))
                    mclr = true;
                if (OptionSwitch.Switch.Equals(prog.Option.GetValue(OptionId.VolumeControl)))
                    volume = true;
                if (OptionSwitch.Switch.Equals(prog.Option.GetValue(OptionId.EnablePseudoPwmOutput)))
                    level_10bit = true;
            }

            body.Lvd = mclr ? OptionSwitch.Switch : OptionSwitch.Normal;
            body.VolumeControl = volume ? OptionSwitch.Switch : OptionSwitch.Normal;
            body.Pseudo10BitPwm = level_10bit ? OptionSwitch.Switch : OptionSwitch.Normal;

            // Visits every MicronPort value from PortA to PortB, with feet 0 to 3 on each.
            for (MicronPort port = MicronPort.PortA; port <= MicronPort.PortB; port++)
            {
                for (int feet = 0; feet < 4; feet++)
                {
                    Pin pin = prog.getIOPin(port, feet);
                    var micron = body.Pins.First(p => p.Port == port && p.Feet == feet) as NY4MicronPin;

                    if (pin.Mode == PinMode.Input)
                    {
                        micron.Type = MicronPinType.OpenDrain;
                        // Only the aperiodic, unset and toggle-switch cases set a Schmitt input;
                        // other input modes leave InputType as the body held it.
                        if (pin.InputMode == PinInputMode.Apereodical || pin.InputMode == PinInputMode.None || pin.InputMode == PinInputMode.ToggleSwitch)
                        {
                            micron.InputType = MicronPinInputType.Schmitt;
                        }
                        // The pull-up is copied straight from the pin, so here it can be set as
                        // well as cleared.
                        micron.PullHighR = pin.PullHighResist;
                    }
                    else if (pin.Mode == PinMode.Output)
                    {
                        micron.Type = MicronPinType.OpenDrain;
                        if (pin.InputMode == PinInputMode.Apereodical)
                        {
                            micron.InputType = MicronPinInputType.Schmitt;
                        }


                        // Runs after the aperiodic check, so PWM and oscillator outputs end with a
                        // Schmitt input whatever InputMode was.
                        if (pin.OutputMode == PinOutputMode.Pwm2Out || pin.OutputMode == PinOutputMode.OscOut || pin.OutputMode ==  PinOutputMode.Pwm1Out)
                        {
                            micron.InputType = MicronPinInputType.Schmitt;
                        }
                        micron.PullHighR = pin.PullHighResist;
                    }

                    else if (pin.Mode == PinMode.Reset)
                    {
                        micron.Type = MicronPinType.ResetPos;

                        // For a reset pin, both negative modes give a Schmitt input and every
                        // other mode gives CMOS level; only plain Negative also clears the
                        // pull-up.
                        var mode = (ResetMode)prog.Option.GetValue(OptionId.ResetMode);
                        if (mode == ResetMode.Negative || mode == ResetMode.NegativeOsc)
                        {
                            micron.InputType = MicronPinInputType.Schmitt;
                        }
                        else
                        {
                            micron.InputType = MicronPinInputType.CmosLevel;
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
