/*
 * Models an audio filter chain as sentences (AudioFilterSentence), each a list of filter steps
 * (AudioFilterSection) that share one sample rate and subband bandwidth.
 * Option_AudioFilterSentence keeps every step in one flat list, ordered sentence by sentence, next
 * to SentenceCollection. Edits go through Option_AudioFilterSentence, which updates both lists
 * under a lock on SentenceCollection, tells shifted steps to re-raise their index-dependent
 * properties, and asks affected sentences to recalculate. A recalculation runs on a chained task
 * that locks the sentence list and turns the steps into filter configurations. It then fetches or
 * computes the filter data and per-step spectrums through shared caches, falling back to shared
 * default arrays when verification or computation fails.
 */
namespace Quaneno.Audio.Gui.Core
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    using Quaneno.Audio.Encode.Util;
    using Quaneno.Audio.Gui.Factory;
    using Quaneno.Audio.Gui.Rules;
    using Quaneno.Core;

    /// <summary>
    /// A sentence is an ordered list of steps whose sample rate, subband bandwidth, computed Data
    /// and calculation task are shared by all of its steps; Owner is the list of all sentences.
    /// </summary>
    public class AudioFilterSentence : ObservableCollection<AudioFilterSection>
    {
        /// <summary>
        /// Shared fallback arrays: Data is reset to the 24-byte one and every step's Spectrum to
        /// the 1024-value one whenever a calculation cannot produce results; 1024 matches the slice
        /// length used when splitting the spectrum result per step.
        /// </summary>
        private static readonly byte[] DEFAULT_DATA_ARRAY = new byte[24];
        internal static readonly double[] DEFAULT_SPECTRUM_ARRAY = new double[1024];

        public ListFilterRuleOption_Sentence<VoiceEncodingBandwidth> SubbandBandwidth { get; }
        public FilterRuleOption_Sentence<int> SampleRate { get; }
        protected ObservableCollection<AudioFilterSentence> Owner { get; }
        protected internal Task Task { get; private set; }
        public byte[] Data { get; private set; } = DEFAULT_DATA_ARRAY;
        /// <summary>
        /// When a section is given, the new sentence starts with that section's current sample rate
        /// and bandwidth, so a step moved into a fresh sentence keeps its settings; otherwise it
        /// starts with Bandwidth_4KHz and a rate of 8000.
        /// </summary>
        internal AudioFilterSentence(ObservableCollection<AudioFilterSentence> owner,FilterRulesTable ruleTable,AudioFilterSection section = null)
        {
            Owner = owner;

            SubbandBandwidth = new ListFilterRuleOption_Sentence<VoiceEncodingBandwidth>(section == null ? VoiceEncodingBandwidth.Bandwidth_4KHz : section.SubbandBandwidth.Value, true, ItemType.Bandwidth, this, ruleTable);

            SampleRate = new FilterRuleOption_Sentence<int>(section == null ? 8000 : section.SampleRate.Value, true, ItemType.SampleRate, this, ruleTable);
        }
        /// <summary>
        /// Position in Owner, or 0 when Owner is null; Label shows it zero-based, unlike the
        /// one-based labels of the steps.
        /// </summary>
        public int Index { get { return Owner?.IndexOf(this) ?? 0; } }
        public string Label { get { return $"{ Index}"; } }

        /// <summary>
        /// Queues a recalculation: the first call starts a task, and later calls chain a
        /// continuation onto the latest task, so calculations of one sentence run one after
        /// another; ContinueWith runs the next one even if the previous task faulted.
        /// </summary>
        internal void Calculation()
        {
            if (Task == null)
            {
                Task = new Task(CalculationData);
                Task.Start();
            }
            else
                Task = Task.ContinueWith(task => { CalculationData(); });
        }

        private void CalculationData()
        {
            // Locks the sentence list before the sentence itself; the edit methods of
            // Option_AudioFilterSentence lock the same list, so a queued calculation waits until a
            // running edit has finished and then sees the updated lists.
            lock (Owner)
            {
                lock (this)
                {
                    // Every step must pass Verify and both lists must be non-empty; otherwise the
                    // sentence falls back to the default arrays.
                    if (this.All(item => item.Verify()) && Count > 0 && Owner.Count > 0)
                    {
                        // Configurations are padded with None entries up to the step count of the
                        // longest sentence, so every sentence is converted with the same number of
                        // stages; with sentences of 1 and 3 steps, the one-step sentence gets two
                        // None entries.
                        int maxStepCount = Owner.Max(item => item.Count);

                        List<Encode.FilterConfigure> configures = new List<Encode.FilterConfigure>();

                        foreach (var section in this)
                            configures.Add(new Encode.FilterConfigure { Type = section.FilterType.Value, Frequency1 = section.Frequency1.Value, Gain1 = GlobalFilterRule.GetGain(section.Gain1.Value) / 10d, Frequency2 = section.Frequency2.Value, Gain2 = GlobalFilterRule.GetGain(section.Gain2.Value) / 10d });

                        while (configures.Count < maxStepCount) configures.Add(new Encode.FilterConfigure { Type = Encode.FilterType.None });

                        // Each configuration gets its own key from the sample rate and all its
                        // fields, and the whole-sentence key joins those keys with '-'; the data
                        // cache uses the whole key, the spectrum cache the per-step keys.
                        string[] subKeys = configures.Select(configure => $"{SampleRate.Value}-{configure.Type}-{configure.Frequency1}-{configure.Gain1}-{configure.Frequency2}-{configure.Gain2}").ToArray();

                        var key = string.Join("-", subKeys);

                        var buffer = EncodeFactory.FILTER_DATA_RECORDS.Search(key);

                        // On a cache miss the data is computed and cached only on success; on
                        // failure buffer stays null, which later selects the fallback.
                        if (buffer == null)
                        {
                            var result = Algorithm.FilterConvert(SampleRate.Value, default(System.Threading.CancellationToken), configures.ToArray());

                            if (result.Item1)
                            {
                                buffer = result.Item2;
                                EncodeFactory.FILTER_DATA_RECORDS.Enqueue(key, buffer);
                            }
                        }

                        var spectrums = new double[configures.Count][];

                        var recordSpectrums = subKeys.Select(spectrumRecord => EncodeFactory.FILTER_SPECTRUM_RECORDS.Search(spectrumRecord)).ToArray();

                        // If any step's spectrum is missing from the cache, spectrums for all
                        // configurations are computed in one call and each is re-cached. The
                        // result is one flat array with 1024 values per configuration, so
                        // configuration 2 occupies indices 2048 to 3071. If the call fails, the
                        // entries stay null and the fallback below applies.
                        if (recordSpectrums.Any(item => item == null))
                        {
                            var result = Algorithm.FilterSpectrum(SampleRate.Value, default(System.Threading.CancellationToken), configures.ToArray());

                            if (result.Item1)
                            {
                                for (int index = 0; index < configures.Count; index++)
                                {
                                    spectrums[index] = new double[1024];

                                    for (int subIndex = 0; subIndex < 1024; subIndex++)
                                        spectrums[index][subIndex] = result.Item2[index * 1024 + subIndex];

                                    EncodeFactory.FILTER_SPECTRUM_RECORDS.Enqueue(subKeys[index], spectrums[index]);
                                }
                            }
                        }
                        else
                        {
                            for (int index = 0; index < recordSpectrums.Length && index < spectrums.Length; index++)
                                spectrums[index] = recordSpectrums[index];
                        }

                        // Results are applied only when the data and every spectrum exist; only
                        // the first Count spectrums go to the sentence's own steps, so those of
                        // padding entries are cached but not shown.
                        if (buffer != null && spectrums.All(item => item != null))
                        {
                            Data = buffer;
                            int subIndex = 0;

                            while(subIndex < Count)
                            {
                                if (subIndex < spectrums.Length)
                                    this[subIndex].Spectrum.Value = spectrums[subIndex];
                                else 
                                    break;

                                subIndex++;
                            }
                        }
                        else
                        {
                            Data = DEFAULT_DATA_ARRAY;

                            foreach (var item in this)
                                item.Spectrum.Value = DEFAULT_SPECTRUM_ARRAY;
                        }
                    }
                    else
                    {
                        Data = DEFAULT_DATA_ARRAY;

                        foreach (var item in this)
                            item.Spectrum.Value = DEFAULT_SPECTRUM_ARRAY;
                    }
                }
            }
        }
    }

    /// <summary>
    /// One filter step. It belongs to a sentence, whose shared values it exposes through delegating
    /// properties, and to the flat step list _owner. Its own settings are the filter type, two
    /// frequencies and two gains, and its Spectrum is set by the sentence's calculation.
    /// </summary>
    public class AudioFilterSection : NotifyData
    {
        private AudioFilterSentence _sentence;
        private readonly ObservableCollection<AudioFilterSection> _owner;

        public ListFilterRuleOption_Sentence<VoiceEncodingBandwidth> SubbandBandwidth { get { return _sentence.SubbandBandwidth; } }
        public FilterRuleOption_Sentence<int> SampleRate {get { return _sentence.SampleRate; } }
        public ListFilterRuleOption_Section<Encode.FilterType> FilterType { get; }
        public FilterRuleOption<int> Frequency1 { get; }
        public FilterRuleOption<int> Frequency2 { get; }
        public ListFilterRuleOption_Section<GainType> Gain1 { get; }
        public ListFilterRuleOption_Section<GainType> Gain2 { get; }

        public byte[] Data { get { return _sentence.Data; } }
        public BaseOption<double[]> Spectrum { get; }

        /// <summary>
        /// Label is the one-based position in the flat list, SentenceOrder the one-based position
        /// inside the sentence, and SentenceNO the sentence's position among all sentences.
        /// </summary>
        public string Label { get { return $"{StepIndex + 1}"; } }

        public string SentenceOrder { get { return $"{SentenceIndex + 1}"; } }

        public int SentenceIndex { get { return _sentence.IndexOf(this); } }

        public int SentenceNO { get { return _sentence.Index; } }

        public int StepIndex { get { return _owner.IndexOf(this); } }
        public bool MinimumVerticalRuler { get { return FilterType.Value == Encode.FilterType.BandPass; } }
        /// <summary>
        /// Setting the sentence re-raises every sentence-dependent notification, since after a move
        /// the delegating properties resolve to different objects.
        /// </summary>
        internal AudioFilterSentence Sentence
        {
           get { return _sentence; }
           set { _sentence = value; OnentencePropertyChanged(); }
        }

        /// <summary>
        /// Raises change notifications for every property that depends on the sentence or on
        /// positions, and re-raises the shared option values, so bindings refresh after an insert,
        /// remove or move shifts indices.
        /// </summary>
        internal void OnentencePropertyChanged()
        {
            OnPropertyChanged(nameof(SentenceNO));
            OnPropertyChanged(nameof(SentenceIndex));
            OnPropertyChanged(nameof(SentenceOrder));

            OnPropertyChanged(nameof(SubbandBandwidth));

            OnPropertyChanged(nameof(SampleRate));

            OnPropertyChanged(nameof(Spectrum));

            OnPropertyChanged(nameof(MinimumVerticalRuler));

            SubbandBandwidth.OnValueChanged();

            SampleRate.OnValueChanged();

            Spectrum.OnValueChanged();

            OnPropertyChanged(nameof(OverSentenceCount));
        }
        /// <summary>
        /// Starts a calculation of the given sentence before the edit method adds the step to it;
        /// the calculation locks the sentence list that the calling edit method holds, so it runs
        /// only after the edit is complete.
        /// </summary>
        internal AudioFilterSection(Option_AudioFilterSentence owner,AudioFilterSentence sentence,FilterRulesTable ruleTable)
        {
            try
            {
                _owner = owner;

                _sentence = sentence;

                FilterType = new ListFilterRuleOption_Section<Encode.FilterType>(default(Encode.FilterType), true, ItemType.FilterType, this, ruleTable);

                Frequency1 = new FilterRuleOption_Section<int>(300, true, ItemType.Frequency1, this, ruleTable);

                Frequency2 = new FilterRuleOption_Section<int>(1000, false, ItemType.Frequency2, this, ruleTable);

                Gain1 = new ListFilterRuleOption_Section<GainType>(GainType.Positive0, true, ItemType.Gain1, this, ruleTable);

                Gain2 = new ListFilterRuleOption_Section<GainType>(GainType.Positive0, false, ItemType.Gain2, this, ruleTable);

                Spectrum = new BaseOption<double[]>(AudioFilterSentence.DEFAULT_SPECTRUM_ARRAY,true);

                Calculation();
            }
            catch (Exception ex) {  throw new Exception(ex.Message); }
        }

        /// <summary>
        /// True for the third and later steps of a sentence; such a step fails Verify, which sends
        /// the whole sentence to the fallback arrays.
        /// </summary>
        public bool OverSentenceCount { get { return SentenceIndex >= 2; } }

        /// <summary>
        /// Checks the step against ranges derived from the sample rate: the rate must lie between
        /// CalculateMinSampleRate of itself and 48000, and the checked frequencies between
        /// CalculateMinSampleRate and CalculateMaxSampleRate of the rate.
        /// </summary>
        internal bool Verify()
        {
            if (OverSentenceCount)
                return false;

            if (SampleRate.Value < (ProjectFactory.CalculateMinSampleRate(SampleRate.Value)) || SampleRate.Value > 48000)
                return false;

            if (Frequency1.Value < ProjectFactory.CalculateMinSampleRate(SampleRate.Value) || Frequency1.Value > ProjectFactory.CalculateMaxSampleRate(SampleRate.Value))
                return false;

            if (Frequency2.Enabled)
            {
                if (Frequency2.Value < (ProjectFactory.CalculateMinSampleRate(SampleRate.Value)) || Frequency2.Value > (ProjectFactory.CalculateMaxSampleRate(SampleRate.Value)))
                    return false;
            }

            // BandPass needs Frequency2 strictly above Frequency1.
            if (FilterType.Value == Encode.FilterType.BandPass)
            {
                if (Frequency2.Value <= Frequency1.Value || Frequency1.Value < ProjectFactory.CalculateMinSampleRate(SampleRate.Value))
                    return false;
            }

            // Slope needs a gap of at least 100 between the frequencies, so Frequency1 of 300
            // requires Frequency2 of 400 or more; this check applies whether or not Frequency2 is
            // enabled.
            if (FilterType.Value == Encode.FilterType.Slope)
            {
                if (Frequency2.Value < Frequency1.Value + 100)
                    return false;
            }

            return true;
        }

        protected internal Task Task { get { return _sentence.Task; } }

        public bool IsEndStep { get { return SentenceIndex == _sentence.Count - 1; } }

        internal void Calculation() { _sentence.Calculation(); }
    }

    /// <summary>
    /// Flat list of all steps, kept ordered sentence by sentence so it matches SentenceCollection;
    /// each edit method updates both lists.
    /// </summary>
    public class Option_AudioFilterSentence : ObservableCollection<AudioFilterSection>
    {
        protected FilterRulesTable RuleTable { get; set; }
        public ObservableCollection<AudioFilterSentence> SentenceCollection { get; } = new ObservableCollection<AudioFilterSentence>();
        internal Option_AudioFilterSentence(FilterRulesTable rulesTable) { RuleTable = rulesTable; }

        public int SentenceCount { get { return SentenceCollection.Count; } }

        public int MaxStepCount { get { return 60; } }

        public int MaxSentenceCount { get { return MaxStepCount / 2; } }

        /// <summary>
        /// Step count of the longest sentence, or 0 when there are no sentences; it sets the
        /// padding length used by every sentence's calculation.
        /// </summary>
        private int MAX_STEP_COUNT { get { return SentenceCollection.Count == 0 ? 0 : SentenceCollection.Max(item => item.Count); } }

        /// <summary>
        /// maxCount is the longest-sentence count read before the edit. If the edit changed it, the
        /// padding of every sentence changes, so all non-empty sentences recalculate; otherwise
        /// only the passed sentences do. Empty sentences are always skipped.
        /// </summary>
        private void Calculation(int maxCount,params AudioFilterSentence[] sections)
        {
            if (maxCount != MAX_STEP_COUNT)
            {
                foreach (var item in SentenceCollection.Where(item => item.Count != 0))
                    item.Calculation();
            }
            else
            {
                foreach (var item in sections.Where(item => item.Count != 0))
                    item.Calculation();
            }
        }

        public void AddStep(int sentenceIndex)
        {
            lock (SentenceCollection)
            {
                var maxCount = MAX_STEP_COUNT;

                // An index at or past the end adds one new sentence at the end.
                if (sentenceIndex >= SentenceCollection.Count)
                    SentenceCollection.Add(new AudioFilterSentence(SentenceCollection, RuleTable));

                AudioFilterSection section = new AudioFilterSection(this, SentenceCollection[sentenceIndex], RuleTable);

                SentenceCollection[sentenceIndex].Add(section);

                // The step goes to the last flat slot of its sentence: the total step count of
                // sentences 0 to sentenceIndex, minus one. With sentences of 2 and 3 steps, adding
                // to sentence 0 makes it 3 long and inserts at flat index 2.
                Insert(SentenceCollection.Take(sentenceIndex + 1).Sum(item => item.Count) - 1, section);

                section.OnentencePropertyChanged();

                Calculation(maxCount, SentenceCollection[sentenceIndex]);
            }
        }

        /// <summary>
        /// Inserts a step at flat index stepIndex and at stepIndexOfSentence in its sentence,
        /// optionally inserting a fresh sentence first; the caller must pass indices that agree,
        /// and nothing happens when sentenceIndex is past the last sentence.
        /// </summary>
        internal void InsertStep(int stepIndex,int sentenceIndex,int stepIndexOfSentence,bool isNewSentence)
        {
            var maxCount = MAX_STEP_COUNT;

            lock (SentenceCollection)
            {
                if (sentenceIndex < SentenceCollection.Count)
                {
                    if (isNewSentence) SentenceCollection.Insert(sentenceIndex, new AudioFilterSentence(SentenceCollection, RuleTable));

                    var sentence = SentenceCollection[sentenceIndex];

                    var section = new AudioFilterSection(this, sentence, RuleTable);

                    sentence.Insert(stepIndexOfSentence, section);

                    Insert(stepIndex, section);

                    // Every step from the insertion point on has shifted, so each one re-raises
                    // its notifications.
                    for (int index = stepIndex; index < Count; index++)
                        this[index].OnentencePropertyChanged();

                    Calculation(maxCount, sentence);
                }
            }
        }

        internal void RemoveStep(int index)
        {
            lock (SentenceCollection)
            {
                // The sentence is found through SentenceNO before the step leaves it; an emptied
                // sentence is dropped, and its recalculation is then skipped because Calculation
                // ignores empty sentences.
                var item = this[index];

                RemoveAt(index);

                var sentence = SentenceCollection[item.SentenceNO];

                if (sentence.Contains(item))
                {
                    var maxCount = MAX_STEP_COUNT;

                    sentence.Remove(item);

                    if (sentence.Count == 0)
                        SentenceCollection.Remove(sentence);

                    for (int subIndex = index; subIndex < Count; subIndex++)
                        this[subIndex].OnentencePropertyChanged();

                    Calculation(maxCount, sentence);
                }
            }
        }

        /// <summary>
        /// Moves a step into another sentence at position index. When sentenceIndex is at or past
        /// the end, it creates a sentence that copies the step's rate and bandwidth. Nothing
        /// happens when the step already belongs to that sentence.
        /// </summary>
        internal void ModifySentence(AudioFilterSection section, int sentenceIndex, int index)
        {
            lock (SentenceCollection)
            {
                if (section.SentenceNO != sentenceIndex)
                {
                    var maxCount = MAX_STEP_COUNT;

                    if (sentenceIndex >= SentenceCollection.Count)
                        SentenceCollection.Add(new AudioFilterSentence(SentenceCollection, RuleTable, section));

                    var oldSentence = SentenceCollection[section.SentenceNO];

                    // The target index is read before the old stage may be removed, so it refers to
                    // the unshifted list.
                    var newSentence = SentenceCollection[sentenceIndex];

                    oldSentence.Remove(section);

                    if (oldSentence.Count == 0)
                        SentenceCollection.Remove(oldSentence);

                    newSentence.Insert(index, section);

                    section.Sentence = newSentence;

                    foreach (var item in oldSentence)
                        item.OnentencePropertyChanged();

                    foreach (var item in newSentence)
                        item.OnentencePropertyChanged();

                    Calculation(maxCount, oldSentence, newSentence);
                }
            }
        }

        /// <summary>
        /// Swaps two sentences in SentenceCollection and moves their steps in the flat list to
        /// match; steps between them keep their order but shift by the difference in step counts.
        /// </summary>
        internal void SwapSentence(int oldSentenceIndex, int newSentenceIndex)
        {
            if (oldSentenceIndex != newSentenceIndex)
            {
                var oldSection = SentenceCollection[oldSentenceIndex];

                var newSection = SentenceCollection[newSentenceIndex];

                // Flat indices are collected and sorted descending, so removing them from the
                // highest down keeps the remaining indices valid.
                var stepIndices = oldSection.Select(item => item.StepIndex).ToList();

                stepIndices.AddRange(newSection.Select(item => item.StepIndex));

                stepIndices.Sort(); stepIndices.Reverse();

                if (newSentenceIndex > oldSentenceIndex)
                {
                    // Target flat positions are read before anything is removed. The lower
                    // sentence's first index receives the higher sentence's steps, and the higher
                    // sentence's first index moves by the count difference. With A at 0-1, B at 2
                    // and C at 3-5, swapping A and C puts C at 0-2 and A at 3 - 2 + 3 = 4, giving
                    // C C C B A A.
                    int oldSentenceStepIndex = oldSection[0].StepIndex, newSentenceStepIndex = newSection[0].StepIndex - oldSection.Count + newSection.Count;

                    // Sentences are removed higher index first and reinserted lower index first,
                    // so neither operation shifts the other's index.
                    SentenceCollection.RemoveAt(newSentenceIndex);

                    SentenceCollection.RemoveAt(oldSentenceIndex);

                    foreach (var item in stepIndices) this.RemoveAt(item);

                    SentenceCollection.Insert(oldSentenceIndex, newSection);

                    SentenceCollection.Insert(newSentenceIndex, oldSection);

                    for (int index = 0; index < newSection.Count; index++) this.Insert(index + oldSentenceStepIndex, newSection[index]);

                    for (int index = 0; index < oldSection.Count; index++) this.Insert(index + newSentenceStepIndex, oldSection[index]);
                }
                else
                {
                    // Mirror of the branch above with the roles reversed: oldSection's steps go to
                    // the first flat index of the lower sentence.
                    int oldSentenceStepIndex = newSection[0].StepIndex, newSentenceStepIndex = oldSection[0].StepIndex - newSection.Count + oldSection.Count;

                    SentenceCollection.RemoveAt(oldSentenceIndex);

                    SentenceCollection.RemoveAt(newSentenceIndex);

                    foreach (var item in stepIndices) this.RemoveAt(item);

                    SentenceCollection.Insert(newSentenceIndex, oldSection);

                    SentenceCollection.Insert(oldSentenceIndex, newSection);

                    for (int index = 0; index < oldSection.Count; index++) this.Insert(index + oldSentenceStepIndex, oldSection[index]);

                    for (int index = 0; index < newSection.Count; index++) this.Insert(index + newSentenceStepIndex, newSection[index]);
                }

                foreach (var item in oldSection)
                    item.OnentencePropertyChanged();

                foreach (var item in newSection)
                    item.OnentencePropertyChanged();
            }
        }

        /// <summary>
        /// Empties both the flat step list and the sentence list.
        /// </summary>
        internal void Initialize()
        {
            Clear(); SentenceCollection.Clear();
        }
    }
}
