/*
 * Manages an ordered list of virtual user-defined sections in the same way as the non-virtual
 * collection. Subclasses create sections through GenerateVirtualUserDefineSection. Add appends a
 * section with no path or file-size handling, and every move or removal tells all remaining
 * sections to refresh Label and Index. ChangeRuleTable forwards a new chip series and rule table
 * to each section.
 */
using Quaneno.Core;
namespace Quaneno.SpiEncoder.Core
{
    using Quaneno.SpiEncoder.Core.Rules;
    using System.Collections.ObjectModel;
    using System;

    /// <summary>
    /// 虛擬使用者自訂區段集合選項
    /// </summary>
    public abstract class Option_Abstract_VirtualUserDefine_Section<T> : BaseOption<ItemType>
        where T : Abstract_VirtualUserDefined_Section<T>
    {
        private int _max;
        protected Rules.RulesTable RuleTable { get; private set; }
        internal ItemType Type { get; private set; }
        protected ChipSeries ChipSeries { get; private set; }
        /// <summary>
        /// 使用者自訂區段 UI 選項建構式
        /// </summary>
        /// <param name="series">晶片系列</param>
        /// <param name="type">選項類別</param>
        /// <param name="ruleModel">規則</param>
        /// <param name="enabled">啟用(default=true)</param>
        internal Option_Abstract_VirtualUserDefine_Section(ChipSeries series, ItemType type, RulesTable ruleModel, bool enabled = true)
            : base(type, enabled) {
            // The count limit comes from the same factory maximum as the non-virtual collection
            // and does not depend on the chip series.
            Max = Factory.OptionFactory.GetMaxCount<int>(ItemType.MAXSectionCount);
            ChipSeries = series;
            RuleTable = ruleModel;
            Type = type;
            Items = new ObservableCollection<Abstract_VirtualUserDefined_Section<T>>();
        }

        /// <summary>
        /// 數量上限
        /// </summary>
        public int Max {
            get { return _max; }
            internal set {
                if (_max == value) {
                    return;
                }
                _max = value;
                this.OnPropertyChanged("Max");
            }
        }

        /// <summary>
        /// 項目集合
        /// </summary>
        public ObservableCollection<Abstract_VirtualUserDefined_Section<T>> Items { get; internal set; }

        /// <summary>
        /// gets VirtualUserDefined_Section.
        /// </summary>
        public Abstract_VirtualUserDefined_Section<T> this[int index] { get { return this.Items[index]; } }


        protected abstract Abstract_VirtualUserDefined_Section<T> GenerateVirtualUserDefineSection();

        /// <summary>
        /// 增加
        /// </summary>
        /// <returns>區段物件</returns>
        internal Abstract_VirtualUserDefined_Section<T> Add() {
            try {
                Abstract_VirtualUserDefined_Section<T> section = GenerateVirtualUserDefineSection();

                // Appending moves no other item, so existing labels are not refreshed, and unlike
                // the non-virtual Add there is no path or file-size step.
                this.Items.Add(section);

                return section;
            } catch (Exception e) {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 移動
        /// </summary>
        internal void Move(int oldIndex, int newIndexn) {
            try {
                // All items refresh afterwards because any position between the old and new index
                // may change. Failures are rethrown as a plain Exception carrying the original
                // message.
                this.Items.Move(oldIndex, newIndexn);

                foreach (var item in Items) {
                    item.ModifyLabel();
                }
            } catch (Exception e) {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="section">區段物件</param>
        internal void Remove(Abstract_VirtualUserDefined_Section<T> section) {
            // A section that is not in Items is ignored, and labels are refreshed either way.
            this.Items.Remove(section);

            foreach (var item in Items) {
                item.ModifyLabel();
            }
        }

        /// <summary>
        /// 移除區段
        /// </summary>
        /// <param name="index">區段索引</param>
        internal void RemoveAt(int index) {
            // Out-of-range indices throw straight from the indexer, without being wrapped.
            Abstract_VirtualUserDefined_Section<T> removeVirtualUserDefinedSection = Items[index];
            Remove(removeVirtualUserDefinedSection);
        }

        /// <summary>
        /// 清空集合
        /// </summary>
        internal void Initialize() {
            this.Items.Clear();
        }

        /// <summary>
        /// The series and rule table are stored first, so each section receives the newly assigned
        /// values. Item order is not touched.
        /// </summary>
        internal void ChangeRuleTable(ChipSeries series, Rules.RulesTable ruleTable) {
            ChipSeries = series;
            RuleTable = ruleTable;
            foreach (var section in Items) {
                section.ChangeRuleTable(ChipSeries, ruleTable);
            }
        }
    }
}
