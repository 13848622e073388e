/*
 * Holds the NY7 chip's voice options: a rule-bound factor and a play speed picked from a list of
 * rates. A play-speed change is written into the section's sample rate for voice sections and
 * raised as "PlaySpeed". Play time instead turns the chosen rate into hertz through
 * PlaySpeedConvert. ChangeRuleTable rebinds both options.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System;
using System.Text;

namespace Quaneno.SpiEncoder.Core
{
    public class NY7Option : NotifyData, IOption<Voice_Section>
    {
        public ListRuleOption_Factor_Section Factor { get; set; }
        public ListRuleOption_Section<PlaySpeed, Voice_Section> PlaySpeed { get; set; }

        public Voice_Section Section { get; }

        internal NY7Option(Voice_Section section, RulesTable ruleTable)
        {
            this.Section = section;
            this.Factor = new ListRuleOption_Factor_Section(Quaneno.Core.VoiceEncodingFactor.Factor_TELREVAN_V17, true, ItemType.FactorVALRATRA, section, ruleTable);
            this.PlaySpeed = new ListRuleOption_Section<PlaySpeed, Voice_Section>(SpiEncoder.Core.PlaySpeed.Hz7812, true, ItemType.SectionPlaySpeed, section, ruleTable);
            // From here on, each play-speed change reaches the section and raises "PlaySpeed".
            this.PlaySpeed.ValueChanged += new ValueChangedEventHandle<PlaySpeed>(PlaySpeed_ValueChanged);
        }

        private void PlaySpeed_ValueChanged(PlaySpeed oldValue, PlaySpeed newValue)
        {
            if (this.Section.SectionType == SectionTypes.Voice)
                this.Section.SampleRate = (int)this.PlaySpeed.Value;
            this.OnPropertyChanged("PlaySpeed");
        }

        public void ChangeRuleTable(RulesTable ruleTable)
        {
            this.Factor.ChangeRuleTable(ruleTable);
            this.PlaySpeed.ChangeRuleTable(ruleTable);
        }

        /// <summary>
        /// With Hz7812, 78120 samples × 1000 ÷ 7812 gives 10000 ms. A rate with no mapping divides
        /// by 1.
        /// </summary>
        public int GetVoicePlayTime(Voice_Section section) => Convert.ToInt32(Math.Round(section.SampleDataLength * 1000.0 / PlaySpeedConvert.Convert(this.PlaySpeed.Value), MidpointRounding.AwayFromZero));

        private static class PlaySpeedConvert
        {
            /// <summary>
            /// Hz7812 gives 7812 and Hz15625 gives 15625. Any other value gives 1, which avoids a
            /// zero divisor.
            /// </summary>
            internal static int Convert(PlaySpeed playSpeed)
            {
                switch (playSpeed)
                {
                    case SpiEncoder.Core.PlaySpeed.Hz7812: return 7812;
                    case SpiEncoder.Core.PlaySpeed.Hz15625: return 15625;
                    default: return 1;
                }
            }
        }
    }
}
