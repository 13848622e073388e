/*
 * Keeps an ordered list of Section objects in Items and, when an external Sections collection of
 * IGuiVoiceSection is supplied, repeats every add, insert, move, remove and clear on it at the
 * same index so both stay aligned. Add and Insert build each Section against the current chip
 * family and rule table, then apply the noise filter, optimizer, factor and path, setting a choice
 * only if the section's option list offers it. Move and Remove call ModifyLabel on every remaining
 * section. Remove also passes the removed section to the RemoveSection rule. ChangeRuleTable and
 * LanguageChange pass new rules or language down to every section.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Quaneno.Audio.Gui.Core
{
    public class Option_Section : BaseOption<ItemType>
    {
        private long _selectedRomSize;
        public long SelectedRomSize
        {
            get => _selectedRomSize;
            internal set
            {
                // Change notification is raised only when the value actually differs, so assigning
                // the same size again does nothing.
                if (_selectedRomSize == value)
                    return;

                _selectedRomSize = value;

                OnPropertyChanged("SelectedRomSize");
            }
        }

        private long _totalRomSize;
        public long TotalRomSize
        {
            get => _totalRomSize;
            internal set
            {
                if (_totalRomSize == value)
                    return;

                _totalRomSize = value;

                OnPropertyChanged("TotalRomSize");
            }
        }

        /// <summary>
        /// Handed to every Section created by Add or Insert, and replaced for existing sections by
        /// ChangeRuleTable.
        /// </summary>
        protected RulesTable RuleTable { get; set; }
        internal ItemType Type { get; }
        /// <summary>
        /// May be null; every change to it goes through the null-conditional operator, so it is
        /// updated only when a collection was supplied.
        /// </summary>
        internal ObservableCollection<IGuiVoiceSection> Sections { get; }

        private int _max;
        public int Max
        {
            get => _max;
            internal set
            {
                if (_max == value)
                    return;

                _max = value;

                OnPropertyChanged("Max");
            }
        }

        internal ToolId ToolId { get; }

        internal Option_Section(
            ToolId tool, ChipFamily family,
            ItemType type, RulesTable ruleTable,
            ObservableCollection<IGuiVoiceSection> sections = null,
            bool enabled = true,
            int maxSectionCount = 1024) : base(type, enabled, family)
        {
            ToolId = tool;
            Max = maxSectionCount;
            RuleTable = ruleTable;
            Type = type;

            Items = new ObservableCollection<Section>();
            Sections = sections;
            // Any entries already in the supplied collection are discarded so it starts as empty
            // as Items.
            Sections?.Clear();
        }

        internal Section Add(string path, VoiceEncodingFactor factor, bool noiseFilter, NoiseFilterEqOptimizerType optimizer)
        {
            Section section = new Section(Items, ChipFamily, RuleTable);
            Items.Add(section);
            Sections?.Add(section.InternalGuiVoiceSection);

            section.NoiseFilter.Value = noiseFilter;
            // If the optimizer is not in the section's list, the section keeps whatever value it
            // already had.
            if (section.Optimizer.List.ContainsKey(optimizer))
                section.Optimizer.Value = optimizer;
            section.Path.Value = path;
            // The size is read from disk only for a non-empty path; FileInfo.Length throws
            // FileNotFoundException when that file does not exist.
            if (!string.IsNullOrEmpty(section.Path.Value))
                section.FileSize = new FileInfo(section.Path.Value).Length;

            SetFactor(section, ChipFamily, factor);

            return section;
        }

        /// <summary>
        /// Picks the factor option for the family: NY6 uses NY6Factor, VALRATRA uses NY7Factor, NX1
        /// uses NX1Factor and also needs the entry to be Enabled, and every other family uses
        /// Factor. For example, on NX1 a factor that is listed but disabled leaves NX1Factor
        /// unchanged.
        /// </summary>
        private static void SetFactor(Section section, ChipFamily family, VoiceEncodingFactor factor)
        {
            switch (family)
            {
                case ChipFamily.NY6:
                    if (section.NY6Factor.List.ContainsKey(factor))
                        section.NY6Factor.Value = factor;
                    break;
                case ChipFamily.VALRATRA:
                    if (section.NY7Factor.List.ContainsKey(factor))
                        section.NY7Factor.Value = factor;
                    break;
                case ChipFamily.NX1:
                    if (section.NX1Factor.List.ContainsKey(factor) && section.NX1Factor.List[factor].Enabled)
                        section.NX1Factor.Value = factor;
                    break;
                default:
                    if (section.Factor.List.ContainsKey(factor))
                        section.Factor.Value = factor;
                    break;
            }
        }

        internal Section Insert(int index, string path, VoiceEncodingFactor factor, bool noiseFilter, NoiseFilterEqOptimizerType optimizer)
        {
            Section section = new Section(Items, ChipFamily, RuleTable);

            // The index must lie between 0 and Items.Count; ObservableCollection.Insert throws
            // ArgumentOutOfRangeException otherwise, before the mirror is touched.
            Items.Insert(index, section);
            Sections?.Insert(index, section.InternalGuiVoiceSection);

            section.NoiseFilter.Value = noiseFilter;
            SetFactor(section, ChipFamily, factor);

            if (section.Optimizer.List.ContainsKey(optimizer))
                section.Optimizer.Value = optimizer;

            section.Path.Value = path;
            if (!string.IsNullOrEmpty(section.Path.Value))
                section.FileSize = new FileInfo(section.Path.Value).Length;

            return section;
        }

        internal void Move(int oldIndex, int newIndexn)
        {
            // The same indices are applied to both collections, which keeps them aligned only
            // while they already match.
            Items.Move(oldIndex, newIndexn);
            Sections?.Move(oldIndex, newIndexn);

            foreach (var item in Items)
                item.ModifyLabel();
        }

        internal void Remove(Section section)
        {
            Items.Remove(section);
            Sections?.Remove(section.InternalGuiVoiceSection);

            foreach (var item in Items)
                item.ModifyLabel();

            // When the rule is an AbstractSectionRule<Section>, it is given the removed section
            // before Excuse runs, so the rule knows which section was taken out.
            IRule rule = RuleTable.GetOnValueChangeRule(ItemType.RemoveSection);
            if (rule is AbstractSectionRule<Section>)
                (rule as AbstractSectionRule<Section>).Section = section;
            rule.Excuse();
        }

        internal void RemoveAt(int index)
        {
            // An out-of-range index throws here, before either collection changes.
            Section section = Items[index];
            Remove(section);
        }

        public ObservableCollection<Section> Items { get; internal set; }
        public Section this[int index] => Items[index];

        internal void Initialize()
        {
            Items.Clear();
            Sections?.Clear();
        }

        internal string IsDuplicatedFile(string path)
        {
            // An empty path never counts as a duplicate.
            if (path == string.Empty)
                return null;

            // Uses exact, case-sensitive string equality and returns the label of the first match,
            // or null. For example, with sections at "a.wav" and "b.wav" under NAGT, "b.wav"
            // yields "No." plus the second section's Label.
            return (
                (from section in Items
                 where section.Path.Value == path
                 select GenerateLabel(section))
                ).FirstOrDefault();
        }
        /// <summary>
        /// Label format depends on the tool. NAGT prefixes "No.", VALNEBEX uses its own label, and any
        /// other tool uses Sec.
        /// </summary>
        private string GenerateLabel(Section section)
        {
            if (ToolId == ToolId.NAGT) return "No." + section.Label;
            if (ToolId == ToolId.VALNEBEX) return section.VALNEBEX_Label;
            return section.Sec;
        }
        internal void ChangeRuleTable(ChipFamily family, RulesTable ruleTable)
        {
            // The new family and table are also used by later calls to Add and Insert, not only by
            // existing sections.
            ChipFamily = family;
            RuleTable = ruleTable;

            foreach (var section in Items)
                section.ChangeRuleTable(family, ruleTable);
        }
        protected internal override void LanguageChange()
        {
            // The base class switches language first, then each section's Status follows.
            base.LanguageChange();

            foreach (var section in Items)
                section.Status.LanguageChange();
        }
    }
}
