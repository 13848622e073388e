/*
 * Holds the ordered list of sections for one chip series and keeps a Count of the sections in use.
 * The Add and Insert overloads pick the section kind from their arguments: a path with an encoding
 * factor, or a mute value with a speed, makes a voice section; a path with a tempo makes a midi
 * section; a mute value with a tempo makes a mute section. Changes to each new section's path or
 * mute value are wired to recompute Count. Inserts, moves, removals and mute-section appends call
 * ModifyLabel on every section.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Core.Rules;
using Quaneno.QTone.Core.Util;
using Quaneno.Util;
using static Quaneno.Util.ObjectUtils;

namespace Quaneno.QTone.Core
{
    public class Option_Section : BaseOption<ItemType>
    {
        private int _max;
        private int _count;
        protected RulesTable RuleTable { get; }
        protected ItemType Type { get; }
        protected bool RuleEnable { get; }

        /// <summary>
        /// Max is looked up per series and type; it is not checked when sections are added here.
        /// </summary>
        internal Option_Section(ChipSeries series, ItemType type, RulesTable ruleTable, bool ruleEnable = true) : base(type, true, series)
        {
            RuleEnable = ruleEnable;
            Max = ChipSeriesFactory.GetMaxSectionCount(series, type);
            RuleTable = ruleTable;
            Type = type;
            Items = new ObservableCollection<NY2Section>();
        }

        /// <summary>
        /// Initial values are set before the change handlers are attached, so Count is recomputed
        /// once, explicitly, at the end.
        /// </summary>
        internal NY2Section Add(string path, VoiceEncodingFactor factor)
        {
            var section = new NY2VoiceSection(Series, Items, RuleTable, RuleEnable);
            Items.Add(section);
            section.Factor.Value = factor;
            section.Path.Value = path;
            section.Path.ValueChanged += (value, newValue) => { ChangeCount(); };
            section.Mute.ValueChanged += (value, newValue) => { ChangeCount(); };
            ChangeCount();
            return section;
        }
        /// <summary>
        /// For midi sections only path changes are watched.
        /// </summary>
        internal NY2Section Add(string path, PlayTempo tempo)
        {
            var section = new NY2MidiSection(Series, Items, RuleTable, RuleEnable);
            Items.Add(section);
            section.PlayTempo.Value = tempo;
            section.Path.Value = path;
            section.Path.ValueChanged += (value, newValue) => { ChangeCount(); };
            ChangeCount();
            return section;
        }
        /// <summary>
        /// Makes a voice section without a path; if it is the last section, Count includes it only
        /// while it has a path or a non-zero mute value.
        /// </summary>
        internal NY2Section Add(int mute, PlaySpeed speed)
        {
            var section = new NY2VoiceSection(Series, Items, RuleTable, RuleEnable);
            Items.Add(section);
            section.PlaySpeed.Value = speed;
            section.Mute.Value = mute;
            section.Path.ValueChanged += (value, newValue) => { ChangeCount(); };
            section.Mute.ValueChanged += (value, newValue) => { ChangeCount(); };
            ChangeCount();
            return section;
        }
        /// <summary>
        /// Mute sections watch only their mute value; every section is relabelled after the append.
        /// </summary>
        internal NY2Section Add(int mute, PlayTempo tempo)
        {
            var section = new NY2MuteSection(Series, Items, RuleTable, RuleEnable);
            Items.Add(section);
            section.PlayTempo.Value = tempo;
            section.Mute.Value = mute;
            section.Mute.ValueChanged += (value, newValue) => { ChangeCount(); };
            foreach (var sec in Items)
            {
                sec.ModifyLabel();
            }
            ChangeCount();
            return section;
        }

        /// <summary>
        /// Inserting shifts later sections, so every section is relabelled before Count is
        /// recomputed.
        /// </summary>
        internal NY2Section Insert(int index, string path, VoiceEncodingFactor factor)
        {
            var section = new NY2VoiceSection(Series, Items, RuleTable, RuleEnable);
            Items.Insert(index, section);
            section.Factor.Value = factor;
            section.Path.Value = path;
            section.Path.ValueChanged += (value, newValue) => { ChangeCount(); };
            section.Mute.ValueChanged += (value, newValue) => { ChangeCount(); };
            foreach (var sec in Items)
            {
                sec.ModifyLabel();
            }
            ChangeCount();
            return section;
        }
        internal NY2Section Insert(int index, string path, PlayTempo tempo)
        {
            var section = new NY2MidiSection(Series, Items, RuleTable, RuleEnable);
            Items.Insert(index, section);
            section.PlayTempo.Value = tempo;
            section.Path.Value = path;
            section.Path.ValueChanged += (value, newValue) => { ChangeCount(); };
            foreach (var sec in Items)
            {
                sec.ModifyLabel();
            }
            ChangeCount();
            return section;
        }
        internal NY2Section Insert(int index, int mute, PlayTempo tempo)
        {
            var section = new NY2MuteSection(Series, Items, RuleTable, RuleEnable);
            Items.Insert(index, section);
            section.PlayTempo.Value = tempo;
            section.Mute.Value = mute;
            section.Mute.ValueChanged += (value, newValue) => { ChangeCount(); };
            foreach (var sec in Items)
            {
                sec.ModifyLabel();
            }
            ChangeCount();
            return section;
        }
        internal NY2Section Insert(int index, int mute, PlaySpeed speed)
        {
            var section = new NY2VoiceSection(Series, Items, RuleTable, RuleEnable);
            Items.Insert(index, section);
            section.PlaySpeed.Value = speed;
            section.Mute.Value = mute;
            section.Path.ValueChanged += (value, newValue) => { ChangeCount(); };
            section.Mute.ValueChanged += (value, newValue) => { ChangeCount(); };
            foreach (var sec in Items)
            {
                sec.ModifyLabel();
            }
            ChangeCount();
            return section;
        }

        /// <summary>
        /// The move is skipped when either index is at or past the end, but labels and Count are
        /// refreshed either way.
        /// </summary>
        internal void Move(int oldIndex, int newIndex)
        {
            if (oldIndex < Items.Count && newIndex < Items.Count)
            {
                Items.Move(oldIndex, newIndex);
            }

            foreach (var section in Items)
            {
                section.ModifyLabel();
            }
            ChangeCount();
        }

        /// <summary>
        /// Count is recomputed before the RemoveSection rule runs, and a section rule is handed the
        /// removed section. A RemoveSection rule must be registered, because its result is used
        /// without a null check.
        /// </summary>
        internal void Remove(NY2Section section)
        {
            Items.Remove(section);
            ChangeCount();
            var rule = RuleTable.GetOnValueChangeRule(ItemType.RemoveSection);
            if (rule is AbstractSectionRule<NY2Section>)
            {
                (rule as AbstractSectionRule<NY2Section>).Section = section;
            }
            rule.Excuse();
            foreach (var sec in Items)
            {
                sec.ModifyLabel();
            }
        }

        /// <summary>
        /// Looks up the section by index and removes it through Remove, so the rule and the
        /// relabelling run as well.
        /// </summary>
        internal void RemoveAt(int index)
        {
            var section = Items[index];
            Remove(section);
            ChangeCount();
        }

        public ObservableCollection<NY2Section> Items { get; internal set; }
        public NY2Section this[int index] => Items[index];
        /// <summary>
        /// Upper bound on sections for this series and type, set in the constructor.
        /// </summary>
        public int Max
        {
            get { return _max; }
            internal set
            {
                if (_max != value)
                {
                    _max = value;
                    OnPropertyChanged("Max");
                }
            }
        }
        /// <summary>
        /// Count can be one less than Items.Count; ChangeCount decides this.
        /// </summary>
        public int Count
        {
            get { return _count; }
            internal set
            {
                if (_count != value)
                {
                    _count = value;
                    OnPropertyChanged("Count");
                }
            }
        }

        /// <summary>
        /// Clears every section without running the removal rule, so Count drops to 0.
        /// </summary>
        internal void Initialize()
        {
            Items.Clear();
            ChangeCount();
        }

        /// <summary>
        /// Compares bare file names case-insensitively in the current culture, ignoring folders and
        /// localSection itself; sections without a file path never match. Example: a/Beep.wav
        /// matches another section's b/beep.WAV. An empty path always returns false.
        /// </summary>
        internal bool IsDuplicatedFile(string path, NY2Section localSection)
        {
            var fileNames = Items.OfType<IFileSection>().Where(section => section != localSection).Select(section => Path.GetFileName(section.Path.Value));
            var result = fileNames.Select(fileName => new
            {
                name = fileName,
                fileName = Path.GetFileName(path)
            }).Where(e =>
            {
                if (e.name != null && e.fileName != null)
                {
                    return string.Equals(e.fileName, e.name, StringComparison.CurrentCultureIgnoreCase);
                }
                return false;
            }).Select(e => e.fileName);
            return path != string.Empty & result.Any();
        }

        /// <summary>
        /// Only the last section is examined: if it is empty, Count is one less than Items.Count.
        /// Example: three sections whose last is a midi section with an empty path give Count 2,
        /// while an empty section in the middle still counts.
        /// </summary>
        private void ChangeCount()
        {
            var count = Items.Count;
            if (count > 0)
            {
                Switch(
                    Case<NY2MidiSection>(section =>
                    {
                        if (string.IsNullOrEmpty(section.Path.Value))
                        {
                            count--;
                        }
                    }),
                    Case<NY2VoiceSection>(section =>
                    {
                        // A voice section is empty only when it has neither a path nor a non-zero
                        // mute value.
                        if (string.IsNullOrEmpty(section.Path.Value) && section.Mute.Value == 0)
                        {
                            count--;
                        }
                    }),
                    Case<NY2MuteSection>(section =>
                    {
                        // A mute section is empty when its mute value is 0.
                        if (section.Mute.Value == 0)
                        {
                            count--;
                        }
                    })
                ).Invoke(Items[count - 1]);
                Count = count;
            }
            else
            {
                Count = count;
            }
        }
    }
}
