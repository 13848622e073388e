/*
 * Reads the Voice_Output, RampUpDown and Gain option items into ParseInfo.Options.VoiceOutput.
 * Each value is matched against anchored, case-insensitive patterns. Text that matches none is
 * reported with ERROR_INVALID_VALUE and leaves the setting unchanged. The three items are handled
 * independently, and none checks another's value.
 */
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Core;
using Quaneno.CodeDom.QCode;
using System.Text.RegularExpressions;
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.VALRATRA
{
    // PROCESS Voice_Output ITEMS
    internal class Visitor_Voice_Output : OptionPinItemVisitor
    {
        public Visitor_Voice_Output(OptionAndIOPinSectionsVisitor visitor) : base(visitor)
        {
            // Registers the three tokens that the handlers below look up.
            Service.TokenTable.AddRange(new string[]{ Tokens_VoiceOutput.Voice_Output,
                Tokens_VoiceOutput.RampUpDown  ,
                Tokens_VoiceOutput.Gain});
        }
        public override void Visit()
        {
            Voice_Output();
            RampUpDown();
            Gain();
        }


        /// <summary>
        /// Set Voice Output Mode to DAC
        /// Set Voice Output Mode to Push-Pull
        /// </summary>
        private void Voice_Output()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_VoiceOutput.Voice_Output, out stmt, out value))
                return;

            // Matching is case-insensitive but exact, so "dac" is accepted and "DAC1" is rejected.
            if (Regex.IsMatch(value, "^DAC$", RegexOptions.IgnoreCase))
                ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Dac;
            else if (Regex.IsMatch(value, "^Push-Pull$", RegexOptions.IgnoreCase))
                ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.PushPull;
            else
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
        }
        /// <summary>
        /// Set RampUpDown to Enable
        /// Set RampUpDown to Disable
        /// </summary>
        private void RampUpDown()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_VoiceOutput.RampUpDown, out stmt, out value))
                return;

            // Only the whole words "Enable" or "Disable", in any case, are accepted.
            if (Regex.IsMatch(value, "^Enable$", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.VoiceOutput.RampUpDown = true;
                return;
            }
            else if (Regex.IsMatch(value, "^Disable$", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.VoiceOutput.RampUpDown = false;
                return;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
        }
        /// <summary>
        /// Set Gain to 50%
        /// Set Gain to 66%
        /// Set Gain to 83%
        /// Set Gain to 100%
        /// </summary>
        private void Gain()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_VoiceOutput.Gain, out stmt, out value))
                return;

            // The percent sign is required; for example, "50" alone is rejected. Gain is stored
            // under the PP settings whatever the selected Mode is.
            if (Regex.IsMatch(value, "^50%$", RegexOptions.IgnoreCase))
                ParseInfo.Options.VoiceOutput.PP.Gain = PPGain.Gain_50;
            else if (Regex.IsMatch(value, "^66%$", RegexOptions.IgnoreCase))
                ParseInfo.Options.VoiceOutput.PP.Gain = PPGain.Gain_66;
            else if (Regex.IsMatch(value, "^83%$", RegexOptions.IgnoreCase))
                ParseInfo.Options.VoiceOutput.PP.Gain = PPGain.Gain_83;
            else if (Regex.IsMatch(value, "^100%$", RegexOptions.IgnoreCase))
                ParseInfo.Options.VoiceOutput.PP.Gain = PPGain.Gain_100;
            else
                ERROR_INVALID_VALUE(stmt);

        }

    }
}
