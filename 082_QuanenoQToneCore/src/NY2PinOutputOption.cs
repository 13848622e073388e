/*
 * Holds a pin's output settings: an output type starting at Interrupt and a connect type starting
 * at None, both built with false as their second argument.
 */
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// NY2 系列Pin输出选项
    /// </summary>
    public class NY2PinOutputOption : BaseOption<ItemType>
    {
        public NY2PinOutputOption(ChipSeries series, PinType type, RulesTable ruleTable, bool ruleEnable = true) : base(ItemType.PinOutputOption, true, series)
        {
            OutputType = new ListRuleOption_Pin<PinOutputType>(PinOutputType.Interrupt, false, series, type, ItemType.PinOutputType, ruleTable, ruleEnable);

            // The enum is written with its full namespace because inside this class the bare name
            // ConnectType binds to the property below, not to the enum type.
            ConnectType = new ListRuleOption_Pin<ConnectType>(Quaneno.Bin.Core.Options.ConnectType.None, false, series, type, ItemType.ConnectType, ruleTable, ruleEnable);

        }

        /// <summary>
        /// NY2 系列Pin输出选项=> Pin0/Pin1输出选项
        /// </summary>
        public ListRuleOption_Pin<PinOutputType> OutputType { get; private set; }

        /// <summary>
        /// NY2 系列Pin输出选项=> Pin2输出选项
        /// </summary>
        public ListRuleOption_Pin<ConnectType> ConnectType { get; private set; }

    }
}
