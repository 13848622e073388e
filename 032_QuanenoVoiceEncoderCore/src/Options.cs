/*
 * Defines the option model behind the encoder settings. BaseOption holds a value, an enabled flag
 * and display text, and raises change events. RuleOption adds validation and runs rules that it
 * looks up in a RulesTable by ItemType before and after each value change. The list variants
 * accept only values from a choice list built by OptionFactory, and Step or Section subclasses
 * hand that context to their rule just before it runs. A value change runs in a fixed order: the
 * before-rule, BeforeValueChanged, the field write, the on-change rule, the Value notification,
 * then ValueChanged. LanguageChange re-reads display text from OptionFactory for the option and,
 * in list options, for every entry.
 */
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.VoiceEncoder.Core.Rules;
using System.Collections.Specialized;

namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// Rule option whose choice list is looked up with both series arguments, while each entry's
    /// text uses only series.
    /// </summary>
    public class ListRuleOption_ChipSeries<T> : RuleOption<T>
    {
        /// <summary>
        /// 列表項目
        /// </summary>
        public ObservableDictionary<T, BaseOption<T>> List { get; internal set; }

        /// <summary>
        /// The option's own text comes from the item type, because the base constructor used here
        /// takes no series; every entry starts enabled.
        /// </summary>
        internal ListRuleOption_ChipSeries(T value, bool enabled, ItemType itemType, ChipSeries series, Quaneno.Core.ChipSeries chipSeries, RulesTable rule) : base(value, enabled, itemType, rule)
        {
            var enums = OptionFactory.GetList<T>(series, chipSeries, itemType);

            List = new ObservableDictionary<T, BaseOption<T>>();
            // With no list from the factory, List stays empty and Verify accepts whatever the base
            // check accepts.
            if (enums == null) return;

            foreach (var item in enums)
                List[item] = new BaseOption<T>(item, true, series);
        }

        /// <summary>
        /// Unless the list is empty, a value must be a listed and enabled entry; e.g. with A
        /// enabled and B disabled, A passes, while B and an unlisted C are rejected.
        /// </summary>
        protected override bool Verify(T value) => base.Verify(value)
            && (List.Count == 0 || (List.ContainsKey(value) && List[value].Enabled));
    }


    /// <summary>
    /// 基本設定項目
    /// </summary>
    public class BaseOption<T> : NotifyData, IOptionBase
    {
        /// <summary>
        /// 啟用
        /// </summary>
        protected bool _enabled;

        /// <summary>
        /// 內容值
        /// </summary>
        protected T _value;

        /// <summary>
        /// 文字說明
        /// </summary>
        private string _text;


        /// <summary>
        /// Stays Unknow unless the series constructor sets it; Value and LanguageChange use it to
        /// pick which GetOptionText overload rebuilds the text.
        /// </summary>
        protected readonly ChipSeries _chipSeries = ChipSeries.Unknow;

        /// <summary>
        /// Both events get the old and the new value; BeforeValueChanged fires while the old value
        /// is still stored.
        /// </summary>
        public event ValueChangedEventHandle<T> ValueChanged, BeforeValueChanged;
        /// <summary>
        /// TextChanged reuses the enabled-changed delegate type and passes the option itself.
        /// </summary>
        public event EnabledChangedEventHandle<T> EnabledChanged, TextChanged;

        /// <summary>
        /// The text is looked up for the series in the chained constructor, and the series is
        /// stored afterwards for later text refreshes.
        /// </summary>
        public BaseOption(T value, bool enabled, ChipSeries chipSeries) : this(value, enabled, OptionFactory.GetOptionText(chipSeries, value))
        {
            _chipSeries = chipSeries;
        }

        public BaseOption(T value, bool enabled) : this(value, enabled, OptionFactory.GetOptionText(value))
        {

        }

        /// <summary>
        /// Stores state directly and raises no events, so initial values never trigger
        /// notifications.
        /// </summary>
        public BaseOption(T value, bool enabled, string text)
        {
            _enabled = enabled;
            _value = value;
            _text = text;
        }

        public virtual bool Enabled
        {
            get => _enabled;
            set
            {
                try
                {
                    // Assigning the current value returns early, so no event fires.
                    if (_enabled == value) return;
                    _enabled = value;

                    OnEnabledChanged();
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }


        public virtual T Value
        {
            get => _value;
            set
            {
                try
                {
                    // Null is ignored, and so is a value equal to the current one; only a real
                    // change runs the sequence below.
                    if (value != null && !value.Equals(_value))
                    {
                        T exValue = _value;
                        // Before-handlers still see the old value in the field, because the field
                        // is written only afterwards.
                        OnBeforeValueChanged(exValue, value);

                        _value = value;
                        // Text follows the new value, so TextChanged and the Text notification
                        // fire before the Value notification.
                        Text = _chipSeries == ChipSeries.Unknow
                                                   ? OptionFactory.GetOptionText(value)
                                                   : OptionFactory.GetOptionText(_chipSeries, value);

                        OnValueChanged(exValue, _value);
                    }
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary> 文字說明 </summary>
        public virtual string Text
        {
            get => _text;
            set
            {
                // Equal text does nothing, so a refresh that yields the same text raises no
                // events.
                if (_text == value) return;

                _text = value;
                OnTextChanged();
            }
        }



        /// <summary> 文字說明 </summary>
        public override string ToString() => _text;

        protected virtual void OnBeforeValueChanged(T exValue, T value) => BeforeValueChanged?.Invoke(exValue, value);

        protected virtual void OnValueChanged(T exValue, T value)
        {
            // Bindings are notified before ValueChanged subscribers run.
            OnPropertyChanged("Value");
            ValueChanged?.Invoke(exValue, value);
        }

        protected virtual void OnEnabledChanged()
        {
            OnPropertyChanged("Enabled");
            EnabledChanged?.Invoke(this);
        }

        protected virtual void OnTextChanged()
        {
            OnPropertyChanged("Text");
            TextChanged?.Invoke(this);
        }

        /// <summary>
        /// Re-reads the text for the current value in the same way as the Value setter, so a new
        /// display language shows up.
        /// </summary>
        protected internal virtual void LanguageChange()
        {
            Text = _chipSeries == ChipSeries.Unknow
                   ? OptionFactory.GetOptionText(Value)
                   : OptionFactory.GetOptionText(_chipSeries, Value);
        }
    }


    /// <summary>
    /// Rule option limited to a choice list keyed by value, where each entry is a BaseOption with
    /// its own enabled flag and text.
    /// </summary>
    public class ListRuleOption<T> : RuleOption<T>
    {
        /// <summary>
        /// 列表項目
        /// </summary>
        public ObservableDictionary<T, BaseOption<T>> List { get; internal set; }

        internal ListRuleOption(T value, bool enabled, ItemType optionType, RulesTable rule) : base(value, enabled, optionType, rule)
        {
            var enums = OptionFactory.GetList<T>(optionType);

            List = new ObservableDictionary<T, BaseOption<T>>();
            // The handler is attached before the list is filled, so every entry added below also
            // gets the text-change hook.
            List.CollectionChanged += ListCollectionChanged;

            if (enums == null) return;

            foreach (var list in enums)
                List[list] = new BaseOption<T>(list, true, OptionFactory.GetOptionText(list));
        }

        /// <summary>
        /// The list and the entry texts depend on the chip series, but the option itself still
        /// takes its text from the item type, since the series is not passed to the base.
        /// </summary>
        internal ListRuleOption(T value, bool enabled, ChipSeries chipSeries, ItemType optionType, RulesTable rule) : base(value, enabled, optionType, rule)
        {
            var enums = OptionFactory.GetList<T>(chipSeries, optionType);

            List = new ObservableDictionary<T, BaseOption<T>>();
            List.CollectionChanged += ListCollectionChanged;

            if (enums == null) return;

            foreach (var list in enums)
                List[list] = new BaseOption<T>(list, true, chipSeries);
        }

        private void ListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Events without new items, such as removals, are skipped.
            if (e.NewItems == null) return;

            foreach (var item in e.NewItems)
            {
                // Each new item is read as a key and entry pair from the dictionary.
                var option = (System.Collections.Generic.KeyValuePair<T, BaseOption<T>>)item;
                // When the text of the entry for the current value changes, Value is announced
                // again, so a binding that shows the selected entry's text refreshes.
                option.Value.TextChanged += sender2 =>
                {
                    if (Value != null && Value.Equals(option.Key))
                        OnPropertyChanged("Value");
                };
            }
        }

        protected override bool Verify(T value) => base.Verify(value)
            && (List.Count == 0 || (List.ContainsKey(value) && List[value].Enabled));

        protected internal override void LanguageChange()
        {
            base.LanguageChange();
            // Entry texts are refreshed too, and the hook above then re-announces Value if the
            // selected entry's text changed.
            foreach (var item in List) item.Value.LanguageChange();
        }
    }

    /// <summary>
    /// Chip series choice list fixed to ItemType.DemoChipSeries, built for the given series.
    /// </summary>
    public sealed class ListRuleOption_ICBody : ListRuleOption<Quaneno.Core.ChipSeries>
    {
        internal ListRuleOption_ICBody(Quaneno.Core.ChipSeries value, ChipSeries chipSeries, bool enabled, RulesTable rule) : base(value, enabled, chipSeries, ItemType.DemoChipSeries, rule)
        {

        }
    }

    /// <summary>
    /// MaskRomId choice list fixed to ItemType.DemoBody, built for the given series.
    /// </summary>
    public sealed class ListRuleOption_OtpBody : ListRuleOption<MaskRomId>
    {
        internal ListRuleOption_OtpBody(MaskRomId value, ChipSeries chipSeries, bool enabled, RulesTable rule) : base(value, enabled, chipSeries, ItemType.DemoBody, rule)
        {

        }
    }

    /// <summary>
    /// MixCtrl 設定項目
    /// </summary>
    public class ListRuleOption_MixCtrl : ListRuleOption_ChipSeries<PercentageTypes>
    {
        /// <summary>
        /// Step handed to a step rule just before the on-change rule runs.
        /// </summary>
        public Step Step { get; }

        internal ListRuleOption_MixCtrl(PercentageTypes value, bool enabled, ChipSeries series, Quaneno.Core.ChipSeries chipSeries, Step step, RulesTable rule) : base(value, enabled, ItemType.StepMixCtrl, series, chipSeries, rule)
        {
            Step = step;
        }

        protected override void OnValueChanged(PercentageTypes exValue, PercentageTypes value)
        {
            // A step rule learns which step to act on only through this property, so it must be
            // set before the base method runs the rule.
            if (_OnValueChangeRule is AbstractStepRule<PercentageTypes> stepRule)
                stepRule.Step = Step;

            base.OnValueChanged(exValue, value);
        }
    }

    public class ListRuleOption_Section<T> : ListRuleOption<T>
    {
        /// <summary>
        /// Section handed to a section rule just before the on-change rule runs.
        /// </summary>
        public Section Section { get; }

        internal ListRuleOption_Section(T value, bool enabled, ItemType optionType, Section section, RulesTable factory) : base(value, enabled, optionType, factory)
        {
            Section = section;
        }

        internal ListRuleOption_Section(T value, bool enabled, ChipSeries chipSeries, ItemType optionType, Section section, RulesTable factory) : base(value, enabled, chipSeries, optionType, factory)
        {
            Section = section;
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            // Must be set before the base method runs the rule; a rule of another type gets no
            // section.
            if (_OnValueChangeRule is AbstractSectionRule<T> sectionRule)
                sectionRule.Section = Section;

            base.OnValueChanged(exValue, value);
        }
    }

    public class ListRuleOption_Step<T> : ListRuleOption<T>
    {
        public Step Step { get; }

        /// <summary>
        /// The choice list here is built from the item type alone.
        /// </summary>
        internal ListRuleOption_Step(T value, bool enabled, ChipSeries series, ItemType optionType, Step step, RulesTable rulesTable) : base(value, enabled, optionType, rulesTable)
        {
            Step = step;
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            // Same step hand-off as in the MixCtrl option, for any list value type.
            if (_OnValueChangeRule is AbstractStepRule<T> stepRule)
                stepRule.Step = Step;

            base.OnValueChanged(exValue, value);
        }
    }

    /// <summary>
    /// 可設定規則項目
    /// </summary>
    public class RuleOption<T> : BaseOption<T>
    {
        /// <summary>
        /// Rules looked up by item type; a rule that is null or not an AbstractRule&lt;T&gt; is not
        /// run.
        /// </summary>
        protected IRule _OnValueChangeRule, _BeforeValueChangeRule;
        internal ItemType OptionType { get; private set; }

        /// <summary>
        /// The option's display text comes from its item type, not its value.
        /// </summary>
        internal RuleOption(T value, bool enabled, ItemType optionType, RulesTable ruleTable) : base(value, enabled, OptionFactory.GetOptionText(optionType))
        {
            Initialization(optionType, ruleTable);
        }

        /// <summary>
        /// With a series, the text is taken from the value for that series, and the series is kept
        /// for LanguageChange.
        /// </summary>
        internal RuleOption(T value, bool enabled, ChipSeries chipSeries, ItemType optionType, RulesTable ruleTable) : base(value, enabled, chipSeries)
        {
            Initialization(optionType, ruleTable);
        }

        private void Initialization(ItemType optionType, RulesTable ruleTable)
        {
            OptionType = optionType;
            _OnValueChangeRule = ruleTable.GetOnValueChangeRule(optionType);
            _BeforeValueChangeRule = ruleTable.GetBeforeValueChangeRule(optionType);
        }


        public override T Value
        {
            get => _value;
            set
            {
                try
                {
                    // Unlike the base setter, null always goes through without Verify, while a
                    // non-null value must differ and pass Verify; a rejected value is dropped
                    // silently. Text is not recomputed on a value change here.
                    if (value == null || (!value.Equals(_value) && Verify(value)))
                    {
                        T exValue = _value;
                        OnBeforeValueChanged(exValue, value);

                        _value = value;                        
                        OnValueChanged(exValue, _value);
                    }
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Hook for subclasses; a plain rule option accepts every value.
        /// </summary>
        protected virtual bool Verify(T value) => true;

        public override bool Enabled
        {
            get => _enabled;
            set
            {
                try
                {
                    if (_enabled == value) return;
                    _enabled = value;

                    OnEnabledChanged();
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }

        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            try
            {
                // The rule is given the old value, the new value and this option before Excuse
                // runs it, while the old value is still stored.
                if (_BeforeValueChangeRule is AbstractRule<T> beforeRule)
                {
                    beforeRule.ExValue = exValue;
                    beforeRule.Value = value;
                    beforeRule.Option = this;
                    _BeforeValueChangeRule.Excuse();
                }

                // Event subscribers run after the before-rule.
                base.OnBeforeValueChanged(exValue, value);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            try
            {
                // The on-change rule runs after the field write but before the Value notification
                // and the ValueChanged subscribers.
                if (_OnValueChangeRule is AbstractRule<T> onValueRule)
                {
                    onValueRule.ExValue = exValue;
                    onValueRule.Value = value;
                    onValueRule.Option = this;
                    _OnValueChangeRule.Excuse();
                }
                base.OnValueChanged(exValue, value);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Swaps both rules for the ones the new table holds for the same item type; value and text
        /// are left unchanged.
        /// </summary>
        internal virtual void ChangeRuleTable(RulesTable ruleTable)
        {
            _OnValueChangeRule = ruleTable.GetOnValueChangeRule(OptionType);
            _BeforeValueChangeRule = ruleTable.GetBeforeValueChangeRule(OptionType);
        }

        protected internal override void LanguageChange()
        {
            // Without a series, the text is the item type's label; with one, it follows the
            // current value.
            Text= _chipSeries == ChipSeries.Unknow 
                                ?  OptionFactory.GetOptionText(OptionType)
                                :  OptionFactory.GetOptionText(_chipSeries, Value);
        }
    }

    /// <summary>
    /// Rule option that passes its Step to step rules before both the before-rule and the on-change
    /// rule run.
    /// </summary>
    public class RuleOption_Step<T> : RuleOption<T>
    {
        public Step Step { get; }

        internal RuleOption_Step(T value, bool enabled, ItemType optionType, Step step, RulesTable ruleTable) : base(value, enabled, optionType, ruleTable)
        {
            Step = step;
        }

        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            // Set ahead of the base method, which runs the rule with the step already in place.
            if (_BeforeValueChangeRule is AbstractStepRule<T> stepRule)
                stepRule.Step = Step;

            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (_OnValueChangeRule is AbstractStepRule<T> stepRule)
                stepRule.Step = Step;

            base.OnValueChanged(exValue, value);
        }
    }
}
