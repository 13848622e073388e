/*
 * Models the options of a single chip pin, each built from one shared series, rule table and
 * rule-enable flag. A pin holds an I/O-mode list, a noise-trigger switch, a primary and a second
 * input group, an output group and two sentence ranges. Both input groups contain their own
 * trigger-mode group of three list options. The output group removes or relabels entries of its
 * output-type list for pin P11 on some series, right after the list is created. Two output-signal
 * flags are stored as set, but they read true only while the pin itself is enabled, and they
 * re-notify whenever that enabled state changes.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Linq;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// The base option is built from the pin type, true and the series. Implementing IPin lets this
    /// pin be stored in PinsCollection, which maps PinType to IPin.
    /// </summary>
    public class NY3Pin : BaseOption<PinType>, IPin
    {
        /// <summary>
        /// These fields keep the raw values that were set. The public getters combine them with
        /// Enabled, so the stored value survives while the pin is disabled.
        /// </summary>
        bool _outputSignalEnabled2;
        bool _outputSignalEnabled;

        /// <summary>
        /// Every child option gets the same series, rule table and ruleEnable, so all of them
        /// resolve their rules from one table. The per-pin options also receive the pin type.
        /// </summary>
        public NY3Pin(ChipSeries series, PinType type, RulesTable ruleTable, bool ruleEnable = true) : base(type, true, series)
        {
            PinType = type;
            IO = new ListRuleOption_Pin<PinIoModeType>(PinIoModeType.None, true, series, type, ItemType.PinIOMode, ruleTable, ruleEnable);
            NoiseTrigger = new ListRuleOption_Pin<SwitchType>(SwitchType.Enable, true, series, type, ItemType.PinNoiseTrigger, ruleTable, ruleEnable);
            InputOption = new NY3PinInputOption(type, series, ruleTable, ruleEnable);
            InputOption_2nd = new NY3PinInputOption_2nd(type, series, ruleTable, ruleEnable);
            OutputOption = new NY3PinOutputOption(series, type, ruleTable, ruleEnable);
            // Both ranges start at -1. Range passes true and uses SentenceType, while Range_2nd
            // passes false in the same position and uses SentenceType_2nd.
            Range = new RuleOption_SentenceRange<int>(-1, true, series, ItemType.SentenceType, ruleTable, ruleEnable);
            Range_2nd = new RuleOption_SentenceRange<int>(-1, false, series, ItemType.SentenceType_2nd, ruleTable, ruleEnable);
        }

        public PinType PinType { get; }
        public ListRuleOption_Pin<PinIoModeType> IO { get; }
        public ListRuleOption_Pin<SwitchType> NoiseTrigger { get; private set; }
        public NY3PinInputOption InputOption { get; private set; }
        public NY3PinInputOption_2nd InputOption_2nd { get; private set; }
        public NY3PinOutputOption OutputOption { get; private set; }
        public RuleOption_SentenceRange<int> Range { get; }
        public RuleOption_SentenceRange<int> Range_2nd { get; }

        public override string ToString()
        {
            // Joins the base Text and the current I/O mode, so a pin whose Text is "P11" with
            // IO.Value None gives "P11, None".
            return $"{Text}, {IO.Value}";
        }

        public bool OutputSignalEnabled
        {
            get
            {
                // A true stored value still reads false while the pin is disabled. Re-enabling the
                // pin makes it read true again without any further set.
                return _outputSignalEnabled && Enabled;
            }
            set
            {
                // The check compares against the stored field, not the effective getter. Setting
                // true on a disabled pin therefore stores the value and raises a notification,
                // even though the getter keeps returning false.
                if (_outputSignalEnabled == value)
                {
                    return;
                }

                _outputSignalEnabled = value;

                OnPropertyChanged(nameof(OutputSignalEnabled));
            }
        }

        public bool OutputSignalEnabled2
        {
            get
            {
                // This follows the same rule as OutputSignalEnabled: the stored flag counts only
                // while Enabled is true.
                return _outputSignalEnabled2 && Enabled;
            }
            set
            {
                if (_outputSignalEnabled2 == value)
                {
                    return;
                }

                _outputSignalEnabled2 = value;

                OnPropertyChanged(nameof(OutputSignalEnabled2));
            }
        }

        /// <summary>
        /// A change to Enabled alters what both output-signal getters return without touching their
        /// fields. Both names are raised here after the base handling runs, so listeners see the
        /// new effective values.
        /// </summary>
        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();

            OnPropertyChanged(nameof(OutputSignalEnabled));
            OnPropertyChanged(nameof(OutputSignalEnabled2));
        }
    }

    /// <summary>
    /// Primary input group under ItemType.PinInputOption. Its defaults are trigger function
    /// Disable, no debounce, OKY1_OKY5_Off reset, and the Desensitize_T3_ms input type.
    /// </summary>
    public class NY3PinInputOption : BaseOption<ItemType>
    {
        PinType type;
        public NY3PinInputOption(PinType type, ChipSeries series, RulesTable ruleModel, bool ruleEnable = true) : base(ItemType.PinInputOption, true, series)
        {
            this.type = type;
            TriggerFunction = new ListRuleOption_Pin<PinTriggerFunciton>(PinTriggerFunciton.Disable, true, series, type, ItemType.TriggerFunction, ruleModel, ruleEnable);
            Debounce = new ListRuleOption_Pin<DebounceType>(DebounceType.Non_Debounce, true, series, type, ItemType.PIN_Debounce, ruleModel, ruleEnable);
            Reset = new ListRuleOption_Pin<OKYResetSwitch>(OKYResetSwitch.OKY1_OKY5_Off, true, series, type, ItemType.Reset, ruleModel, ruleEnable);
            InputType = new ListRuleOption_Pin<PinInputType>(PinInputType.Desensitize_T3_ms, true, series, type, ItemType.PinInputType, ruleModel, ruleEnable);
            // Each input group gets its own trigger-mode instance, built with the same pin type,
            // series and rules.
            TriggerMode = new NY3PinTriggerMode(series, type, ruleModel, ruleEnable);
        }

        public NY3PinTriggerMode TriggerMode { get; private set; }
        public ListRuleOption_Pin<PinInputType> InputType { get; private set; }
        public ListRuleOption_Pin<DebounceType> Debounce { get; private set; }
        public ListRuleOption_Pin<PinTriggerFunciton> TriggerFunction { get; private set; }
        public ListRuleOption_Pin<OKYResetSwitch> Reset { get; private set; }
    }


    /// <summary>
    /// The second input group holds only a debounce option, read from PIN_Debounce_2nd, and a
    /// separate trigger-mode instance built with the same arguments as the primary one.
    /// </summary>
    public class NY3PinInputOption_2nd : BaseOption<ItemType>
    {
        PinType type;
        public NY3PinInputOption_2nd(PinType type, ChipSeries series, RulesTable ruleModel, bool ruleEnable = true) : base(ItemType.PinInputOption_2nd, true, series)
        {
            this.type = type;
            Debounce = new ListRuleOption_Pin<DebounceType>(DebounceType.Non_Debounce, true, series, type, ItemType.PIN_Debounce_2nd, ruleModel, ruleEnable);
            TriggerMode = new NY3PinTriggerMode(series, type, ruleModel, ruleEnable);
        }

        public NY3PinTriggerMode TriggerMode { get; private set; }
        public ListRuleOption_Pin<DebounceType> Debounce { get; private set; }
    }

    /// <summary>
    /// This group is also used by NY4PinInputOption. Its three list options all start at Disable.
    /// </summary>
    public class NY3PinTriggerMode : BaseOption<ItemType>
    {
        public NY3PinTriggerMode(ChipSeries series, PinType type, RulesTable ruleModel, bool ruleEnable = true) : base(ItemType.TriggerMode, true, series)
        {
            // Replaces Text with the text the factory returns for ItemType.TriggerMode on this
            // series.
            Text = OptionFactory.GetOptionText<ItemType>(series, ItemType.TriggerMode);
            EL = new ListRuleOption_Pin<PinTriggerMode1>(PinTriggerMode1.Disable, true, series, type, ItemType.EL, ruleModel, ruleEnable);
            UH = new ListRuleOption_Pin<PinTriggerMode2>(PinTriggerMode2.Disable, true, series, type, ItemType.UH, ruleModel, ruleEnable);
            RI = new ListRuleOption_Pin<PinTriggerMode3>(PinTriggerMode3.Disable, true, series, type, ItemType.RI, ruleModel, ruleEnable);
        }

        public ListRuleOption_Pin<PinTriggerMode1> EL { get; private set; }
        public ListRuleOption_Pin<PinTriggerMode2> UH { get; private set; }
        public ListRuleOption_Pin<PinTriggerMode3> RI { get; private set; }
    }

    /// <summary>
    /// Derives from NotifyData rather than BaseOption, so this group has no value or enabled state
    /// of its own. All three of its lists pass false where the other options pass true.
    /// </summary>
    public class NY3PinOutputOption : NotifyData
    {
        public NY3PinOutputOption(ChipSeries series, PinType type, RulesTable ruleTable, bool ruleEnable = true)
        {
            OutputType = new ListRuleOption_Pin<PinOutputType>(PinOutputType.Low, false, series, type, ItemType.PinOutputType, ruleTable, ruleEnable);
            SinkCurrent = new ListRuleOption_Pin<SinkCurrentType>(SinkCurrentType.SPEC_value, false, series, type, ItemType.SinkCurrent, ruleTable, ruleEnable);
            OutputCurrent = new ListRuleOption_Pin<OutputCurrentType>(OutputCurrentType.C30, false, series, type, ItemType.OutputCurrent, ruleTable, ruleEnable);
            // Both adjustments need OutputType.List to exist, so they must follow its creation.
            // The two series sets they check share no member, so at most one of the two applies to
            // a given pin.
            ModifyOption(series, type);
            ModifyText(series, type);
        }

        /// <summary>
        /// Acts only on pin P11 for the two listed series, where the High entry is removed from the
        /// output-type choices.
        /// </summary>
        void ModifyOption(ChipSeries series, PinType pin)
        {
            if (pin == PinType.P11)
            {
                if (new ChipSeries[]
                {
                    ChipSeries.NY3PD,
                    ChipSeries.NY3PE,
                }.Any(chipSeries => chipSeries == series))
                {
                    var keys = new PinOutputType[] { PinOutputType.High };
                    // The loop walks the local keys array, not the dictionary, so removing from
                    // OutputType.List during the loop does not break enumeration. A key already
                    // missing is simply skipped.
                    foreach (var item in keys.Where(item => OutputType.List.ContainsKey(item)))
                    {
                        OutputType.List.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// For pin P11 on the thirteen listed series, the High and EL entries keep their place in
        /// the list but get a suffix. For example, an entry whose Text is "X" becomes "X (N/A for
        /// OTP)".
        /// </summary>
        void ModifyText(ChipSeries series, PinType pin)
        {
            if (pin == PinType.P11)
            {
                if (new ChipSeries[]
                {
                    ChipSeries.NY3AB,
                    ChipSeries.NY3AC,
                    ChipSeries.NY3AD,
                    ChipSeries.NY3AE,
                    ChipSeries.NY3AD1,
                    ChipSeries.NY3AE1,
                    ChipSeries.NY3BB,
                    ChipSeries.NY3BC,
                    ChipSeries.NY3BD,
                    ChipSeries.NY3CB,
                    ChipSeries.NY3CC,
                    ChipSeries.NY3DB,
                    ChipSeries.NY3DC,
                }.Any(chipSeries => chipSeries == series))
                {
                    var keys = new PinOutputType[] { PinOutputType.High, PinOutputType.EL, };
                    // The query is lazy and yields the dictionary's own entry objects. Changing
                    // Text on them in the loop therefore changes the entries stored in the list.
                    var res = keys.Where(item => OutputType.List.ContainsKey(item)).Select(item => OutputType.List[item]);
                    foreach (var item in res)
                    {
                        item.Text += " (N/A for OTP)";
                    }
                }

            }
        }

        /// <summary>
        /// OutputType has no setter, unlike the other two lists. ModifyOption and ModifyText change
        /// its contents, not the reference.
        /// </summary>
        public ListRuleOption_Pin<PinOutputType> OutputType { get; }
        public ListRuleOption_Pin<SinkCurrentType> SinkCurrent { get; private set; }
        public ListRuleOption_Pin<OutputCurrentType> OutputCurrent { get; private set; }
    }
}
