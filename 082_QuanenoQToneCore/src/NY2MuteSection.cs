/*
 * Represents a stretch of silence: its length is a rule-checked Mute option, capped by the rule
 * table's MaxMuteLength, and its duration depends on the chosen PlayTempo. Encoded buffers arrive
 * through ModifyEncodeData. Changes to either option, or new encode data, re-announce MuteTime.
 */
using Quaneno.QTone.Core.Collection;
using System.Collections.ObjectModel;

namespace Quaneno.QTone.Core
{
    public class NY2MuteSection : NY2Section, IMuteSection
    {
        public NY2MuteSection(ChipSeries series, ObservableCollection<NY2Section> owner, RulesTable ruleTable, bool ruleEnable = true) : base(series, owner, ruleTable, ruleEnable)
        {
            MaxMuteLength = ruleTable.MaxMuteLength;
            Mute = new RuleOption_Section<int>(0, true, Series, ItemType.SectionMute, this, ruleTable, ruleEnable);
            Mute.ValueChanged += Mute_ValueChanged;

            PlayTempo = new ListRuleOption_Section<PlayTempo>(Core.PlayTempo.F117, true, series, ItemType.SectionPlayTempo, this, ruleTable, ruleEnable);
            PlayTempo.ValueChanged += PlayTempo_ValueChanged;
        }

        /// <summary>
        /// Uses the same V prefix as voice sections, so index 3 shows as "V003".
        /// </summary>
        public override string Label => string.Format("V{0:D3}", Index);
        public override SectionType SectionType => SectionType.Mute;
        public RuleOption_Section<int> Mute { get; }
        public int MaxMuteLength { get; }
        public int MuteLengthAligment => RuleTable.MuteLengthAligment;
        public ListRuleOption_Section<PlayTempo> PlayTempo { get; set; }

        internal void ModifyEncodeData(MuteEncodeResult result)
        {
            EncodeData_EV = result.EvBuffer;
            EncodeData_OTP = result.OtpBuffer;
            OnPropertyChanged(nameof(MuteTime));
        }

        private void Mute_ValueChanged(int oldValue, int newValue)
        {
            OnPropertyChanged(nameof(MuteTime));
        }
        private void PlayTempo_ValueChanged(PlayTempo oldValue, PlayTempo newValue)
        {
            OnPropertyChanged(nameof(MuteTime));
        }
        /// <summary>
        /// Multiplies the mute count by 32 and by 117 over the tempo's numeric value. For example,
        /// a mute of 10 at a tempo value of 117 gives 1.0 * 10 * 32 = 320. Zero mute returns 0
        /// without dividing, and the cast truncates any fraction.
        /// </summary>
        public long MuteTime => Mute.Value == 0 ? 0 : (long)((117.0 / (int)PlayTempo.Value) * Mute.Value * 32);
    }
}
