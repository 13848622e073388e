/*
 * Reads the voice output options into ParseInfo.Options.VoiceOutput: the output mode, the PWM
 * current and the ramp up/down switch. Visit handles them in that order, and none of them depends
 * on another. Voice_Output resets Mode to PwmAndDac before reading. That default therefore remains
 * whenever the statement is absent, unreadable or invalid.
 */
using System.Collections.Generic;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY5
{
    class Visitor_Voice_Output : OptionPinItemVisitor
    {
        public Visitor_Voice_Output(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            this.Service.TokenTable.AddRange(new string[] 
            { 
                Tokens_VoiceOutput.Voice_Output,
                Tokens_VoiceOutput.RampUpDown,
                Tokens_VoiceOutput.PWM_Current,

            });
        }

        public override void Visit()
        {
            Voice_Output();
            PWM_Current();
            RampUpDown();
        }
        void Voice_Output()
        {
            // The default is written on every visit, so an earlier Mode value never carries over.
            ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.PwmAndDac;
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_VoiceOutput.Voice_Output, out stmt, out value))
            {
                if (IsMatch(value, "PWM"))
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Pwm;
                    return;
                }

                if (IsMatch(value, "DAC"))
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Dac;
                    return;
                }


                // The combined form uses its own anchored, case-insensitive pattern that allows
                // spaces or tabs around the plus, for example "pwm + dac" or "PWM+DAC".
                if (Regex.IsMatch(value, "^PWM([ \\t]*)\\+([ \\t]*)DAC$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.PwmAndDac;
                    return;
                }

                // After this error, Mode stays at the PwmAndDac default set at the start.
                ERROR_INVALID_VALUE(stmt);
            }
        }

        void PWM_Current()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_VoiceOutput.PWM_Current, out stmt, out value))
            {
                // The match is exact apart from case, with no trimming, so "Normal " is reported
                // as invalid. PWM.Current is untouched when the statement is absent.
                if (Regex.IsMatch(value, "^Normal$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Normal;
                    return;
                }

                if (Regex.IsMatch(value, "^Large$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Large;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }
        void RampUpDown()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_VoiceOutput.RampUpDown, out stmt, out value))
            {
                // Only Enable or Disable change RampUpDown. An absent statement leaves it
                // unchanged, and any other text is reported as invalid.
                if (Regex.IsMatch(value, "^Enable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.RampUpDown = true;
                    return;
                }

                if (Regex.IsMatch(value, "^Disable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.RampUpDown = false;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }
        
    }
}
