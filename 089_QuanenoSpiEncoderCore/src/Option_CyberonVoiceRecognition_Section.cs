/*
 * Manages an ordered, observable list of voice recognition sections, along with the chip series
 * and rule table handed to each new section. Add and Insert create a section bound to this list
 * and set its path. When the path names an existing, non-virtual file, they also read its byte
 * size. Move, Insert and Remove call ModifyLabel on every item afterwards. IsDuplicatedFile
 * reports which other section already uses a path, and ChangeRuleTable forwards a new series and
 * table to all items.
 */
using Quaneno.Core;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    using static Factory.OptionFactory;

    public class Option_CyberonVoiceRecognition_Section : BaseOption<ItemType>
    {
        internal ItemType Type { get; }

        protected ChipSeries ChipSeries { get; private set; }
        internal Option_CyberonVoiceRecognition_Section(ChipSeries series,
                                                        ItemType type,
                                                        RulesTable ruleModel,
                                                        bool enabled = true) :
            base(type, enabled)
        {
            // Max comes from the factory's MAXSectionCount entry and raises PropertyChanged only
            // on a real change.
            Max = GetMaxCount<int>(ItemType.MAXSectionCount);
            ChipSeries = series;
            _ruleTable = ruleModel;
            Type = type;

            Items = new ObservableCollection<CyberonVoiceRecognition_Section>();
        }

        private RulesTable _ruleTable;

        private int _max;
        public int Max
        {
            get => _max;
            internal set
            {
                if (_max == value)
                    return;
                _max = value;
                OnPropertyChanged(nameof(Max));
            }
        }

        public ObservableCollection<CyberonVoiceRecognition_Section> Items { get; internal set; }

        public CyberonVoiceRecognition_Section this[int index] => Items[index];

        internal CyberonVoiceRecognition_Section Add(string path)
        {
            try
            {
                CyberonVoiceRecognition_Section section = new(Items, ChipSeries, _ruleTable, 0);
                // The section joins the list before its path is set; unlike Insert, Add calls no
                // ModifyLabel.
                Items.Add(section);
                section.Path.Value = path;
                // An empty, virtual or missing path leaves FileSize untouched; FileInfo.Length
                // gives the size in bytes.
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
                Items.Move(oldIndex, newIndexn);
                foreach (var item in Items)
                {
                    item.ModifyLabel();
                }
            }
            catch (Exception exception)
            {
                // Failures such as an out-of-range index come back as a plain Exception carrying
                // only the original message.
                throw new Exception(exception.Message);
            }
        }

        internal void Remove(CyberonVoiceRecognition_Section section)
        {
            // No rule runs on removal here. A section that is not in the list still leaves every
            // label refreshed.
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
        }

        internal string IsDuplicatedFile(string path, CyberonVoiceRecognition_Section localSection)
        {
            // Only the empty string is filtered out; a null path reaches the query and is compared
            // like any other value.
            if (path != string.Empty)
            {
                // The caller's own section and virtual-path sections are skipped, so a section
                // never reports itself. The first other match's Label is returned, or null.
                return Items.Where(section => section != localSection && section.IsVirtualPath == false)
                             .Where(section => section.Path.Value == path)
                             .Select(section => section.Label).FirstOrDefault();
            }
            return null;
        }

        internal void ChangeRuleTable(ChipSeries series, RulesTable ruleTable)
        {
            ChipSeries = series;
            // Stored first, so sections created afterwards by Add or Insert also get the new
            // series and table.
            _ruleTable = ruleTable;
            foreach (var item in Items)
            {
                item.ChangeRuleTable(ChipSeries, ruleTable);
            }
        }

        /// <summary>
        /// Labels are renumbered before the path is set. As in Add, file size is read only for an
        /// existing, non-virtual file.
        /// </summary>
        internal CyberonVoiceRecognition_Section Insert(int index, string path)
        {
            try
            {
                CyberonVoiceRecognition_Section section = new(Items, ChipSeries, _ruleTable, 0);
                // Valid indices run from 0 to Count; anything else throws and is rethrown below.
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
