/*
 * Reads the oscillator and low-voltage-reset options of a script into ParseInfo.Options.OSC. The
 * high clock frequency goes through the base Visit dispatcher. The five other settings are read by
 * parameterless methods that look up their own statement by token and return without storing
 * anything when GetValue fails. Each value is matched ignoring case against a fixed set of names
 * and stored as an enum or flag, or else reported as invalid. Choosing an external crystal also
 * claims the oscillator input and output pins.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Parser.Service;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    internal class Visitor_OSC : OptionPinItemVisitor
    {
        public Visitor_OSC(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            this.Service.TokenTable.AddRange(new string[]{
               Tokens_OSC.High_Clock_Frequency
              ,Tokens_OSC.High_Clock_Source
              ,Tokens_OSC.Low_Clock_Source
              ,Tokens_OSC.LVR
              ,Tokens_OSC.Sleep
              ,Tokens_OSC.LVR_When_Halt
               });
        }

        public override void Visit()
        {
            Visit(this.High_Clock_Frequency, Tokens_OSC.High_Clock_Frequency);
            this.High_Clock_Source();
            this.Low_Clock_Source();
            this.LVR();
            this.Sleep();
            this.LVR_When_Halt();
        }

        /// <summary>
        /// GetHz yields the frequency in Hz, which is scaled to MHz and accepted only at 12, 16, 24
        /// or 32. The accepted value is scaled back and cast to ClockMode, so 16 MHz is stored as
        /// the ClockMode numbered 16000000. Both a value GetHz cannot read and an unsupported
        /// frequency, such as 20 MHz, end in the invalid-value error.
        /// </summary>
        private void High_Clock_Frequency(CodeVariableAssignStatement stmt)
        {
            double freq;

            if (CodeVariableAssignStmtService.GetHz(stmt, out freq))
            {
                freq /= 1000000;

                if ((freq == 12) || (freq == 16) || (freq == 24) || (freq == 32))
                {
                    this.ParseInfo.Options.OSC.HighClock = (ClockMode)((int)(freq * 1000000));
                    return;
                }
            }

            this.ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// I_HRC and E_HXT must match the whole value, ignoring case, so i_hrc is accepted. E_HXT
        /// is accepted only on chips with the EHXT hardware function; on other chips it falls
        /// through to the invalid-value error.
        /// </summary>
        private void High_Clock_Source()
        {
            CodeVariableAssignStatement stmt = null;
            string source;

            if (!GetValue(Tokens_OSC.High_Clock_Source, out stmt, out source))
                return;

            if (System.Text.RegularExpressions.Regex.IsMatch(source, "^I_HRC$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                this.ParseInfo.Options.OSC.HighClockMode = OscillatorMode.I_HRC;
                return;
            }

            if (System.Text.RegularExpressions.Regex.IsMatch(source, "^E_HXT$", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
                && ParseInfo.CurrentChip.Supports(Quaneno.Core.HardwareFunction.EHXT))
            {
                this.ParseInfo.Options.OSC.HighClockMode = OscillatorMode.E_HXT;

                // The external crystal needs both oscillator pins. Each pin is claimed separately
                // and a failure is reported against that pin, but E_HXT stays selected and the
                // second claim is still attempted.
                IoPin pin = this.ParseInfo.IoPinManager.GetPinByCapability(IOPinUsedType.OscillatorOUT);

                if (!this.SetPin(pin, IOPinUsedType.OscillatorOUT))
                    this.Owner.ERROR_PIN_HAS_USED(stmt, pin);

                pin = this.ParseInfo.IoPinManager.GetPinByCapability(IOPinUsedType.OscillatorIN);

                if (!this.SetPin(pin, IOPinUsedType.OscillatorIN))
                    this.Owner.ERROR_PIN_HAS_USED(stmt, pin);

                return;
            }

            this.ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Mirrors High_Clock_Source for the low clock. It accepts I_LRC or E_LXT, with E_LXT gated
        /// by the chip's EHXT function and claiming the OscillatorOUT and OscillatorIN
        /// capabilities.
        /// </summary>
        private void Low_Clock_Source()
        {
            CodeVariableAssignStatement stmt = null;
            string source;

            if (!GetValue(Tokens_OSC.Low_Clock_Source, out stmt, out source))
                return;

            if (System.Text.RegularExpressions.Regex.IsMatch(source, "^I_LRC$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                this.ParseInfo.Options.OSC.LowClockMode = OscillatorMode.I_LRC;
                return;
            }

            if (System.Text.RegularExpressions.Regex.IsMatch(source, "^E_LXT$", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
                && CurrentChip.Supports(Quaneno.Core.HardwareFunction.EHXT))
            {
                this.ParseInfo.Options.OSC.LowClockMode = OscillatorMode.E_LXT;

                IoPin pin = this.ParseInfo.IoPinManager.GetPinByCapability(IOPinUsedType.OscillatorOUT);

                if (!this.SetPin(pin, IOPinUsedType.OscillatorOUT))
                    this.Owner.ERROR_PIN_HAS_USED(stmt, pin);

                pin = this.ParseInfo.IoPinManager.GetPinByCapability(IOPinUsedType.OscillatorIN);

                if (!this.SetPin(pin, IOPinUsedType.OscillatorIN))
                    this.Owner.ERROR_PIN_HAS_USED(stmt, pin);

                return;
            }

            this.ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// VoltageConverter parses the text into a VoltageMode; unparsable text is reported as
        /// invalid.
        /// </summary>
        private void LVR()
        {
            CodeVariableAssignStatement stmt = null;
            string source;

            if (!GetValue(Tokens_OSC.LVR, out stmt, out source))
                return;

            VoltageMode voltage;

            if (Converter.VoltageConverter.TryParse(source, out voltage))
            {
                this.ParseInfo.Options.OSC.LVR = voltage;
                return;
            }

            this.ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// RTC_Only and All_Off map to the RTC and AllOff sleep modes, matched as whole values
        /// ignoring case.
        /// </summary>
        private void Sleep()
        {
            CodeVariableAssignStatement stmt = null;
            string source;

            if (!GetValue(Tokens_OSC.Sleep, out stmt, out source))
                return;

            if (System.Text.RegularExpressions.Regex.IsMatch(source, "^RTC_Only$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                this.ParseInfo.Options.OSC.Sleep = Core.SleepMode.RTC;
                return;
            }

            if (System.Text.RegularExpressions.Regex.IsMatch(source, "^All_Off$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                this.ParseInfo.Options.OSC.Sleep = Core.SleepMode.AllOff;
                return;
            }

            // The script value Touch is mapped to Core.SleepMode.Halt_Touch.
            if (System.Text.RegularExpressions.Regex.IsMatch(source, "^Touch$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                this.ParseInfo.Options.OSC.Sleep = Core.SleepMode.Halt_Touch;
                return;
            }

            this.ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Only Enable or Disable are accepted, setting OSC.LVR_Halt to true or false.
        /// </summary>
        private void LVR_When_Halt()
        {
            CodeVariableAssignStatement stmt = null;
            string source;

            if (!GetValue(Tokens_OSC.LVR_When_Halt, out stmt, out source))
                return;

            if (System.Text.RegularExpressions.Regex.IsMatch(source, "^Enable$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                this.ParseInfo.Options.OSC.LVR_Halt = true;
                return;
            }

            if (System.Text.RegularExpressions.Regex.IsMatch(source, "^Disable$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                this.ParseInfo.Options.OSC.LVR_Halt = false;
                return;
            }

            this.ERROR_INVALID_VALUE(stmt);
        }
    }
}
