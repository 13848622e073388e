/*
 * Keeps an ordered, observable list of LED strip sections, a shared LEDStripOption, and the chip
 * series and rule table each new section receives. Add and Insert set a section's path and read
 * the file's byte size only for an existing, non-virtual file. Move, Insert and Remove then call
 * ModifyLabel on every section. IsDuplicatedFile finds another section using the same path,
 * Initialize empties the list and resets Option, and ChangeRuleTable hands a new series and table
 * to all sections.
 */
using Quaneno.Core;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.SpiEncoder.Core.Rules;
using static Quaneno.SpiEncoder.Core.Factory.OptionFactory;

namespace Quaneno.SpiEncoder.Core
{
    public class Option_LEDStrip_Section : BaseOption<ItemType>
    {
        private RulesTable _ruleTable;

        internal ItemType Type { get; }
        /// <summary>
        /// One LEDStripOption instance lives as long as this object; Initialize resets it rather
        /// than replacing it.
        /// </summary>
        public LEDStripOption Option { get; } = new LEDStripOption();

        protected ChipSeries ChipSeries { get; private set; }
        /// <summary>
        /// Create New ItemType.Section.
        /// </summary>
        /// <param name="series"></param>
        /// <param name="type"></param>
        /// <param name="ruleModel"></param>
        /// <param name="enabled"></param>
        internal Option_LEDStrip_Section(ChipSeries series,
                                         ItemType type,
                                         RulesTable ruleModel,
                                         bool enabled = true) :
            base(type, enabled)
        {
            // The starting Max is fetched from the factory under MAXSectionCount; the setter
            // notifies only when the number changes.
            Max = GetMaxCount<int>(ItemType.MAXSectionCount);
            ChipSeries = series;
            _ruleTable = ruleModel;
            Type = type;

            Items = new ObservableCollection<LEDStrip_Section>();
        }

        private int _max;
        public int Max
        {
            get => _max;
            internal set
            {
                if (_max == value) return;
                _max = value;
                OnPropertyChanged(nameof(Max));
            }
        }

        public ObservableCollection<LEDStrip_Section> Items { get; internal set; }

        public LEDStrip_Section this[int index] => Items[index];

        internal LEDStrip_Section Add(string path)
        {
            try
            {
                LEDStrip_Section section = new(Items, ChipSeries, _ruleTable, 0);
                Items.Add(section);
                // The path is set after the section is in the list. Add does not renumber labels,
                // whereas Insert does.
                section.Path.Value = path;
                // An empty path, a virtual path or a missing file leaves FileSize as it was.
                if (!string.IsNullOrEmpty(section.Path.Value) && !section.IsVirtualPath && System.IO.File.Exists(section.Path.Value))
                {
                    section.FileSize = new System.IO.FileInfo(section.Path.Value).Length;
                }
                return section;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        internal void Move(int oldIndex, int newIndexn)
        {
            try
            {
                // Move shifts every item between the two indices, and every label is refreshed
                // afterwards, not only the moved item's.
                Items.Move(oldIndex, newIndexn);
                foreach (var item in Items)
                {
                    item.ModifyLabel();
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        internal void Remove(LEDStrip_Section section)
        {
            // Removing a section that is not in the list changes nothing but still refreshes every
            // label; no rule is triggered.
            Items.Remove(section);
            foreach (var item in Items)
            {
                item.ModifyLabel();
            }
        }

        internal void RemoveAt(int index)
        {
            var item = Items[index];
            Remove(item);
        }

        internal void Initialize()
        {
            Items.Clear();
            Option.Initialize();
        }

        internal string IsDuplicatedFile(string path, LEDStrip_Section localSection)
        {
            // A null path passes this check and is matched against sections whose path is also
            // null.
            if (path != string.Empty)
            {
                // localSection and virtual-path sections are excluded, so a section never matches
                // itself. The first remaining match's Label is returned, else null.
                return Items.Where(section => section != localSection && section.IsVirtualPath == false)
                             .Where(section => section.Path.Value == path)
                             .Select(section => section.Label).FirstOrDefault();
            }
            return null;
        }

        internal void ChangeRuleTable(ChipSeries series, RulesTable ruleTable)
        {
            ChipSeries = series;
            // Saved before the loop so later Add and Insert calls build sections with the new
            // series and table.
            _ruleTable = ruleTable;
            foreach (var item in Items)
            {
                item.ChangeRuleTable(ChipSeries, ruleTable);
            }
        }

        /// <summary>
        /// Labels are renumbered before the path is set. The size is read only for an existing,
        /// non-virtual file.
        /// </summary>
        internal LEDStrip_Section Insert(int index, string path)
        {
            try
            {
                LEDStrip_Section section = new(Items, ChipSeries, _ruleTable, 0);
                Items.Insert(index, section);

                foreach (var item in Items)
                {
                    item.ModifyLabel();
                }

                section.Path.Value = path;
                if (!string.IsNullOrEmpty(section.Path.Value) && !section.IsVirtualPath && System.IO.File.Exists(section.Path.Value))
                {
                    section.FileSize = new System.IO.FileInfo(section.Path.Value).Length;
                }
                return section;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
    }
}
