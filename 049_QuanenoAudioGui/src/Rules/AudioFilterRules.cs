/*
 * Picks and runs the rules that fire when an audio filter setting changes, and holds the shared
 * logic those rules call. FilterRulesTable registers one rule object per ItemType, and its getters
 * return that object or a new NullRule. Each rule's Excuse reads the Sentence or Section it was
 * handed. Sentence rules keep the sample rate and subband bandwidth in step, using Lock flags so
 * one change cannot be rewritten by the other. Section rules copy a gain to its partner on Delete
 * filters and then recalculate the section. GlobalFilterRule holds the static gain and bandwidth
 * lookup tables used by these rules.
 */
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;
using Quaneno.Gui;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Audio.Gui.Rules
{
    #region Base Rules

    /// <summary>
    /// Common shape of a filter rule: the caller-supplied option, previous value and new value,
    /// plus Excuse, which applies the rule's side effects.
    /// </summary>
    internal abstract class AbstractFilterRule<T> : IRule
    {
        /// <summary>
        /// Option.
        /// </summary>
        public FilterRuleOption<T> Option { get; set; }
        /// <summary>
        /// 古い値
        /// </summary>
        public T ExValue { get; set; }
        /// <summary>
        /// 値
        /// </summary>
        public T Value { get; set; }
        /// <summary>
        /// インスタンス化
        /// </summary>
        protected AbstractFilterRule() { }
        
        /// <summary>
        /// Runs the rule against whatever target and values were assigned to the instance
        /// beforehand.
        /// </summary>
        public abstract void Excuse();
    }
    /// <summary>
    /// Rule whose Excuse acts on a whole AudioFilterSentence, which holds sample rate and
    /// bandwidth.
    /// </summary>
    internal abstract class AbstractFilterSentenceRule<T> : AbstractFilterRule<T>
    {
        /// <summary>
        /// Sentence.
        /// </summary>
        public AudioFilterSentence Sentence { get; set; }
        /// <summary>
        /// インスタンス化
        /// </summary>
        protected AbstractFilterSentenceRule() { }
    }
    /// <summary>
    /// Rule whose Excuse acts on a single AudioFilterSection, which holds filter type, gains and
    /// frequencies.
    /// </summary>
    internal abstract class AbstractFilterSectionRule<T> : AbstractFilterRule<T>
    {
        /// <summary>
        /// Section.
        /// </summary>
        public AudioFilterSection Section { get; set; }
        /// <summary>
        /// インスタンス化
        /// </summary>
        protected AbstractFilterSectionRule() { }
    }
    #endregion

    #region FilterRuleTable
    /// <summary>
    /// FilterRulesTable
    /// </summary>
    public partial class FilterRulesTable
    {
        /// <summary>
        /// 値が格納されたときの動作一覧
        /// </summary>
        protected Dictionary<ItemType, IRule> RuleTable_OnValueChange { get; }
        /// <summary>
        /// 値が書き換えられる前の動作一覧
        /// </summary>
        protected Dictionary<ItemType, IRule> RuleTable_BeforeValueChange { get; }

        /// <summary>
        /// インスタンス化
        /// </summary>
        internal FilterRulesTable(AudioFilterSettingViewModel viewModel)
        {
            //Rule_OnValue
            RuleTable_OnValueChange = new Dictionary<ItemType, IRule>();
            // No entries are added to this table here, so unless another part of this partial
            // class fills it, GetBeforeValueChangeRule falls back to NullRule.
            RuleTable_BeforeValueChange = new Dictionary<ItemType, IRule>();
            // Each item type gets one long-lived rule object, so the same instance and its
            // properties are reused for every change of that item.
            RuleTable_OnValueChange[ItemType.SampleRate] = new Rule_SampleRateChange();
            RuleTable_OnValueChange[ItemType.Bandwidth] = new Rule_BandwidthChange();
            RuleTable_OnValueChange[ItemType.FilterType] = new Rule_FilterTypeChange();
            RuleTable_OnValueChange[ItemType.SelectedItems] = new Rule_SelectedItemsChange(viewModel);
            RuleTable_OnValueChange[ItemType.Frequency1] = new Rule_FrequencyChange();
            // Both frequency items get separate instances that only recalculate the section.
            RuleTable_OnValueChange[ItemType.Frequency2] = new Rule_FrequencyChange();
            RuleTable_OnValueChange[ItemType.Gain1] = new Rule_Gain1Change();
            RuleTable_OnValueChange[ItemType.Gain2] = new Rule_Gain2Change();
        }

        /// <summary>
        /// 値が書き換わった時のルールを取得
        /// </summary>
        /// <param name="item">参照アイテム</param>
        /// <returns>ルールを返します。</returns>
        internal IRule GetOnValueChangeRule(ItemType item)
        {
            // An unregistered item type gets a fresh NullRule, so callers can call Excuse without
            // a null check.
            if (!RuleTable_OnValueChange.ContainsKey(item))
                return new NullRule();

            return RuleTable_OnValueChange[item];
        }

        /// <summary>
        /// 値が書き換わる前のルールを取得
        /// </summary>
        /// <param name="item">参照アイテム</param>
        /// <returns>ルールを返します。</returns>
        internal IRule GetBeforeValueChangeRule(ItemType item)
        {
            // Same fallback as GetOnValueChangeRule: a missing entry yields a new NullRule.
            if (!RuleTable_BeforeValueChange.ContainsKey(item))
                return new NullRule();

            return RuleTable_BeforeValueChange[item];
        }

        #region OnValue
        /// <summary>
        ///	Sampling rateのルール
        /// </summary>
        internal class Rule_SampleRateChange : AbstractFilterSentenceRule<int>
        {
            public override void Excuse()
            {
                // The bandwidth is adjusted to the new rate first, so the sentence recalculation
                // that follows sees the matching pair.
                GlobalFilterRule.Sentence_SampleRateRule(Sentence);
                GlobalFilterRule.Sentence_Calculation(Sentence);
            }
        }
        /// <summary>
        ///	Bandwidthのルール
        /// </summary>
        internal class Rule_BandwidthChange : AbstractFilterSentenceRule<VoiceEncodingBandwidth>
        {
            public override void Excuse()
            {
                // Derives the sample rate from the chosen bandwidth; unlike a sample-rate change,
                // no sentence recalculation runs here.
                GlobalFilterRule.Sentence_BandwidthRule(Sentence);
            }
        }
        /// <summary>
        ///	FilterTypeChangeのルール
        /// </summary>
        internal partial class Rule_FilterTypeChange : AbstractFilterSectionRule<FilterType>
        {
            public Rule_FilterTypeChange()
            {
                
            }

            /// <summary>
            /// A Delete filter keeps Gain2 equal to Gain1; any new type recalculates the section.
            /// </summary>
            public override void Excuse()
            {
                // Copying Gain1 into Gain2 happens only for Delete, and before Section_Calculation
                // so the recalculation uses the aligned gains.
                GlobalFilterRule.Section_GainRule(Section, Section.Gain2, Section.Gain1.Value);
                GlobalFilterRule.Section_Calculation(Section);
            }

            bool Mix(FilterType type)
            {
                return type == this.Value;
            }
            bool Delete(FilterType type)
            {
                return type == this.Value;
            }
            bool Move(FilterType type)
            {
                return type == this.Value;
            }
        }
        /// <summary>
        /// Mirrors the first selected entry of the bound list into the view model's SelectedItem.
        /// </summary>
        internal class Rule_SelectedItemsChange : AbstractFilterRule<IList>
        {
            protected AudioFilterSettingViewModel ViewModel
            {
                get;
            }
            internal Rule_SelectedItemsChange(AudioFilterSettingViewModel viewModel)
            {
                ViewModel = viewModel;
            }
            public override void Excuse()
            {
                // Only an ObservableCollection<object> is tracked; any other IList makes
                // collection null and SelectedItem is cleared below.
                var collection = this.Value as System.Collections.ObjectModel.ObservableCollection<object>;
                if (!(collection is null))
                {
                    // Keeps SelectedItem current as the selection changes later: the first entry
                    // if it is an AudioFilterSection, otherwise null, and null when the list
                    // empties.
                    collection.CollectionChanged += (sender, args) =>
                    {
                        ViewModel.SelectedItem = collection.Count > 0 ? collection[0] as AudioFilterSection : null;
                    };
                }
                // Sets SelectedItem right away; with a null collection the lifted comparison null
                // > 0 is false, so it becomes null.
                ViewModel.SelectedItem = collection?.Count > 0 ? collection[0] as AudioFilterSection : null;
            }
        }
        internal class Rule_Gain1Change : AbstractFilterSectionRule<GainType>
        {
            public override void Excuse()
            {
                // On a Delete filter, a new Gain1 is copied into Gain2, then the section is
                // recalculated.
                GlobalFilterRule.Section_GainRule(Section, Section.Gain2, Section.Gain1.Value);
                GlobalFilterRule.Section_Calculation(Section);
            }
        }

        internal class Rule_Gain2Change : AbstractFilterSectionRule<GainType>
        {
            public override void Excuse()
            {
                // Mirror of Rule_Gain1Change: on a Delete filter Gain1 follows Gain2.
                GlobalFilterRule.Section_GainRule(Section, Section.Gain1, Section.Gain2.Value);
                GlobalFilterRule.Section_Calculation(Section);
            }
        }
        internal class Rule_FrequencyChange : AbstractFilterSectionRule<int>
        {
            public override void Excuse()
            {
                // Frequency changes need no syncing with other fields, only a recalculation.
                GlobalFilterRule.Section_Calculation(Section);
            }
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Shared static rule logic and lookup tables used by the rule classes.
    /// </summary>
    internal class GlobalFilterRule
    {
        /// <summary>
        /// ゲインの共同ルール
        /// </summary>
        /// <param name="section">参照セクション</param>
        /// <param name="gain">共同セクション</param>
        /// <param name="value">変更後の値</param>
        internal static void Section_GainRule(AudioFilterSection section, ListFilterRuleOption_Section<GainType> gain, GainType value)
        {
            // The inequality check leaves an already equal partner untouched, so mirroring one
            // gain into the other stops once both match.
            if (section.FilterType.Value == FilterType.Delete && gain.Value != value)
            {
                gain.Value = value;
            }
        }

        /// <summary>
        /// GainTypeからsbyteを返却
        /// </summary>
        /// <param name="gain">GainType</param>
        /// <returns>返却するGainの値</returns>
        internal static sbyte GetGain(GainType gain)
        {
            // Any GainType missing from the table maps to 0.
            if (!GAIN_COLLECTION.ContainsKey(gain))
                return 0;

            return GAIN_COLLECTION[gain];
        }

        /// <summary>
        /// sbyteからGainTypeを返却
        /// </summary>
        /// <param name="value">Gainの値</param>
        /// <returns>返却するGainType</returns>
        internal static GainType GetGain(sbyte value)
        {
            // Returns the first table entry whose number matches; a value off the 5-step grid such
            // as 7 matches nothing and ends at Positive0.
            foreach (var type in GAIN_COLLECTION.Where((type) => { return type.Value == value; }))
            {
                return type.Key;
            }

            return GainType.Positive0;
        }

        /// <summary>
        /// VoiceEncodingBandwidthの変更ルール
        /// </summary>
        /// <param name="sentence">参照センテンス</param>
        internal static void Sentence_BandwidthRule(AudioFilterSentence sentence)
        {
            // Does nothing for a bandwidth missing from the table or while SampleRate is locked,
            // which is the case when this change came from Sentence_SampleRateRule.
            if (BANDWIDTH_COLLECTION.ContainsKey(sentence.SubbandBandwidth.Value) == false || sentence.SampleRate.Lock == true)
                return;

            // Locking the bandwidth stops Sentence_SampleRateRule from rewriting it if the rate
            // change below triggers that rule.
            sentence.SubbandBandwidth.Lock = true;
            // The rate is twice the bandwidth, e.g. _8000 gives 16000 and _4000 gives 8000.
            sentence.SampleRate.Value = BANDWIDTH_COLLECTION[sentence.SubbandBandwidth.Value] * 2;
            sentence.SubbandBandwidth.Lock = false;
        }

        /// <summary>
        /// SampleRateの変更ルール
        /// </summary>
        /// <param name="sentence">参照センテンス</param>
        internal static void Sentence_SampleRateRule(AudioFilterSentence sentence)
        {
            // Maps each bandwidth to twice its value, the lowest sample rate that bandwidth needs,
            // e.g. _7200 → 14400.
            var sortedDict = BANDWIDTH_COLLECTION.ToDictionary(list => list.Key, list => list.Value * 2);
            var value = VoiceEncodingBandwidth._16000;
            // Keeps the last entry whose doubled value reaches the rate. If entries come in table
            // order (16000 down), rate 20000 matches _16000 to _10000 and ends at _10000 (20000).
            // A rate above 32000 matches nothing and keeps _16000.
            foreach (var list in sortedDict.Where(list => { return list.Value >= sentence.SampleRate.Value; }))
            {
                value = list.Key;
            }
            // A locked bandwidth means this change came from Sentence_BandwidthRule, so the rate
            // is accepted as is.
            if (sentence.SubbandBandwidth.Lock == false)
            {
                // While SampleRate is locked, Sentence_BandwidthRule returns at once, so setting
                // the bandwidth cannot push a new rate back.
                sentence.SampleRate.Lock = true;
                sentence.SubbandBandwidth.Value = value;
                sentence.SampleRate.Lock = false;
            }
        }

        /// <summary>
        /// Sectionの計算
        /// </summary>
        /// <param name="section">Object</param>
        internal static void Section_Calculation(AudioFilterSection section)
        {
            section.Calculation();
        }

        /// <summary>
        /// Sentenceの計算
        /// </summary>
        /// <param name="sentence">Object</param>
        internal static void Sentence_Calculation(AudioFilterSentence sentence)
        {
            sentence.Calculation();
        }

        /// <summary>
        /// GainTypeの表
        /// </summary>
        private static readonly Dictionary<GainType, sbyte> GAIN_COLLECTION = new Dictionary<GainType, sbyte>()
        {
            { GainType.Positive100, 100},
            { GainType.Positive95, 95 },
            { GainType.Positive90, 90 },
            { GainType.Positive85, 85 },
            { GainType.Positive80, 80 },
            { GainType.Positive75, 75 },
            { GainType.Positive70, 70 },
            { GainType.Positive65, 65 },
            { GainType.Positive60, 60 },
            { GainType.Positive55, 55 },
            { GainType.Positive50, 50 },
            { GainType.Positive45, 45 },
            { GainType.Positive40, 40 },
            { GainType.Positive35, 35 },
            { GainType.Positive30, 30 },
            { GainType.Positive25, 25 },
            { GainType.Positive20, 20 },
            { GainType.Positive15, 15 },
            { GainType.Positive10, 10 },
            { GainType.Positive5, 5 },
            { GainType.Positive0, 0},
            { GainType.Negative100, -100},
            { GainType.Negative95, -95 },
            { GainType.Negative90, -90 },
            { GainType.Negative85, -85 },
            { GainType.Negative80, -80 },
            { GainType.Negative75, -75 },
            { GainType.Negative70, -70 },
            { GainType.Negative65, -65 },
            { GainType.Negative60, -60 },
            { GainType.Negative55, -55 },
            { GainType.Negative50, -50 },
            { GainType.Negative45, -45 },
            { GainType.Negative40, -40 },
            { GainType.Negative35, -35 },
            { GainType.Negative30, -30 },
            { GainType.Negative25, -25 },
            { GainType.Negative20, -20 },
            { GainType.Negative15, -15 },
            { GainType.Negative10, -10 },
            { GainType.Negative5, -5 },
        };


        /// <summary>
        /// VoiceEncodingBandwidthの表
        /// </summary>
         private static readonly Dictionary<VoiceEncodingBandwidth, int> BANDWIDTH_COLLECTION = new Dictionary<VoiceEncodingBandwidth, int>()
        {
            { VoiceEncodingBandwidth._16000, 16000},
            { VoiceEncodingBandwidth._14000, 14000 },
            { VoiceEncodingBandwidth._12000, 12000 },
            { VoiceEncodingBandwidth._10000, 10000 },
            { VoiceEncodingBandwidth._8000, 8000 },
            { VoiceEncodingBandwidth._7600, 7600 },
            { VoiceEncodingBandwidth._7200, 7200 },
            { VoiceEncodingBandwidth._6800, 6800 },
            { VoiceEncodingBandwidth._6400, 6400 },
            { VoiceEncodingBandwidth._6000, 6000 },
            { VoiceEncodingBandwidth._5600, 5600 },
            { VoiceEncodingBandwidth._5200, 5200 },
            { VoiceEncodingBandwidth._4800, 4800 },
            { VoiceEncodingBandwidth._4400, 4400 },
            { VoiceEncodingBandwidth._4000, 4000 },
        };

    }
}
