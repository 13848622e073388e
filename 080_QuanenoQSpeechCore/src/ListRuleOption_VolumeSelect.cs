/*
 * Extends the toggle option, which takes optionType1 for its own choices and optionType2 for its
 * key pin, with two disabled volume children: InputHigh defaults to Select and loads from
 * optionType3, and InputLow defaults to Keep and loads from optionType4.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core
{
    public class ListRuleOption_VolumeSelect<T> : ListRuleOption_Toggle<T>
    {
        public ListRuleOption<VolumeType> InputHigh { get; }
        public ListRuleOption<VolumeType> InputLow { get; }
        internal ListRuleOption_VolumeSelect(T value, bool enabled, ChipSeries series, ItemType optionType1, ItemType optionType2, ItemType optionType3, ItemType optionType4, RulesTable ruleTable, bool ruleEnable = true)
            : base(value, enabled, series, optionType1, optionType2, ruleTable, ruleEnable)
        {
            this.InputHigh = new ListRuleOption<VolumeType>(VolumeType.Select, false, series, optionType3, ruleTable, ruleEnable);
            this.InputLow = new ListRuleOption<VolumeType>(VolumeType.Keep, false, series, optionType4, ruleTable, ruleEnable);
        }
    }
}
