/*
 * Reads the voice output options: output mode, PWM current level and ramp up/down. Each value is
 * matched case-insensitively against whole-string patterns and stored in
 * ParseInfo.Options.VoiceOutput, and unrecognized text is reported as invalid. The output mode is
 * set to PWM+DAC before anything is read, so that remains the result when the statement is
 * missing.
 */
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY6
{
    internal class Visitor_Voice_Output : OptionPinItemVisitor
    {
        public Visitor_Voice_Output(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new[]
                                            {
                                                Tokens_VoiceOutput.Voice_Output,
                                                Tokens_VoiceOutput.RampUpDown,
                                                Tokens_VoiceOutput.PWM_Current
                                            });
        }

        public override void Visit()
        {
            Voice_Output();
            PWM_Current();
            RampUpDown();
        }

        private void Voice_Output()
        {
            // The default is written before the lookup, so a missing statement and a rejected
            // value both leave PwmAndDac in place.
            ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.PwmAndDac;
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_VoiceOutput.Voice_Output, out stmt, out value))
            {
                if (Regex.IsMatch(value, "^PWM$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Pwm;
                    return;
                }
                if (Regex.IsMatch(value, "^DAC$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Dac;
                    return;
                }
                // Spaces or tabs are allowed around the plus, as in "pwm + dac"; the reverse
                // order, DAC+PWM, is not accepted.
                if (Regex.IsMatch(value, "^PWM([ \\t]*)\\+([ \\t]*)DAC$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.PwmAndDac;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void PWM_Current()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_VoiceOutput.PWM_Current, out stmt, out value))
            {
                // Only Normal and Ultra are recognized, each as the whole value; the anchors
                // reject text such as "Normal current".
                if (Regex.IsMatch(value, "^Normal$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Normal;
                    return;
                }
                if (Regex.IsMatch(value, "^ultra$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Ultra;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void RampUpDown()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_VoiceOutput.RampUpDown, out stmt, out value))
            {
                // Enable and Disable map to true and false; without the statement RampUpDown keeps
                // its prior value.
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
