/*
 * Reads voice-output options into ParseInfo.Options.VoiceOutput. Voice_Output first resets the
 * mode to PWM plus DAC before looking for its statement. That combination is therefore the result
 * when the option is absent or cannot be read. The other four handlers each read one keyword
 * setting, for PWM current, PWM quality, ramp up/down or buzzer output, and leave the field
 * unchanged when their statement is absent. Every handler reports ERROR_INVALID_VALUE for a
 * keyword outside its set.
 */
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo
{
    using System.Text.RegularExpressions;
    using Quaneno.QCode.Core;
    using Quaneno.QCode.Core.Project;
    using Quaneno.CodeDom.QCode;
    using Quaneno.QCode.Parser.Service;
    using Core.Token;

    class Visitor_Voice_Output : OptionPinItemVisitor
    {
        #region Constructors (1) 

        public Visitor_Voice_Output(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // Registers the five voice-output tokens in the service's token table.
            Service.TokenTable.AddRange(
                Tokens_VoiceOutput.Voice_Output,
                Tokens_VoiceOutput.RampUpDown,
                Tokens_VoiceOutput.PWM_Current,
                Tokens_VoiceOutput.PWM_Quality,
                Tokens_VoiceOutput.Audio_Output_Buzzer
                );
        }

        #endregion Constructors 

        #region Methods (6) 

        // Public Methods (1) 

        public override void Visit()
        {
            // Voice_Output runs first. The other handlers do not read the mode, so their relative
            // order does not change the result.
            Voice_Output();
            PWM_Current();
            PWM_Quality();
            RampUpDown();
            Audio_Output_Buzzer();
        }



        // Private Methods (5) 

        void Voice_Output()
        {
            // Both outputs are on by default. An invalid value is reported, but the mode stays at
            // this combined default.
            ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Pwm | VoiceOutputMode.Dac;

            CodeVariableAssignStatement stmt;
            string value;
            // GetValue with a token fetches both the statement and its text. When it returns
            // false, the default above remains.
            if (GetValue(Tokens_VoiceOutput.Voice_Output, out stmt, out value))
            {
                if (Regex.IsMatch(value, @"^PWM$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Pwm;
                    return;
                }
                if (Regex.IsMatch(value, @"^DAC$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Dac;
                    return;
                }
                // Spaces or tabs are allowed around the plus, so "PWM + DAC" and "pwm+dac" both
                // select both outputs; "DAC+PWM" is not accepted.
                if (Regex.IsMatch(value, @"^PWM([ \t]*)\+([ \t]*)DAC$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Pwm | VoiceOutputMode.Dac;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        void PWM_Current()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_VoiceOutput.PWM_Current, out stmt, out value))
            {
                // Current accepts Normal, Large or Ultra as whole words, regardless of case.
                if (Regex.IsMatch(value, @"^Normal$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Normal;
                    return;
                }
                if (Regex.IsMatch(value, @"^Large$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Large;
                    return;
                }
                if (Regex.IsMatch(value, @"^Ultra$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Ultra;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);

            }
        }

        void PWM_Quality()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_VoiceOutput.PWM_Quality, out stmt, out value))
            {
                if (Regex.IsMatch(value, @"^High$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.PWM.Quality = PwmQualityMode.High;
                    return;
                }

                // Unlike High, this pattern has no end anchor, so any value beginning with Normal,
                // such as "Normal" or "normal mode", selects Normal quality.
                if (Regex.IsMatch(value, @"^Normal", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.PWM.Quality = PwmQualityMode.Normal;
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
                // Enable maps to true and Disable to false; any other text is an invalid value.
                if (Regex.IsMatch(value, @"^Enable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.RampUpDown = true;
                    return;
                }

                if (Regex.IsMatch(value, @"^Disable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.RampUpDown = false;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        void Audio_Output_Buzzer()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_VoiceOutput.Audio_Output_Buzzer, out stmt, out value))
            {
                // Buzzer output is stored on the PWM settings, not on VoiceOutput itself.
                if (Regex.IsMatch(value, @"^Enable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.PWM.Buzzer = true;
                    return;
                }

                if (Regex.IsMatch(value, @"^Disable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.PWM.Buzzer = false;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        #endregion Methods 
    }
}
