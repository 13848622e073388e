/*
 * Validates the oscillator option keys and stores them in ParseInfo.Options.OSC. The constructor
 * registers the High_Clock_Frequency, Sleep and LVR_When_Halt keys, and Visit passes each one to
 * its handler. Values that match none of the accepted forms are reported with ERROR_INVALID_VALUE.
 */
using System.Collections.Generic;
using Quaneno.CodeDom.QCode;
using System.Text.RegularExpressions;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1EF
{
    class Visitor_OSC : OptionPinItemVisitor
    {
        public Visitor_OSC(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            base.Service.TokenTable.AddRange(new string[] {
                Tokens_OSC.High_Clock_Frequency
                , Tokens_OSC.Sleep
                , Tokens_OSC.LVR_When_Halt
                });
        }

        public override void Visit()
        {
            Visit(High_Clock_Frequency, Tokens_OSC.High_Clock_Frequency);
            Visit(Sleep, Tokens_OSC.Sleep);
            Visit(LVR_When_Halt, Tokens_OSC.LVR_When_Halt);
        }

        private void High_Clock_Frequency(CodeVariableAssignStatement stmt)
        {
            double value;
            // GetHz returns hertz, which is divided down to MHz and compared exactly. For example,
            // 32000000 becomes 32 and selects C_32MHz, while 33000000 matches nothing and reaches
            // the error.
            if (Quaneno.QCode.Parser.Service.CodeVariableAssignStmtService.GetHz(stmt, out value))
            {
                value /= 1000000;
                if (value == 16)
                {
                    ParseInfo.Options.OSC.HighClock = ClockMode.C_16MHz;
                    return;
                }
                else if (value == 32)
                {
                    ParseInfo.Options.OSC.HighClock = ClockMode.C_32MHz;
                    return;
                }
                else if (value == 40)
                {
                    ParseInfo.Options.OSC.HighClock = ClockMode.C_40MHz;
                    return;
                }
                else if (value == 48)
                {
                    // HighClock is assigned C_48MHz before the chip check. On a chip without
                    // Clock_48MHz support, the field keeps that value and control falls through to
                    // the error.
                    ParseInfo.Options.OSC.HighClock = ClockMode.C_48MHz;
                    if (ParseInfo.CurrentChip.Supports(QCode.Core.Service.Chip.QCodeFunction.Clock_48MHz))
                        return;
                }
            }

            ERROR_INVALID_VALUE(stmt);
        }

        private void Sleep(CodeVariableAssignStatement stmt)
        {
            string valueStr;
            if (GetValue(stmt, out valueStr))
            {
                // The patterns are anchored and ignore case, so rtc_only matches but RTC_Only_X
                // does not.
                if (Regex.IsMatch(valueStr, "^RTC_Only$", RegexOptions.IgnoreCase))
                    ParseInfo.Options.OSC.Sleep = Core.SleepMode.RTC;
                else if (Regex.IsMatch(valueStr, "^All_Off$", RegexOptions.IgnoreCase))
                    ParseInfo.Options.OSC.Sleep = Core.SleepMode.AllOff;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }

        private void LVR_When_Halt(CodeVariableAssignStatement stmt)
        {
            string valueStr;
            if (GetValue(stmt, out valueStr))
            {
                // Uses the same whole-value, case-insensitive matching as Sleep, mapped onto the
                // LVR_Halt flag.
                if (Regex.IsMatch(valueStr, "^Enable$", RegexOptions.IgnoreCase))
                    ParseInfo.Options.OSC.LVR_Halt = true;
                else if (Regex.IsMatch(valueStr, "^Disable$", RegexOptions.IgnoreCase))
                    ParseInfo.Options.OSC.LVR_Halt = false;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
