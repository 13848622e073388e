/*
 * Holds the NX1 chip's voice-encoding options for one Voice_Section. Factor, algorithm, subband
 * bandwidth and subband bit rate are rule-bound options that ChangeRuleTable rebinds. Bit rate,
 * bandwidth and play speed are plain options and stay as they are. A play-speed change becomes the
 * section's sample rate when the section is a voice section, and play time is worked out from the
 * sample count and that rate.
 */
using Quaneno.SpiEncoder.Core.Rules;
using System;
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core
{
    public class NX1Option : NotifyData, IOption<Voice_Section>
    {
        public ListRuleOption_Factor_Section Factor { get; set; }
        public ListRuleOption_Section<VoiceEncodingAlgorithm, Voice_Section> Algorithm { get; set; }
        public BaseOption<int> PlaySpeed { get; set; }

        public Voice_Section Section { get; }
        public BaseOption<long> BitRate { get; private set; }
        public BaseOption<long> Bandwidth { get; private set; }
        public ListRuleOption_Section<VoiceEncodingBandwidth, Voice_Section> SubbandBandwidth { get; set; }
        public ListRuleOption_Section<BitRateTypes, Voice_Section> SubbandBitRate { get; set; }

        internal NX1Option(Voice_Section section, RulesTable ruleTable)
        {
            this.Section = section;
            this.BitRate = new BaseOption<long>(0, true);
            this.Bandwidth = new BaseOption<long>(0, true);
            // Unlike the other rule options here, Factor is created with false as its second
            // argument.
            this.Factor = new ListRuleOption_Factor_Section(VoiceEncodingFactor.Factor_TELREVAN_V10, false, ItemType.FactorNX1, section, ruleTable);
            this.Algorithm = new ListRuleOption_Section<VoiceEncodingAlgorithm, Voice_Section>(VoiceEncodingAlgorithm.ADPCM_3bit, true, ItemType.Algorithm, section, ruleTable);
            this.SubbandBandwidth = new ListRuleOption_Section<Quaneno.Core.VoiceEncodingBandwidth, Voice_Section>(Quaneno.Core.VoiceEncodingBandwidth.Bandwidth4K, true, ItemType.Bandwidth, section, ruleTable);
            this.SubbandBitRate = new ListRuleOption_Section<BitRateTypes, Voice_Section>(BitRateTypes.K12800, true, ItemType.BitRate, section, ruleTable);
            this.PlaySpeed = new BaseOption<int>(0, true);
            // From here on, each play-speed change is pushed into the section and raised as
            // "PlaySpeed".
            this.PlaySpeed.ValueChanged += new ValueChangedEventHandle<int>(PlaySpeed_ValueChanged);
        }

        private void PlaySpeed_ValueChanged(int oldValue, int newValue)
        {
            // Only voice sections take the value as their sample rate; the notification is raised
            // for every section type.
            if(this.Section.SectionType == SectionTypes.Voice)
                this.Section.SampleRate = this.PlaySpeed.Value;
            this.OnPropertyChanged("PlaySpeed");
        }

        /// <summary>
        /// The plain BaseOption members have no rule table, so only the four rule-bound options are
        /// rebound.
        /// </summary>
        public void ChangeRuleTable(RulesTable ruleTable)
        {
            this.Factor.ChangeRuleTable(ruleTable);
            this.Algorithm.ChangeRuleTable(ruleTable);
            this.SubbandBandwidth.ChangeRuleTable(ruleTable);
            this.SubbandBitRate.ChangeRuleTable(ruleTable);
        }

        /// <summary>
        /// Milliseconds equal samples × 1000 ÷ SampleRate, rounded half away from zero: 16000
        /// samples at 8000 Hz gives 2000. A zero rate gives infinity, and Convert.ToInt32 throws
        /// OverflowException.
        /// </summary>
        public int GetVoicePlayTime(Voice_Section section) => Convert.ToInt32(Math.Round(section.SampleDataLength * 1000.0 / section.SampleRate, MidpointRounding.AwayFromZero));
    }
}
