/*
 * Two sealed list options that fix the item type to DemoChipSeries or DemoBody. Both always build
 * their entry list and texts through the chip-series constructor of ListRuleOption.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public sealed class ListRuleOption_ICBody : ListRuleOption<Quaneno.Core.ChipSeries>
    {
        internal ListRuleOption_ICBody(Quaneno.Core.ChipSeries value, ChipSeries chipSeries, bool enabled, RulesTable rule)
            : base(value, enabled, chipSeries, ItemType.DemoChipSeries, rule)
        {
        }
    }

    public sealed class ListRuleOption_MaskRomBody : ListRuleOption<MaskRomId>
    {
        internal ListRuleOption_MaskRomBody(MaskRomId value, ChipSeries chipSeries, bool enabled, RulesTable rule)
            : base(value, enabled, chipSeries, ItemType.DemoBody, rule)
        {
        }
    }
}
