/*
 * Validates the echo sound-effect entries of an option section and writes them into
 * ParseInfo.Options.SoundEffect, for ADPCM channel 1 echo and for ADM echo. The constructor
 * registers the entry tokens with Service, and Visit then runs one handler per token in a fixed
 * order. Each handler reads the statement's value and checks it against a range or a word list,
 * then either stores it or calls ERROR_INVALID_VALUE. The ADPCM entries interact: a Delay preset
 * sets both delay time and repeat count. Handlers therefore consult Service.Contains to reject
 * entries that would set the same fields a second way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    class Visitor_SoundEffect : OptionItemVisitor
    {
        public Visitor_SoundEffect(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // Registers all eleven entry tokens, seven ADPCM and four ADM, with Service's token
            // table before any handler runs.
            Service.TokenTable.AddRange(new string[]
            {
                Tokens_SoundEffect.ADPCM_Echo_Max_SR,
                Tokens_SoundEffect.ADPCM_Echo_Quality,
                Tokens_SoundEffect.ADPCM_Echo_DelayTime,
                Tokens_SoundEffect.ADPCM_Echo_Repeat,
                Tokens_SoundEffect.ADPCM_Echo_Delay,
                Tokens_SoundEffect.ADPCM_Echo_UD_Delay,
                Tokens_SoundEffect.ADPCM_Echo_UD_Repeat,
                Tokens_SoundEffect.ADM_Echo_DelayTime,
                Tokens_SoundEffect.ADM_Echo_Repeat,
                Tokens_SoundEffect.ADM_Echo_Max_SR,
                Tokens_SoundEffect.ADM_Echo_Quality,
            });
        }

        public override void Visit()
        {
            // The four plain ADPCM entries come first and the Delay preset and UD_ entries follow,
            // so a later handler's write to DelayTime or RepeatTimes replaces an earlier one.
            Visit(ADPCM_Echo_Max_SampleRate, Tokens_SoundEffect.ADPCM_Echo_Max_SR);
            Visit(ADPCM_Echo_Quality, Tokens_SoundEffect.ADPCM_Echo_Quality);
            Visit(ADPCM_Echo_DelayTime, Tokens_SoundEffect.ADPCM_Echo_DelayTime);
            Visit(ADPCM_Echo_Repeat, Tokens_SoundEffect.ADPCM_Echo_Repeat);
            // A preset overrides both delay time and repeat count, so it is rejected when
            // DelayTime or Repeat is also given; the UserDefine preset instead requires the UD_
            // entries to be present.
            Visit(ADPCM_Echo_Delay, Tokens_SoundEffect.ADPCM_Echo_Delay);
            // The UD_ handlers run after the preset. With Delay = UserDefine the preset handler
            // stores nothing, and these two supply the delay and repeat values.
            Visit(ADPCM_Echo_UD_Delay, Tokens_SoundEffect.ADPCM_Echo_UD_Delay);
            Visit(ADPCM_Echo_UD_Repeat, Tokens_SoundEffect.ADPCM_Echo_UD_Repeat);

            // ADM echo has no preset, so its four entries are independent and write only ADM_Echo.
            Visit(ADM_DelayTime, Tokens_SoundEffect.ADM_Echo_DelayTime);
            Visit(ADM_Repeat, Tokens_SoundEffect.ADM_Echo_Repeat);
            Visit(ADM_Max_SampleRate, Tokens_SoundEffect.ADM_Echo_Max_SR);
            Visit(ADM_Quality, Tokens_SoundEffect.ADM_Echo_Quality);
        }

        private void ADPCM_Echo_DelayTime(CodeVariableAssignStatement stmt)
        {
            float value;
            // GetMS yields milliseconds as a float. Only 50 to 1200 inclusive is accepted and the
            // fraction is dropped, so 250.8 is stored as 250.
            if (CodeVariableAssignStmtService.GetMS(stmt, out value) && 
                value >= 50 && value <= 1200)
            {
                ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.DelayTime = (int)value;
            }
            else ERROR_INVALID_VALUE(stmt);
        }

        private void ADPCM_Echo_Repeat(CodeVariableAssignStatement stmt)
        {
            int value;
            // If the value can't be read as an int, nothing is stored and this method raises no
            // error itself. A readable value outside 1 to 6 is reported.
            if (GetValue(stmt, out value))
            {
                if (value >= 1 && value <= 6)
                    ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.RepeatTimes = value;
                else ERROR_INVALID_VALUE(stmt);
            }
        }

        private void ADPCM_Echo_Max_SampleRate(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                int rate;
                // FreqConverter turns the text into an integer rate, and only the four listed
                // rates are accepted, so a value converting to 11025 is reported as invalid.
                if (FreqConverter.ConvertToINT(value, out rate) &&
                    (rate == 8000 || rate == 10000 || rate == 12000 || rate == 16000))
                    ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.MaxSamplingRate = rate;
                else ERROR_INVALID_VALUE(stmt);
            }
        }

        private void ADPCM_Echo_Quality(CodeVariableAssignStatement stmt)
        {
            string value;
            if(GetValue(stmt,out value))
            {
                // The patterns are anchored and case-insensitive, so "high" matches. The value is
                // not trimmed here, so " High" with a leading space does not match.
                if (Regex.IsMatch(value, "^High$", RegexOptions.IgnoreCase))
                    ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.AdvanceQuality = true;
                else if (Regex.IsMatch(value, "^Low$", RegexOptions.IgnoreCase))
                    ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.AdvanceQuality = false;
                else ERROR_INVALID_VALUE(stmt);
            }
        }

        private void ADPCM_Echo_Delay(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value)) return;
            // A preset given together with either plain entry is rejected before its value is
            // examined, whichever entry appears first in the source.
            if (Service.Contains(Tokens_SoundEffect.ADPCM_Echo_DelayTime) ||
                Service.Contains(Tokens_SoundEffect.ADPCM_Echo_Repeat))
            {
                ERROR_INVALID_VALUE(stmt); return;
            }
            if (Regex.IsMatch(value, "^Short$", RegexOptions.IgnoreCase))
            {
                // Each named preset writes both fields: Short gives 160 ms and 2 repeats, Middle
                // gives 200 ms and 4, and Long gives 200 ms and 6.
                ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.DelayTime = 160;
                ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.RepeatTimes = 2;
            }
            else if (Regex.IsMatch(value, "^Middle$", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.DelayTime = 200;
                ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.RepeatTimes = 4;
            }
            else if (Regex.IsMatch(value, "^Long$", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.DelayTime = 200;
                ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.RepeatTimes = 6;
            }
            else if (Regex.IsMatch(value, "^UserDefine$", RegexOptions.IgnoreCase))
            {
                // UserDefine stores nothing itself and only checks that both UD_ entries exist.
                // The UD_ handlers, visited next, fill in the values.
                if (!Service.Contains(Tokens_SoundEffect.ADPCM_Echo_UD_Repeat) ||
                    !Service.Contains(Tokens_SoundEffect.ADPCM_Echo_UD_Delay))
                    ERROR_INVALID_VALUE(stmt);
            }
            else
            {
                // Any other text is tried as a time, so Delay also accepts a direct delay from 50
                // to 1200 ms, truncated to whole milliseconds. The repeat count is then left
                // unchanged.
                float ms;
                if (TimeConverter.ConvertToMS(value, out ms) && 
                    ms >= 50 && ms <= 1200)
                    ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.DelayTime = (int)ms;
                else ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// True when the preset entry is given with any value other than UserDefine.
        /// </summary>
        private bool EchoDelayIsPreset()
        {
            CodeVariableAssignStatement delay;
            string value;
            // If the Delay entry exists but its value can't be fetched, the negated conjunction is
            // true, so the entry still counts as a preset.
            return Service.Contains(Tokens_SoundEffect.ADPCM_Echo_Delay) &&
                !(Service.GetValue(Tokens_SoundEffect.ADPCM_Echo_Delay, out delay, out value) == true &&
                  Regex.IsMatch(value, "^UserDefine$", RegexOptions.IgnoreCase));
        }

        private void ADPCM_Echo_UD_Delay(CodeVariableAssignStatement stmt)
        {
            // A user-defined delay conflicts with a preset other than UserDefine and with the plain
            // DelayTime entry, either of which would also set the delay.
            if (EchoDelayIsPreset() ||
                Service.Contains(Tokens_SoundEffect.ADPCM_Echo_DelayTime)) 
            { ERROR_INVALID_VALUE(stmt); return; }
            float ms;
            // Applies the same 50 to 1200 ms rule and truncation as the plain DelayTime entry and
            // writes the same DelayTime field.
            if (CodeVariableAssignStmtService.GetMS(stmt, out ms) && ms >= 50 && ms <= 1200)
                ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.DelayTime = (int)ms;
            else ERROR_INVALID_VALUE(stmt);
        }

        private void ADPCM_Echo_UD_Repeat(CodeVariableAssignStatement stmt)
        {
            // A user-defined repeat conflicts with a preset other than UserDefine and with the
            // plain Repeat entry.
            if (EchoDelayIsPreset() ||
                Service.Contains(Tokens_SoundEffect.ADPCM_Echo_Repeat))
            { ERROR_INVALID_VALUE(stmt); return; }
            int value;
            // Applies the same 1 to 6 range as the plain Repeat entry and writes the same
            // RepeatTimes field.
            if (GetValue(stmt, out value))
            {
                if (value >= 1 && value <= 6) ParseInfo.Options.SoundEffect.ADPCM_CH1_Echo.RepeatTimes = value;
                else ERROR_INVALID_VALUE(stmt);
            }
        }

        private void ADM_DelayTime(CodeVariableAssignStatement stmt)
        {
            float value;
            // Applies the same range and truncation as the ADPCM DelayTime handler but stores into
            // ADM_Echo; for example, 1200.5 is rejected because it exceeds 1200.
            if (CodeVariableAssignStmtService.GetMS(stmt, out value) && value >= 50 && value <= 1200)
                ParseInfo.Options.SoundEffect.ADM_Echo.DelayTime = (int)value;
            else ERROR_INVALID_VALUE(stmt);
        }

        private void ADM_Repeat(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                if (value >=  1 && value <= 6)
                    ParseInfo.Options.SoundEffect.ADM_Echo.RepeatTimes = value;
                else ERROR_INVALID_VALUE(stmt);
            }
        }

        private void ADM_Max_SampleRate(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                int rate;
                // Accepts the same four rates as the ADPCM sample-rate entry.
                if (FreqConverter.ConvertToINT(value, out rate) &&
                    (rate == 8000 || rate == 10000 || rate == 12000 || rate == 16000))
                    ParseInfo.Options.SoundEffect.ADM_Echo.MaxSamplingRate = rate;
                else ERROR_INVALID_VALUE(stmt);
            }
        }

        private void ADM_Quality(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // Matches the same anchored, case-insensitive, untrimmed words as the ADPCM
                // quality entry.
                if (Regex.IsMatch(value, "^High$", RegexOptions.IgnoreCase))
                    ParseInfo.Options.SoundEffect.ADM_Echo.AdvanceQuality = true;
                else if (Regex.IsMatch(value, "^Low$", RegexOptions.IgnoreCase))
                    ParseInfo.Options.SoundEffect.ADM_Echo.AdvanceQuality = false;
                else ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
