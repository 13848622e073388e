/*
 * Holds the NY6 chip's single rule-bound voice option, its encoding factor, and works out play
 * time from the section's own play speed.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System;

namespace Quaneno.SpiEncoder.Core
{
    public class NY6Option : NotifyData, IOption<Voice_Section>
    {
        public ListRuleOption_Factor_Section Factor { get; set; }

        public Voice_Section Section { get; }
        internal NY6Option(Voice_Section section, RulesTable ruleTable)
        {
            this.Section = section;
            this.Factor = new ListRuleOption_Factor_Section(Quaneno.Core.VoiceEncodingFactor.Factor_TELREVAN_V6, true, ItemType.FactorNY6, section, ruleTable);
        }

        public void ChangeRuleTable(RulesTable ruleTable)
        {
            this.Factor.ChangeRuleTable(ruleTable);
        }

        /// <summary>
        /// Milliseconds equal samples × 1000 ÷ the section's PlaySpeed value, so 24000 samples at
        /// 6000 gives 4000.
        /// </summary>
        public int GetVoicePlayTime(Voice_Section section) => Convert.ToInt32(Math.Round(section.SampleDataLength * 1000.0 / section.PlaySpeed.Value, MidpointRounding.AwayFromZero));
    }
}
