/*
 * Models one filter stage and the list that holds the stages. Each FilterSection keeps its
 * settings as rule-bound options and checks them against sample-rate bounds. It recomputes its
 * filter bytes and a 1024-point spectrum on a background task chained behind any earlier one. Its
 * position, and so its one-based label, is read live from the owning collection.
 * Option_FilterSection owns that collection and hands it to every section it creates. After
 * inserts, moves and removals it has each section refresh its label, and removals also run the
 * table's section-removal rule.
 */
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Properties;
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;

namespace Quaneno.Audio.Gui.Core
{
    public class FilterSection : NotifyData
    {
        /// <summary>
        /// The collection this section sits in; Index is looked up in it on every read, so it is -1
        /// once the section has been removed.
        /// </summary>
        readonly ObservableCollection<FilterSection> _owner;
        public ListFilterRuleOption_Section<VoiceEncodingBandwidth> SubbandBandwidth { get; }
        public FilterRuleOption_Section<int> SampleRate { get; }
        public ListFilterRuleOption_Section<FilterType> FilterType { get; }
        public FilterRuleOption<int> Frequency1 { get; }
        public FilterRuleOption<int> Frequency2 { get; }
        public ListFilterRuleOption_Section<GainType> Gain1 { get; }
        public ListFilterRuleOption_Section<GainType> Gain2 { get; }
        public BaseOption<float[]> Spectrum { get; }
        public string Label
        {
            // One-based: index 0 shows "1".
            get => string.Format("{0}", Index + 1);
        }
        public int Index
        {
            get
            {
                return _owner.IndexOf(this);
            }
        }
        /// <summary>
        /// Empty until the first calculation finishes. After that it holds the filter bytes, or 12
        /// zero bytes when the settings fail Verify.
        /// </summary>
        public byte[] Data { get; private set; } = new byte[0];

        internal FilterSection(ObservableCollection<FilterSection> owner, FilterRulesTable ruleTable)
        {
            try
            {
                this._owner = owner;
                this.SubbandBandwidth = new ListFilterRuleOption_Section<VoiceEncodingBandwidth>(VoiceEncodingBandwidth.E4000, true, ItemType.Bandwidth, this, ruleTable);
                this.SampleRate = new FilterRuleOption_Section<int>(8000, true, ItemType.SampleRate, this, ruleTable);
                this.FilterType = new ListFilterRuleOption_Section<FilterType>(Encode.FilterType.LowPass, true, ItemType.FilterType, this, ruleTable);
                this.Frequency1 = new FilterRuleOption_Section<int>(300, true, ItemType.Frequency1, this, ruleTable);
                // Frequency2 and Gain2 start disabled; the other options start enabled.
                this.Frequency2 = new FilterRuleOption_Section<int>(1000, false, ItemType.Frequency2, this, ruleTable);
                this.Gain1 = new ListFilterRuleOption_Section<GainType>(GainType.Positive0, true, ItemType.Gain1, this, ruleTable);
                this.Gain2 = new ListFilterRuleOption_Section<GainType>(GainType.Positive0, false, ItemType.Gain2, this, ruleTable);
                this.Spectrum = new BaseOption<float[]>(new float[1024], true);
                // Starts the first background calculation, so Data and Spectrum fill shortly after
                // construction rather than at once.
                this.Calculation();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        internal void ModifyLabel()
        {
            // Both values come from the position in the owner, so the view needs telling whenever
            // the owner reorders.
            OnPropertyChanged("Label");
            OnPropertyChanged("Index");
        }
        internal bool Verify()
        {
            // The lower bounds come from ProjectFactory for the current sample rate, and the
            // sample rate itself may not exceed 48000.
            if (SampleRate.Value < ProjectFactory.CalculateMinSampleRate(SampleRate.Value) || SampleRate.Value > 48000)
            {
                return false;
            }
            if (Frequency1.Value < ProjectFactory.CalculateMinSampleRate(SampleRate.Value) || Frequency1.Value > ProjectFactory.CalculateMaxSampleRate(SampleRate.Value))
            {
                return false;
            }
            // The second frequency's range counts only while it is enabled. The band-pass and
            // two-order low-pass checks below use its value either way.
            if (Frequency2.Enabled)
            {
                if (Frequency2.Value < ProjectFactory.CalculateMinSampleRate(SampleRate.Value) || Frequency2.Value > ProjectFactory.CalculateMaxSampleRate(SampleRate.Value))
                {
                    return false;
                }
            }
            if (FilterType.Value == Encode.FilterType.BandPass)
            {
                if (!(Frequency2.Value > Frequency1.Value&& Frequency1.Value >= ProjectFactory.CalculateMinSampleRate(SampleRate.Value)))
                {
                    return false;
                }
            }
            // Two-order low-pass needs the second frequency at least 100 above the first: with
            // Frequency1 at 300, 400 passes and 399 fails.
            if (FilterType.Value == Encode.FilterType.TwoOrderLowPass && Frequency2.Value < Frequency1.Value + 100)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Latest calculation task; the view model checks IsCompleted to tell whether results are
        /// still pending.
        /// </summary>
        protected internal Task Task { get; private set; }
        internal void Calculation()
        {
            // The first call starts a task and later calls chain onto the last one. Calculations
            // for one section therefore run one at a time in request order. ContinueWith is given
            // no options here, so a failed earlier run does not stop later ones.
            if (Task == null)
            {
                Task = new Task(this.CalculationData);
                Task.Start();
            }
            else
            {
                Task = Task.ContinueWith((task) =>
                {
                    CalculationData();
                });
            }
        }
        private void CalculationData()
        {
            if (Verify())
            {
                // GetGain's number is divided by 10, so 35 is passed as 3.5; Save uses the same
                // scaling.
                Data = Algorithm.FilterConvert(FilterType.Value, SampleRate.Value, Frequency1.Value, Rules.GlobalFilterRule.GetGain(Gain1.Value) / 10d, Frequency2.Value, Rules.GlobalFilterRule.GetGain(Gain2.Value) / 10d);
                // The spectrum bytes are read as 1024 consecutive single-precision floats; fewer
                // bytes would make ReadSingle throw.
                using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(Algorithm.FilterSpectrum(FilterType.Value, SampleRate.Value, Frequency1.Value, Rules.GlobalFilterRule.GetGain(Gain1.Value) / 10d, Frequency2.Value, Rules.GlobalFilterRule.GetGain(Gain2.Value) / 10d))))
                {
                    float[] data = new float[1024];
                    for (int j = 0; j < 1024; j++)
                    {
                        data[j] = binaryReader.ReadSingle();
                    }
                    Spectrum.Value = data;
                }
            }
            else
            {
                // Invalid settings give 12 zero bytes and an all-zero spectrum, so Save still
                // writes 12 bytes for this section.
                Data = new byte[12];
                Spectrum.Value = new float[1024];
            }
        }

    }
    public class Option_FilterSection : BaseOption<ItemType>
    {
        int _max;
        protected Rules.FilterRulesTable RuleTable { get; set; }
        internal ItemType Type { get; }
        internal Option_FilterSection(ItemType type, FilterRulesTable ruleTable, bool enabled = true) : base(type, enabled, (ChipFamily)255)
        {
            // Max starts at 30; its setter raises a change notice only when the value differs.
            this.Max = 30;
            this.RuleTable = ruleTable;
            this.Type = type;
            this.Items = new ObservableCollection<FilterSection>();
        }

        internal FilterSection Add()
        {
            FilterSection item= new FilterSection(this.Items, this.RuleTable);
            // Appending shifts no other row, so no labels need refreshing here.
            this.Items.Add(item);
            return item;
        }
        internal FilterSection Insert(int index)
        {
            FilterSection item = new FilterSection(this.Items, this.RuleTable);
            this.Items.Insert(index, item);
            // Inserting shifts every later row, so all labels are refreshed.
            foreach (var filter in this.Items)
            {
                filter.ModifyLabel();
            }
            return item;
        }
        internal void Move(int oldIndex, int newIndexn)
        {
            this.Items.Move(oldIndex, newIndexn);
            foreach (var filter in this.Items)
            {
                filter.ModifyLabel();
            }
        }
        internal void Remove(FilterSection section)
        {
            this.Items.Remove(section);
            foreach (var filter in this.Items)
            {
                filter.ModifyLabel();
            }
            // The removal rule runs after the section has left the collection and labels are
            // updated. The removed section is handed to it when the rule is a section rule.
            IRule rule = RuleTable.GetOnValueChangeRule(ItemType.RemoveSection);
            if (rule is AbstractFilterSectionRule<FilterSection>)
            {
                (rule as AbstractFilterSectionRule<FilterSection>).Section = section;
            }
            rule.Excuse();
        }
        internal void RemoveAt(int index)
        {
            FilterSection section = this.Items[index];
            // Goes through Remove so the removal rule also runs for index-based removals.
            this.Remove(section);
        }

        public ObservableCollection<FilterSection> Items { get; internal set; }
        public FilterSection this[int index] { get => this.Items[index]; }

        public int Max { get => _max; 
            internal set 
            { 
                if(_max == value) 
                    return;
                _max = value;
                OnPropertyChanged("Max");
            }
        }

        internal void Initialize()
        {
            // Clears without refreshing labels or running the removal rule.
            Items.Clear();
        }
    }
}
