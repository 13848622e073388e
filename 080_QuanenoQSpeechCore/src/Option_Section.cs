/*
 * Holds one ordered, observable list of NY3Section items for a chip series, either voice sections
 * or mute sections depending on the ItemType passed in. Each new section receives the same Items
 * collection, the rule table and the rule switch. After any insert, move or removal, every
 * section's label is recomputed through ModifyLabel so that labels follow positions. Removal also
 * runs the table's RemoveSection rule with the removed section attached. Max comes from the option
 * factory per series and type, and it raises a change notification only when it changes.
 */
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Quaneno.QSpeech.Core
{
    public class Option_Section : BaseOption<ItemType>
    {
        private int _max;

        protected internal RulesTable RuleTable { get; }

        protected internal ItemType Type { get; }

        protected internal bool RuleEnable { get; }

        /// <summary>
        /// Max is read from the factory once at construction; Items starts empty and is a new
        /// collection for each instance.
        /// </summary>
        internal Option_Section(ChipSeries series, ItemType type, RulesTable ruleModel, bool ruleEnable = true) : base(type, true, series)
        {
            RuleEnable = ruleEnable;
            Series =series;
            Max = OptionFactory.GetMaxSectionCount(series, type);
            RuleTable = ruleModel;
            Type = type;
            Items = new ObservableCollection<NY3Section>();
        }

        /// <summary>
        /// Only voice-section lists pass true for the section's voice flag. The section joins Items
        /// before Factor and Path are set, so handlers on those options run with the section
        /// already listed. Appending does not relabel the others, because no earlier position
        /// changes.
        /// </summary>
        internal NY3Section Add(string path, VoiceEncodingFactor factor)
        {
            var section = new NY3Section(Series, Items, Type == ItemType.VoiceSection, RuleTable, RuleEnable);
            Items.Add(section);
            section.Factor.Value = factor;
            section.Path.Value = path;
            return section;
        }
        internal NY3Section Add(int mute, PlaySpeed speed)
        {
            var section = new NY3Section(Series, Items, Type == ItemType.VoiceSection, RuleTable, RuleEnable);
            Items.Add(section);
            section.PlaySpeed.Value = speed;
            section.Mute.Value = mute;
            return section;
        }

        /// <summary>
        /// Inserting shifts every later section, so all labels are recomputed afterwards. An index
        /// above Count makes ObservableCollection.Insert throw before any value is set.
        /// </summary>
        internal NY3Section Insert(int index, string path, VoiceEncodingFactor factor)
        {
            var section = new NY3Section(Series, Items, Type == ItemType.VoiceSection, RuleTable, RuleEnable);
            Items.Insert(index, section);
            section.Factor.Value = factor;
            section.Path.Value = path;

            foreach (var s in Items)
            {
                s.ModifyLabel();
            }
            return section;
        }
        internal NY3Section Insert(int index, int mute, PlaySpeed speed)
        {
            var section = new NY3Section(Series, Items, Type == ItemType.VoiceSection, RuleTable, RuleEnable);
            Items.Insert(index, section);
            section.PlaySpeed.Value = speed;
            section.Mute.Value = mute;
            foreach (var s in Items)
            {
                s.ModifyLabel();
            }
            return section;
        }

        /// <summary>
        /// Only upper bounds are checked: an index at or past Count skips the move silently. Labels
        /// are still recomputed either way.
        /// </summary>
        internal void Move(int oldIndex, int newIndex)
        {
            if (newIndex < Items.Count && oldIndex < Items.Count)
            {
                Items.Move(oldIndex, newIndex);
            }
            foreach (var s in Items)
            {
                s.ModifyLabel();
            }
        }

        /// <summary>
        /// The section leaves Items before the rule runs, so the rule sees the list without it;
        /// labels are recomputed last.
        /// </summary>
        internal void Remove(NY3Section section)
        {
            Items.Remove(section);
            var rule = RuleTable.GetOnValueChangeRule(ItemType.RemoveSection);
            if (rule is AbstractSectionRule<NY3Section> rule_section)
                rule_section.Section = section;

            rule.Excuse();
            foreach (var s in Items)
            {
                s.ModifyLabel();
            }
        }
        internal void RemoveAt(int index)
        {
            NY3Section section = Items[index];
            Remove(section);
        }

        public ObservableCollection<NY3Section> Items { get; internal set; }
        public NY3Section this[int index] { get => Items[index]; }


        public int Max
        {
            get { return _max; }
            internal set
            {
                if (_max == value)
                    return;

                _max = value;

                OnPropertyChanged("Max");
            }
        }

        internal void Initialize()
        {
            Items.Clear();
        }
        /// <summary>
        /// Compares file names only, ignoring folders and letter case under the current culture,
        /// and skips localSection itself; e.g. "C:\a\Beep.wav" matches an existing "D:\b\beep.WAV".
        /// An empty path returns false. A null path gives a null name from Path.GetFileName, so it
        /// also yields false.
        /// </summary>
        internal bool IsDuplicatedFile(string path, NY3Section localSection)
        {
            if (path != string.Empty)
            {
                return Items.Where(section => section != localSection)
                       .Select(section => Path.GetFileName(section.Path.Value))
                       .Select(fileName => new { fileName, name = Path.GetFileName(path) })
                       .Where(e => e.name != null && e.fileName != null && string.Equals(e.fileName, e.name, StringComparison.CurrentCultureIgnoreCase))
                       .Select(e => e.fileName).Any();
            }
            return false;
        }
    }
}
