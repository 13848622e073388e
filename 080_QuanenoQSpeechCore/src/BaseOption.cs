/*
 * Wraps a single configuration value of type T together with an enabled flag and a display string
 * derived from the value and a chip series through OptionFactory.GetOptionText. Setting Value
 * first raises BeforeValueChanged with the old and new values, then stores the new value and
 * re-derives Text. After that it raises a Value property notification and ValueChanged, so
 * listeners see Text updated before they hear about Value. Enabled and Text notify only when they
 * actually change. NY3Option builds on this as a container whose constructor creates one
 * rule-aware sub-option per chip setting, all sharing the same series, rule table and rule-enable
 * flag.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// <para>Chinese: 基础配置. </para>
    /// </summary>
    public class BaseOption<T> : NotifyData, IOptionBase
    {
        /// <summary>
        /// <para>Chinese: 输出的系列模式. </para>
        /// </summary>
        protected internal ChipSeries Series { get; set; }
        /// <summary>
        /// <para>Chinese: 是否启用. </para>
        /// </summary>
        protected bool _enabled;
        /// <summary>
        /// <para>Chinese: 使用值. </para>
        /// </summary>
        protected T _value;
        /// <summary>
        /// Backing store for Text and ToString. It is set directly by the constructors and
        /// otherwise only through the Text setter, so it can hold null if a caller passes null
        /// text.
        /// </summary>
        private string _text;
        /// <summary>
        /// <para>Chinese: 使用值被改变后. </para>
        /// </summary>
        public event ValueChangedEventHandle<T> ValueChanged;
        /// <summary>
        /// <para>Chinese: 使用值被改变前. </para>
        /// </summary>
        public event ValueChangedEventHandle<T> BeforeValueChanged;
        /// <summary>
        /// <para>Chinese: 启用被改变. </para>
        /// </summary>
        public event EnabledChangedEventHandle<T> EnabledChanged;
        /// <summary>
        /// <para>Chinese: 基础配置. </para>
        /// </summary>
        public BaseOption(T value, bool enabled, ChipSeries series)
            : this(value, enabled, OptionFactory.GetOptionText<T>(series, value))
        {
            // Runs after the chained constructor, which already computed the text from the series
            // argument. The string-based constructor never assigns Series, so options built that
            // way pass the type's default Series to the factory on every later Value change and
            // LanguageChange.
            Series = series;
        }
        /// <summary>
        /// <para>Chinese: 基础配置. </para>
        /// </summary>
        public BaseOption(T value, bool enabled, string text)
        {
            // Fields are written directly, so construction raises no Enabled, Value or Text
            // notifications even when the values differ from the defaults.
            _enabled = enabled;
            _value = value;
            _text = text;
        }
        /// <summary>
        /// <para>Chinese: 是否启用. </para>
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                // Assigning the current value is a no-op, so repeated sets raise no events.
                if (_enabled == value) return;

                _enabled = value;

                // Called after the field is updated, so handlers reading Enabled see the new
                // state.
                OnEnabledChanged();
            }
        }
        /// <summary>
        /// <para>Chinese: 使用值. </para>
        /// </summary>
        public virtual T Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Null values are ignored and the old value stays, so Value cannot be cleared
                // through this setter. For value types the null check always passes, and only the
                // Equals comparison filters out repeated sets. Equals is called on the incoming
                // value, so that type's Equals decides what counts as a change.
                if (value != null && !value.Equals(_value))
                {
                    // The old value is captured before assignment so both the before and after
                    // events can report it.
                    var exPageOption = _value;
                    // Raised while _value still holds the old value, so a handler reading Value
                    // here sees the previous state.
                    OnBeforeValueChanged(exPageOption, value);

                    _value = value;

                    // Text is re-derived from the new value before ValueChanged fires. If the
                    // factory returns the same string as before, the Text setter raises no
                    // notification.
                    Text = OptionFactory.GetOptionText<T>(Series, value);

                    // Passes _value, which now equals the incoming value, as the new value.
                    OnValueChanged(exPageOption, _value);
                }
            }
        }

        /// <summary>
        /// <para>Chinese: 当前转换的字符串. </para>
        /// </summary>
        public virtual string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // Ordinal string comparison; null equals null, so going from null to null raises
                // nothing.
                if (_text == value) return;

                _text = value;

                OnTextChanged();
            }
        }

        /// <summary>
        /// <para>Chinese: ToString. </para>
        /// </summary>
        public override string ToString()
        {
            // Returns the cached text rather than a fresh factory lookup, so it reflects the last
            // constructor, Value change, Text set or LanguageChange.
            return _text;
        }
        /// <summary>
        /// <para>Chinese: 值被改变前.</para>
        /// </summary>
        /// <param name="exValue">之前的值</param>
        /// <param name="value">现在的值</param>
        protected virtual void OnBeforeValueChanged(T exValue, T value)
        {
            // The null-conditional invoke makes subscribing optional; with no subscribers nothing
            // happens.
            BeforeValueChanged?.Invoke(exValue, value);
        }
        /// <summary>
        /// <para>Chinese: 值被改变后.</para>
        /// </summary>
        /// <param name="exValue">之前的值</param>
        /// <param name="value">现在的值</param>
        protected virtual void OnValueChanged(T exValue, T value)
        {
            // The generic property notification goes out before the typed ValueChanged event, so
            // property-change listeners run first.
            OnPropertyChanged("Value");
            ValueChanged?.Invoke(exValue, value);
        }
        /// <summary>
        /// <para>Chinese: 启用状态被改变.</para>
        /// </summary>
        protected virtual void OnEnabledChanged()
        {
            OnPropertyChanged("Enabled");
            // Sends the option itself rather than old and new values, so handlers read the new
            // state from the sender.
            EnabledChanged?.Invoke(this);
        }
        /// <summary>
        /// <para>Chinese: Text属性被改变.</para>
        /// </summary>
        protected virtual void OnTextChanged()
        {
            OnPropertyChanged("Text");
        }

        /// <summary>
        /// Re-derives Text from the current Value and Series without touching Value. Only a Text
        /// notification can result, and only when the factory's string differs from the cached one.
        /// </summary>
        internal virtual void LanguageChange()
        {
            Text = OptionFactory.GetOptionText<T>(Series, Value);
        }
    }

    /// <summary>
    /// <para>Chinese: 基础配置. </para>
    /// </summary>
    public class NY3Option : BaseOption<ItemType>
    {
        /// <summary>
        /// <para>Chinese: 基础配置. </para>
        /// </summary>
        public NY3Option(ChipSeries series, RulesTable ruleTable, bool ruleEnable = true)
            : base(ItemType.Option, true, series)
        {
            // The base call fixes this container's own value to ItemType.Option and enables it.
            // MotorRecover takes its main item type plus three related item types for motor
            // output, sensor input and recovering signal. It also takes a default
            // RecoverSignalType of rising-edge trigger alongside its SwitchType.ON default.
            MotorRecover = new ListRuleOption_MotoRecover<SwitchType, RecoverSignalType>(
                SwitchType.ON,
                true,
                series,
                ItemType.MotorRecover,
                ItemType.MotorRecover_MotorOutput,
                ItemType.MotorRecover_SeneorInput,
                ItemType.MotorRecover_RecoveringSignal,
                RecoverSignalType.RisingEdgeTrigger,
                ruleTable, ruleEnable
                );

            // Toggle-style options pass a main item type and a matching input item type.
            // Oky2Select, further down, is the only one of this kind created disabled.
            SpecialSC = new ListRuleOption_Toggle<SwitchType>(SwitchType.ON, true, series, ItemType.SC, ItemType.SCInput, ruleTable, ruleEnable);
            ToggleOnOff = new ListRuleOption_Toggle<SwitchType>(SwitchType.ON, true, series, ItemType.Toggle, ItemType.ToggleKey, ruleTable, ruleEnable);
            ModeSwitch = new ListRuleOption_Toggle<SwitchType>(SwitchType.ON, true, series, ItemType.ModeSwitch, ItemType.ModeSwitchInput, ruleTable, ruleEnable);
            // STBFunction pairs its switch with the KeyPressed item type and a default
            // KeyPressedType.Sec11.
            STBFunction = new ListRuleOption_STBFunction<SwitchType, KeyPressedType>(SwitchType.ON, true, series, ItemType.STBFunction, ItemType.KeyPressed, KeyPressedType.Sec11, ruleTable, ruleEnable);
            VDD = new ListRuleOption<VoltageType>(VoltageType.Ex4_8v, true, series, ItemType.VDD, ruleTable, ruleEnable);
            PWM = new ListRuleOption<PWMTypes>(PWMTypes.CH12_38_08, true, series, ItemType.PWM, ruleTable, ruleEnable);
            AntiNoise = new ListRuleOption<SwitchType>(SwitchType.OFF, true, series, ItemType.AntiNoise, ruleTable, ruleEnable);
            InternalFeedback = new ListRuleOption<InternalFeedbackType>(InternalFeedbackType.Off, true, series, ItemType.InternlFeedback, ruleTable, ruleEnable);
            PowerOnPlay = new ListRuleOption<SwitchType>(SwitchType.ON, true, series, ItemType.PowerOnPlay, ruleTable, ruleEnable);
            // PowerOnLoop, POPInterrupt and POPInterrupt_2nd start disabled, unlike most
            // single-item options here.
            PowerOnLoop = new ListRuleOption<SwitchType>(SwitchType.ON, false, series, ItemType.PowerOnLoop, ruleTable, ruleEnable);
            POPInterrupt = new ListRuleOption<SwitchType>(SwitchType.ON, false, series, ItemType.POPInterrupt, ruleTable, ruleEnable);
            // Uses the same ItemType.POPInterrupt as POPInterrupt rather than an item type of its
            // own.
            POPInterrupt_2nd = new ListRuleOption<SwitchType>(SwitchType.ON, false, series, ItemType.POPInterrupt, ruleTable, ruleEnable);
            KeyPriority = new ListRuleOption<KeyPriorityType>(KeyPriorityType.Off, true, series, ItemType.KeyPriority, ruleTable, ruleEnable);
            PauseResume = new ListRuleOption<SwitchType>(SwitchType.ON, true, series, ItemType.PauseResume, ruleTable, ruleEnable);
            TableRandom = new ListRuleOption<SwitchType>(SwitchType.ON, true, series, ItemType.TableRandom, ruleTable, ruleEnable);
            OKY1Sentence = new ListRuleOption<OKYSentenceType>(OKYSentenceType.Level, true, series, ItemType.OKY1Sentence, ruleTable, ruleEnable);
            LVR = new ListRuleOption<SwitchType>(SwitchType.ON, true, series, ItemType.LVR, ruleTable, ruleEnable);
            // Inside this class the property named PlaySpeed hides the PlaySpeed type, so the type
            // is written with its namespace and the property with this.
            this.PlaySpeed = new ListRuleOption<QSpeech.Core.PlaySpeed>(QSpeech.Core.PlaySpeed.F4300, true, series, ItemType.PlaySpeed, ruleTable, ruleEnable);
            PlaySpeedFast = new ListRuleOption<PlaySpeedFastType>(PlaySpeedFastType.OFF, true, series, ItemType.PlaySpeedFast, ruleTable, ruleEnable);
            SentenceSeq = new ListRuleOption<SwitchType>(SwitchType.ON, true, series, ItemType.SentenceSeq, ruleTable, ruleEnable);
            LoopOnOff = new ListRuleOption<SwitchType>(SwitchType.ON, true, series, ItemType.LoopOnOff, ruleTable, ruleEnable);
            EdgeLoop = new ListRuleOption<SwitchType>(SwitchType.ON, true, series, ItemType.EdgeLoop, ruleTable, ruleEnable);
            LoopEnd = new ListRuleOption<SwitchType>(SwitchType.ON, true, series, ItemType.LoopEnd, ruleTable, ruleEnable);
            // PWMToggle takes four item types: the toggle itself, its key, its debounce and its
            // play-end reset.
            PWMToggle = new ListRuleOption_PWMToggle<SwitchType>(
                SwitchType.ON,
                true,
                series,
                ItemType.PWMToggle,
                ItemType.PWMToggleKey,
                ItemType.PWMToggleDebounce,
                ItemType.PWMPlayEndReset,
                ruleTable,
                ruleEnable);
            EncodeType = new ListRuleOption<AudioEncodeType>(AudioEncodeType.BIT4, true, series, ItemType.EncodeType, ruleTable, ruleEnable);

            LVRVoltage = new ListRuleOption<VoltageType>(VoltageType.Ex2_1v, true, series, ItemType.LVRVoltage, ruleTable, ruleEnable);
            PWMAntiNoise = new ListRuleOption<Decibel>(Decibel.LT8db, true, series, ItemType.PWMAntiNoise, ruleTable, ruleEnable);
            OneWire = new ListRuleOption_Toggle<SwitchType>(SwitchType.ON, true, series, ItemType.OneWire, ItemType.OneWireInput, ruleTable, ruleEnable);
            // Oky2Select has no setter at all, so this constructor is the only place it can be
            // assigned.
            Oky2Select = new ListRuleOption_Toggle<SwitchType>(SwitchType.ON, false, series, ItemType.Oky2Select, ItemType.Oky2Input, ruleTable, ruleEnable);
        }

        /// <summary>
        /// <para>Chinese: 速度. </para>
        /// </summary>
        public ListRuleOption<PlaySpeed> PlaySpeed { get; private set; }
        /// <summary>
        /// <para>Chinese: 加速倍速. </para>
        /// </summary>
        public ListRuleOption<PlaySpeedFastType> PlaySpeedFast { get; private set; }
        /// <summary>
        /// <para>Chinese: 电压. </para>
        /// </summary>
        public ListRuleOption<VoltageType> VDD { get; private set; }
        /// <summary>
        /// <para>Chinese: 电机回复. </para>
        /// </summary>
        public ListRuleOption_MotoRecover<SwitchType, RecoverSignalType> MotorRecover { get; private set; }
        /// <summary>
        /// <para>Chinese: Toggle. </para>
        /// </summary>
        public ListRuleOption_Toggle<SwitchType> ToggleOnOff { get; private set; }
        /// <summary>
        /// <para>Chinese: 这个作法是为了可以在UI上做不一样的效果. </para>
        /// </summary>
        public ListRuleOption_Toggle<SwitchType> SpecialSC { get; private set; }
        /// <summary>
        /// <para>Chinese: 切换. </para>
        /// </summary>
        public ListRuleOption_Toggle<SwitchType> ModeSwitch { get; private set; }
        /// <summary>
        /// <para>Chinese: 连续段落. </para>
        /// </summary>
        public ListRuleOption<SwitchType> SentenceSeq { get; private set; }
        /// <summary>
        /// <para>Chinese: 输出接脚. </para>
        /// </summary>
        public ListRuleOption<PWMTypes> PWM { get; private set; }
        /// <summary>
        /// <para>Chinese: LVR状态切换. </para>
        /// </summary>
        public ListRuleOption<SwitchType> LVR { get; private set; }
        /// <summary>
        /// <para>Chinese: LVR 电压值. </para>
        /// </summary>
        public ListRuleOption<VoltageType> LVRVoltage { get; private set; }
        /// <summary>
        /// <para>Chinese: 开机播放. </para>
        /// </summary>
        public ListRuleOption<SwitchType> PowerOnPlay { get; private set; }
        /// <summary>
        /// <para>Chinese: 开机播放负回环. </para>
        /// </summary>
        public ListRuleOption<SwitchType> PowerOnLoop { get; private set; }
        /// <summary>
        /// <para>Chinese: 开机播放打断. </para>
        /// </summary>
        public ListRuleOption<SwitchType> POPInterrupt { get; private set; }
        /// <summary>
        /// <para>Chinese: 开机播放打断(Page2). </para>
        /// </summary>
        public ListRuleOption<SwitchType> POPInterrupt_2nd { get; private set; }
        /// <summary>
        /// <para>Chinese: 输出降噪. </para>
        /// </summary>
        public ListRuleOption<SwitchType> AntiNoise { get; private set; }
        /// <summary>
        /// <para>Chinese: 按键优先. </para>
        /// </summary>
        public ListRuleOption<KeyPriorityType> KeyPriority { get; private set; }
        /// <summary>
        /// <para>Chinese: 暂停回复. </para>
        /// </summary>
        public ListRuleOption<SwitchType> PauseResume { get; private set; }
        /// <summary>
        /// <para>Chinese: 播放对调（效能OK1） </para>
        /// </summary>
        public ListRuleOption<SwitchType> TableRandom { get; private set; }
        /// <summary>
        /// <para>Chinese: 播放OK1条件. </para>
        /// </summary>
        public ListRuleOption<OKYSentenceType> OKY1Sentence { get; private set; }
        /// <summary>
        /// <para>Chinese: 回响. </para>
        /// </summary>
        public ListRuleOption<InternalFeedbackType> InternalFeedback { get; private set; }
        /// <summary>
        /// <para>Chinese: 独立触发. </para>
        /// </summary>
        public ListRuleOption_STBFunction<SwitchType, KeyPressedType> STBFunction { get; private set; }
        /// <summary>
        /// <para>Chinese: 段落正负回环. </para>
        /// </summary>
        public ListRuleOption<SwitchType> LoopOnOff { get; private set; }
        /// <summary>
        /// <para>Chinese: 边缘再触发. </para>
        /// </summary>
        public ListRuleOption<SwitchType> EdgeLoop { get; private set; }
        /// <summary>
        /// <para>Chinese: 段落停止. </para>
        /// </summary>
        public ListRuleOption<SwitchType> LoopEnd { get; private set; }
        /// <summary>
        /// <para>Chinese: PWMToggle. </para>
        /// </summary>
        public ListRuleOption_PWMToggle<SwitchType> PWMToggle { get; private set; }
        /// <summary>
        /// <para>Chinese: 编码格式 </para>
        /// </summary>
        public ListRuleOption<AudioEncodeType> EncodeType { get; private set; }
        /// <summary>
        /// <para>Chinese: 降噪阈值 </para>
        /// </summary>
        public ListRuleOption<Decibel> PWMAntiNoise { get; private set; }
        /// <summary>
        /// <para>Chinese: 120段 </para>
        /// </summary>
        public ListRuleOption_Toggle<SwitchType> OneWire { get; private set; }
        /// <summary>
        /// <para>Chinese: OKY1 与 OKY2 可控 的输出 </para>
        /// </summary>
        public ListRuleOption_Toggle<SwitchType> Oky2Select { get; }
    }
}
