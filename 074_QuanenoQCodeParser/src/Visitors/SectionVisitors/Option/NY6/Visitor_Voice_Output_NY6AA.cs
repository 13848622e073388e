/*
 * Parses a reduced set of voice output options: the output mode, which must be exactly PWM, and
 * the PWM current level, Normal or Ultra. Both are matched case-insensitively as whole strings. No
 * default mode is written, so Options.VoiceOutput.Mode keeps its prior value when the statement is
 * absent. No ramp up/down token is registered here.
 */
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY6
{
    internal class Visitor_Voice_Output_NY6AA : OptionPinItemVisitor
    {
        public Visitor_Voice_Output_NY6AA(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new[]
                                            {
                                                Tokens_VoiceOutput.Voice_Output,
                                                Tokens_VoiceOutput.PWM_Current
                                            });
        }

        public override void Visit()
        {
            Voice_Output();
            PWM_Current();
        }

        private void Voice_Output()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_VoiceOutput.Voice_Output, out stmt, out value))
            {
                // DAC and PWM+DAC are not accepted here; anything other than PWM is reported
                // invalid.
                if (Regex.IsMatch(value, "^PWM$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Pwm;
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
                // Normal and Ultra map to the two PwmCurrentMode values; any other text is
                // reported invalid.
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
    }
}
