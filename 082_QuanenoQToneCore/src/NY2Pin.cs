/*
 * Groups the per-pin settings of an NY2 part in one object. The constructor builds the I/O mode,
 * the first and second input option sets, the output option set and the sentence ranges, all bound
 * to the pin type and the shared rule table. Two notifying flags, OutputSignalEnabled and
 * OutputSignalEnabled2, sit alongside and start false.
 */
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// NY2 系列Pin选项
    /// </summary>
    public class NY2Pin : BaseOption<PinType>, IPin
    {
        /// <summary>
        /// The pin type serves as the base option key and is also stored in PinType. Every child
        /// receives it, so rules are looked up per pin.
        /// </summary>
        public NY2Pin(ChipSeries series, PinType type, RulesTable ruleTable, bool ruleEnable = true)
            : base(type, true, series)
        {
            PinType = type;

            IO = new ListRuleOption_Pin<PinIoModeType>(PinIoModeType.Input, true, series, type, ItemType.PinIOMode, ruleTable, ruleEnable);

            InputOption = new NY2PinInputOption(type, series, ruleTable, ruleEnable);

            InputOption_2nd = new NY2PinInputOption_2nd(type, series, ruleTable, ruleEnable);

            OutputOption = new NY2PinOutputOption(series, type, ruleTable, ruleEnable);

            // Range and Range_2nd both start at -1. The second argument is true for Range and
            // false for Range_2nd, while the next-to-last flag is false for Range and true for
            // Range_2nd.
            Range = new RuleOption_PinSentenceRange<int>(-1, true, series, type, ItemType.SentenceType, ruleTable, false, ruleEnable);

            Range_2nd = new RuleOption_PinSentenceRange<int>(-1, false, series, type, ItemType.SentenceType_2nd, ruleTable, true, ruleEnable);

            // MatrixRange receives the Range instance, so Range must be created first. Moving this
            // line above it would pass null; the same holds for MatrixRange_2nd and Range_2nd.
            MatrixRange = new RuleOption_MatrixSentenceRange(false, series, type, Range, ItemType.MatrixSentenceRange, ruleTable, false, ruleEnable);

            MatrixRange_2nd = new RuleOption_MatrixSentenceRange(false, series, type, Range_2nd, ItemType.MatrixSentenceRange_2nd, ruleTable, true, ruleEnable);


        }


        #region property


        /// <summary>
        /// 设置类型Pin0，Pin1，Pin2
        /// </summary>
        public PinType PinType { get; }

        public ListRuleOption_Pin<PinIoModeType> IO { get; }

        public NY2PinInputOption InputOption { get; private set; }

        public NY2PinInputOption_2nd InputOption_2nd { get; private set; }

        public NY2PinOutputOption OutputOption { get; private set; }

        public RuleOption_PinSentenceRange<int> Range { get; }

        public RuleOption_PinSentenceRange<int> Range_2nd { get; }

        public RuleOption_MatrixSentenceRange MatrixRange { get; }

        public RuleOption_MatrixSentenceRange MatrixRange_2nd { get; }
        #endregion

        public override string ToString()
        {
            // Joins the base Text and the current I/O mode value with a comma and a space.
            return $"{this.Text}, {this.IO.Value}";
        }
        /// <summary>
        /// Gain/Patch/Env曲线输出信号是否可用
        /// </summary>
        public bool OutputSignalEnabled
        {
            get { return _outputSignalEnabled; }
            set
            {
                // Notification fires only when the value actually changes, so assigning the
                // current value again raises nothing.
                if (_outputSignalEnabled != value)
                {
                    _outputSignalEnabled = value;
                    OnPropertyChanged("OutputSignalEnabled");
                }
            }
        }
        private bool _outputSignalEnabled = false;

        /// <summary>
        /// Gain/Patch/Env曲线输出信号是否可用
        /// </summary>
        public bool OutputSignalEnabled2
        {
            get { return _outputSignalEnabled2; }
            set
            {
                // Same change check as OutputSignalEnabled, but on its own separate backing field.
                if (_outputSignalEnabled2 != value)
                {
                    _outputSignalEnabled2 = value;
                    OnPropertyChanged("OutputSignalEnabled2");
                }
            }
        }
        private bool _outputSignalEnabled2 = false;
    }
}
