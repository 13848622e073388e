/*
 * Option node for one format. It holds three section-bound list rule options (algorithm, subband
 * bit rate and subband bandwidth) and two plain long values that have no rules. ChangeRuleTable
 * forwards the new table only to the three rule options.
 */
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;


namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// NX1形式のオプションを表す. ※このフォルダ内に移動。
    /// </summary>
    public class NX1Option : BaseOption<ItemType>, IOption
    {
        public ListRuleOption_Section<VoiceEncodingAlgorithm> Algorithm { get; }

        public BaseOption<long> BitRate { get; }
        public BaseOption<long> Bandwidth { get; }

        public ListRuleOption_Section<BitRateTypes> SubbandBitRate { get; }
        public ListRuleOption_Section<VoiceEncodingBandwidth> SubbandBandwidth { get; }


        /// <summary>
        /// Child options store their starting values directly, so no rule runs during construction.
        /// </summary>
        public NX1Option(Section section, RulesTable ruleTable) : base(ItemType.Option, true)
        {
            Algorithm = new ListRuleOption_Section<VoiceEncodingAlgorithm>(VoiceEncodingAlgorithm.LPC12, true, ItemType.Algorithm, section, ruleTable);

            SubbandBitRate = new ListRuleOption_Section<BitRateTypes>(BitRateTypes.K12800, true, ItemType.BitRate, section, ruleTable);
            SubbandBandwidth = new ListRuleOption_Section<VoiceEncodingBandwidth>(VoiceEncodingBandwidth.BW4000, true, ItemType.Bandwidth, section, ruleTable);

            // Plain values that start at 0 with no rules attached, so ChangeRuleTable leaves them
            // alone.
            BitRate = new BaseOption<long>(0, true);
            Bandwidth = new BaseOption<long>(0, true);
        }


        // ルールのテーブルを入れ替えて, ルールの動作を変更する
        public void ChangeRuleTable(RulesTable ruleTable)
        {
            Algorithm.ChangeRuleTable(ruleTable);

            SubbandBitRate.ChangeRuleTable(ruleTable);
            SubbandBandwidth.ChangeRuleTable(ruleTable);
        }
    }
}
