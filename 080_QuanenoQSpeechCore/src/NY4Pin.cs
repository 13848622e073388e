/*
 * Models one pin's options for this series: an I/O mode, two input option groups, an output group
 * and two sentence ranges, all built from one series, rule table and rule-enable flag. Through
 * IPin the pin sits in PinsCollection next to the other pin type. Unlike that pin, it has no
 * noise-trigger option, its output-signal flag ignores the pin's enabled state, and its second
 * output-signal flag is fixed at false.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// The base option is built from the pin type, true and the series.
    /// </summary>
    public class NY4Pin : BaseOption<PinType>, IPin
    {
        public NY4Pin(ChipSeries series, PinType type, RulesTable ruleTable, bool ruleEnable = true) : base(type, true, series)
        {
            PinType = type;
            IO = new ListRuleOption_Pin<PinIoModeType>(PinIoModeType.None, true, series, type, ItemType.PinIOMode, ruleTable, ruleEnable);
            InputOption = new NY4PinInputOption(type, series, ruleTable, ruleEnable);
            // The second input group is another instance of the same type with the same arguments,
            // so it also uses ItemType.PinInputOption. Its values are held separately from the
            // primary group.
            InputOption_2nd = new NY4PinInputOption(type, series, ruleTable, ruleEnable);
            OutputOption = new NY4PinOutputOption(series, type, ruleTable, ruleEnable);
            // As in the other pin, Range passes true and Range_2nd passes false, and both start at
            // -1.
            Range = new RuleOption_SentenceRange<int>(-1, true, series, ItemType.SentenceType, ruleTable, ruleEnable);
            Range_2nd = new RuleOption_SentenceRange<int>(-1, false, series, ItemType.SentenceType_2nd, ruleTable, ruleEnable);
        }

        public PinType PinType { get; }
        public ListRuleOption_Pin<PinIoModeType> IO { get; }
        public RuleOption_SentenceRange<int> Range { get; }
        public RuleOption_SentenceRange<int> Range_2nd { get; }
        public NY4PinInputOption InputOption { get; private set; }
        public NY4PinInputOption InputOption_2nd { get; private set; }
        public NY4PinOutputOption OutputOption { get; private set; }

        public override string ToString()
        {
            // Returns the base Text and the I/O mode joined by ", ".
            return $"{Text}, {IO.Value}";
        }

        bool _outputSignalEnabled;
        public bool OutputSignalEnabled
        {
            get
            {
                // The stored value is returned unchanged, and nothing overrides OnEnabledChanged,
                // so disabling the pin leaves this flag as it was.
                return _outputSignalEnabled;
            }
            set
            {
                // Setting the current value again raises no notification.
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
                // There is no setter, so this flag can never turn true and never raises a change.
                return false;
            }
        }
    }

    /// <summary>
    /// Input group that reuses NY3PinTriggerMode and adds several per-pin switches, most of which
    /// start at Enable.
    /// </summary>
    public class NY4PinInputOption : BaseOption<ItemType>
    {
        public NY4PinInputOption(PinType type, ChipSeries series, RulesTable ruleModel, bool ruleEnable = true) : base(ItemType.PinInputOption, true, series)
        {
            Debounce = new ListRuleOption_Pin<DebounceType>(DebounceType.Non_Debounce, true, series, type, ItemType.PIN_Debounce, ruleModel, ruleEnable);
            TriggerMode = new NY3PinTriggerMode(series, type, ruleModel, ruleEnable);
            // The default input type is T4_us, not the Desensitize_T3_ms used by the other pin's
            // input group.
            InputType = new ListRuleOption_Pin<PinInputType>(PinInputType.T4_us, true, series, type, ItemType.PinInputType, ruleModel, ruleEnable);
            TriggerFunction = new ListRuleOption_Pin<PinTriggerFunciton>(PinTriggerFunciton.Disable, true, series, type, ItemType.TriggerFunction, ruleModel, ruleEnable);
            Toggle = new ListRuleOption_Pin<SwitchType>(SwitchType.Enable, true, series, type, ItemType.Toggle, ruleModel, ruleEnable);
            // Reset here is an Enable/Disable switch on ItemType.Reset, whereas the other pin's
            // group uses an OKYResetSwitch list on the same item type.
            Reset = new ListRuleOption_Pin<SwitchType>(SwitchType.Enable, true, series, type, ItemType.Reset, ruleModel, ruleEnable);
            SentenceSeq = new ListRuleOption_Pin<SwitchType>(SwitchType.Enable, true, series, type, ItemType.SentenceSeq, ruleModel, ruleEnable);
            LoopOnOff = new ListRuleOption_Pin<SwitchType>(SwitchType.Enable, true, series, type, ItemType.LoopOnOff, ruleModel, ruleEnable);
            EdgeLoop = new ListRuleOption_Pin<SwitchType>(SwitchType.Enable, true, series, type, ItemType.EdgeLoop, ruleModel, ruleEnable);
            LoopEnd = new ListRuleOption_Pin<SwitchType>(SwitchType.Enable, true, series, type, ItemType.LoopEnd, ruleModel, ruleEnable);
        }

        public NY3PinTriggerMode TriggerMode { get; private set; }
        public ListRuleOption_Pin<DebounceType> Debounce { get; private set; }
        public ListRuleOption_Pin<PinInputType> InputType { get; private set; }
        public ListRuleOption_Pin<PinTriggerFunciton> TriggerFunction { get; private set; }
        /// <summary>
        /// Toggle and Reset are built as ListRuleOption_Pin but exposed as ListRuleOption. This
        /// compiles only because the pin variant converts to the plain type, and callers see only
        /// the plain type's members.
        /// </summary>
        public ListRuleOption<SwitchType> Toggle { get; private set; }
        public ListRuleOption<SwitchType> Reset { get; private set; }
        public ListRuleOption_Pin<SwitchType> SentenceSeq { get; private set; }
        public ListRuleOption_Pin<SwitchType> LoopOnOff { get; private set; }
        public ListRuleOption_Pin<SwitchType> EdgeLoop { get; private set; }
        public ListRuleOption_Pin<SwitchType> LoopEnd { get; private set; }
    }

    /// <summary>
    /// The output group holds just the output type. It starts at High, passes true, and gets no P11
    /// list changes.
    /// </summary>
    public class NY4PinOutputOption : NotifyData
    {
        public NY4PinOutputOption(ChipSeries series, PinType type, RulesTable ruleTable, bool ruleEnable = true)
        {
            OutputType = new ListRuleOption_Pin<PinOutputType>(PinOutputType.High, true, series, type, ItemType.PinOutputType, ruleTable, ruleEnable);
        }

        public ListRuleOption_Pin<PinOutputType> OutputType { get; private set; }
    }
}
