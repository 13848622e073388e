/*
 * Parses the voice output mode, the PWM current level and the ramp up/down switch into
 * ParseInfo.Options.VoiceOutput. Each handler reads one token, maps a fixed set of words to a
 * value and reports anything else as invalid. A missing token leaves the earlier value in place,
 * except for the output mode, which is reset to PWM plus DAC on each visit.
 */
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.VALRATRA
{
    /// <summary>
    /// Visitor for voice output tokens, valid for VALRATRA.
    /// </summary>
    class Visitor_Voice_Output_NY7A : OptionPinItemVisitor
    {
        /// <summary>
        /// Constructors a new instance of <see cref="Visitor_Voice_Output_NY7A"/> using specified <see cref="OptionAndIOPinSectionsVisitor"/>.
        /// </summary>
        /// <param name="visitor">A <see cref="OptionAndIOPinSectionsVisitor"/> instance.</param>
        public Visitor_Voice_Output_NY7A(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[] {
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
        private void Voice_Output()
        {
            // The default is set before the token is read, so a section without a voice output
            // statement ends up with PwmAndDac.
            ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.PwmAndDac;
            CodeVariableAssignStatement stmt;
            string strValue;
            if (!GetValue(Tokens_VoiceOutput.Voice_Output,
                          out stmt,
                          out strValue))
                return;
            else if (IsMatch(strValue, "PWM"))
                ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Pwm;
            else if (IsMatch(strValue, "DAC"))
                ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Dac;
            else if (Regex.IsMatch(strValue, "^PWM([ \\t]*)\\+([ \\t]*)DAC$", RegexOptions.IgnoreCase))
                ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.PwmAndDac;
            else
                ERROR_INVALID_VALUE(stmt);
        }

        private void PWM_Current()
        {
            CodeVariableAssignStatement stmt;
            string strValue;
            if (!GetValue(Tokens_VoiceOutput.PWM_Current,
                         out stmt,
                         out strValue))
                return;
            else if (IsMatch(strValue, "Normal"))
                ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Normal;
            else if (IsMatch(strValue, "Ultra"))
                ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Ultra;
            else
                ERROR_INVALID_VALUE(stmt);
        }

        private void RampUpDown()
        {
            CodeVariableAssignStatement stmt;
            string strValue;
            if (!GetValue(Tokens_VoiceOutput.RampUpDown,
                          out stmt,
                          out strValue))
                return;
            else if (IsMatch(strValue, "Enable"))
                ParseInfo.Options.VoiceOutput.RampUpDown = true;
            else if (IsMatch(strValue, "Disable"))
                ParseInfo.Options.VoiceOutput.RampUpDown = false;
            else
                ERROR_INVALID_VALUE(stmt);
        }
    }
}
