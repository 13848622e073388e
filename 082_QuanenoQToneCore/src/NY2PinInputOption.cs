/*
 * Holds the input-side settings of one pin: trigger function, debounce, reset switch, input type
 * and a nested NY2PinTriggerMode group. Each is created with the pin type, the series and the
 * shared rule table.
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
    public class NY2PinInputOption : BaseOption<ItemType>
    {
        /// <summary>
        /// Protected so derived classes can read the pin type. It is assigned only in the
        /// constructor.
        /// </summary>
        protected PinType Type { get; }

        public NY2PinInputOption(PinType type, ChipSeries series, RulesTable ruleModel, bool ruleEnable = true) : base(ItemType.PinInputOption, true, series)
        {
            Type = type;

            TriggerFunction = new ListRuleOption_Pin<PinTriggerFunciton>(PinTriggerFunciton.Off, true, series, type, ItemType.TriggerFunction, ruleModel, ruleEnable);

            Debounce = new ListRuleOption_Pin<DebounceType>(DebounceType.Off, true, series, type, ItemType.PIN_Debounce, ruleModel, ruleEnable);

            Reset = new ListRuleOption_Pin<OKYResetSwitch>(OKYResetSwitch.Off, true, series, type, ItemType.Reset, ruleModel, ruleEnable);

            // The starting input type depends on the series: NY2D starts at PinInputType.Trigger,
            // and every other series at PinInputType.Normal.
            InputType = new ListRuleOption_Pin<PinInputType>(series == ChipSeries.NY2D ? PinInputType.Trigger : PinInputType.Normal, true, series, type, ItemType.PinInputType, ruleModel, ruleEnable);

            // The trigger-mode group is its own object, so this instance and the one in
            // NY2PinInputOption_2nd hold separate values.
            TriggerMode = new NY2PinTriggerMode(series, type, ruleModel, ruleEnable);
        }


        #region property

        /// <summary>
        /// NY2 系列Pin输入选项=> 触发模式
        /// </summary>
        public NY2PinTriggerMode TriggerMode { get; private set; }

        public ListRuleOption_Pin<PinInputType> InputType { get; private set; }

        /// <summary>
        /// Debounce
        /// </summary>
        public ListRuleOption_Pin<DebounceType> Debounce { get; private set; }

        /// <summary>
        /// 触发功能选项
        /// </summary>
        public ListRuleOption_Pin<PinTriggerFunciton> TriggerFunction { get; private set; }

        /// <summary>
        /// 状态切换（OKY开关）
        /// </summary>
        public ListRuleOption_Pin<OKYResetSwitch> Reset { get; private set; }
        #endregion
    }
}
