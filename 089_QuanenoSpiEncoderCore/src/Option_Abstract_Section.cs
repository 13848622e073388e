/*
 * Holds an ordered, observable list of sections of one kind, plus the chip series and rule table
 * those sections share. Derived option classes add sections. This base reorders and removes them,
 * and after each change it calls ModifyLabel on every remaining item. After a removal it also runs
 * the RemoveSection rule. ChangeRuleTable pushes a new series and table down to every item, and
 * Initialize empties the list.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System;
using System.Collections.ObjectModel;
using static Quaneno.SpiEncoder.Core.Factory.OptionFactory;

namespace Quaneno.SpiEncoder.Core
{
    public abstract class Option_Abstract_Section<T> : BaseOption<ItemType> where T : AbstractSection<T>
    {
        private int _max;

        protected RulesTable RuleTable { get; private set; }

        internal ItemType Type { get; private set; }
        protected ChipSeries ChipSeries { get; private set; }

        /// <summary>
        /// Create New ItemType.Section.
        /// </summary>
        /// <param name="series"></param>
        /// <param name="type"></param>
        /// <param name="ruleModel"></param>
        /// <param name="enabled"></param>
        internal Option_Abstract_Section(ChipSeries series, ItemType type, RulesTable ruleModel, bool enabled = true) : base(type, enabled)
        {
            // The starting Max comes from the factory's MAXSectionCount entry; the setter raises
            // PropertyChanged only when the value differs.
            Max = GetMaxCount<int>(ItemType.MAXSectionCount);
            ChipSeries = series;
            RuleTable = ruleModel;
            Type = type;

            Items = new ObservableCollection<T>();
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
                // Any failure, such as an index outside 0..Count-1, is rethrown as a plain
                // Exception that keeps only the message.
                throw new Exception(exception.Message);
            }
        }
        internal void Remove(T section)
        {
            Items.Remove(section);
            foreach (var item in Items)
            {
                item.ModifyLabel();
            }
            // A missing table or a missing rule falls back to a NullRule, so Excuse below is never
            // called on null. The rule runs after the list has already lost the section and been
            // relabeled.
            var rule = RuleTable?.GetOnValueChangeRule(ItemType.RemoveSection) ?? new NullRule();
            if (rule is AbstractSectionRule<ISection> absSectionRule)
                absSectionRule.Section = section;
            rule.Excuse();
        }

        internal virtual void RemoveAt(int index)
        {
            var item = Items[index];
            Remove(item);
        }


        internal abstract string IsDuplicatedFile(string path, AbstractSection<T> localSection);

        public ObservableCollection<T> Items { get; internal set; }

        public T this[int index] => Items[index];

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
        
        internal virtual void Initialize()
        {
            // Clearing bypasses Remove, so no relabeling and no RemoveSection rule happen here.
            Items.Clear();
        }

        internal virtual void ChangeRuleTable(ChipSeries series, RulesTable ruleTable)
        {
            ChipSeries = series;
            RuleTable = ruleTable;
            foreach (var item in Items)
            {
                item.ChangeRuleTable(ChipSeries, ruleTable);
            }
        }
    }
}
