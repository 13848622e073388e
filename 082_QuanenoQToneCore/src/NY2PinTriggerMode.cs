/*
 * Groups three trigger-mode sub-settings of a pin, EL, UH and RI, under the ItemType.TriggerMode
 * key. Each has its own enum type and starts Off.
 */
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Pin触发模式
    /// </summary>
    public sealed class NY2PinTriggerMode : BaseOption<ItemType>
    {
        public NY2PinTriggerMode(ChipSeries series, PinType type, RulesTable ruleModel, bool ruleEnable = true) : base(ItemType.TriggerMode, true, series)
        {
            // Text is set from OptionFactory for ItemType.TriggerMode after the base constructor
            // has run, so this value replaces whatever the base assigned.
            this.Text = OptionFactory.GetOptionText<ItemType>(series, ItemType.TriggerMode);

            // Each sub-setting uses a distinct enum, PinTriggerMode1 to PinTriggerMode3, so each
            // has its own set of values.
            EL = new ListRuleOption_Pin<PinTriggerMode1>(PinTriggerMode1.Off, true, series, type, ItemType.EL, ruleModel, ruleEnable);

            UH = new ListRuleOption_Pin<PinTriggerMode2>(PinTriggerMode2.Off, true, series, type, ItemType.UH, ruleModel, ruleEnable);

            RI = new ListRuleOption_Pin<PinTriggerMode3>(PinTriggerMode3.Off, true, series, type, ItemType.RI, ruleModel, ruleEnable);
        }



        #region property

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption_Pin<PinTriggerMode1> EL { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption_Pin<PinTriggerMode2> UH { get; private set; }

        /// <summary>
        /// Rule 
        /// </summary>
        public ListRuleOption_Pin<PinTriggerMode3> RI { get; private set; }
        #endregion


    }
}
