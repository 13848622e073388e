/*
 * Second input option set for a pin, holding only debounce and a trigger-mode group. It registers
 * under the same ItemType.PinInputOption as NY2PinInputOption, and its debounce uses the same
 * ItemType.PIN_Debounce item, so the two sets differ only as separate instances.
 */
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// NY2 系列Pin输入选项
    /// </summary>
    public class NY2PinInputOption_2nd : BaseOption<ItemType>
    {
        protected PinType Type { get; }

        public NY2PinInputOption_2nd(PinType type, ChipSeries series, RulesTable ruleModel, bool ruleEnable = true) : base(ItemType.PinInputOption, true, series)
        {
            Type = type;

            Debounce = new ListRuleOption_Pin<DebounceType>(DebounceType.Off, true, series, type, ItemType.PIN_Debounce, ruleModel, ruleEnable);

            //触发模式
            TriggerMode = new NY2PinTriggerMode(series, type, ruleModel, ruleEnable);
        }


        #region property

        /// <summary>
        /// Debounce
        /// </summary>
        public ListRuleOption_Pin<DebounceType> Debounce { get; private set; }

        /// <summary>
        /// NY2 系列Pin输入选项=> 触发模式
        /// </summary>
        public NY2PinTriggerMode TriggerMode { get; private set; }
        #endregion
    }
}
