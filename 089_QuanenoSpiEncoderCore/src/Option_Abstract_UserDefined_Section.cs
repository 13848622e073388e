/*
 * Keeps the ordered list of user-defined sections for one item type, and all creating, inserting,
 * moving and removing of sections goes through it. Subclasses supply the concrete section through
 * GenerateUserDefinedSection; this class then adds it to Items, assigns its path and reads its
 * file size. A section's Index and Label depend on its position, so every operation that shifts
 * positions calls ModifyLabel on all remaining items. The chip series and rule table are held
 * here, and ChangeRuleTable pushes them down to each section.
 */
using Quaneno.Core;
namespace Quaneno.SpiEncoder.Core
{
    using Quaneno.SpiEncoder.Core.Factory;
    using Quaneno.SpiEncoder.Core.Rules;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System;

    /// <summary>
    /// 使用者自訂區段集合選項
    /// </summary>
    public abstract class Option_Abstract_UserDefined_Section<T> : BaseOption<ItemType> where T : Abstract_UserDefined_Section<T>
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
        internal Option_Abstract_UserDefined_Section(ChipSeries series, ItemType type, RulesTable ruleModel, bool enabled = true) : base(type, enabled) {
            // The upper bound comes from the factory's section-count maximum and does not use the
            // chip series passed in.
            Max = OptionFactory.GetMaxCount<int>(ItemType.MAXSectionCount);
            ChipSeries = series;
            RuleTable = ruleModel;
            Type = type;
            Items = new ObservableCollection<Abstract_UserDefined_Section<T>>();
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
        public ObservableCollection<Abstract_UserDefined_Section<T>> Items { get; internal set; }

        /// <summary>
        /// gets UserDefined_Section.
        /// </summary>
        public Abstract_UserDefined_Section<T> this[int index] { get { return this.Items[index]; } }


        protected abstract Abstract_UserDefined_Section<T> GenerateUserDefinedSection();

        /// <summary>
        /// 增加
        /// </summary>
        /// <returns>區段物件</returns>
        internal Abstract_UserDefined_Section<T> Add(string path) {
            try {
                Abstract_UserDefined_Section<T> section = GenerateUserDefinedSection();

                // The section joins Items before its path is set, so handlers triggered by the
                // path assignment already find it in the collection.
                this.Items.Add(section);

                section.Path.Value = path;

                // 虛擬路徑絕對無法吸取
                if (!string.IsNullOrEmpty(section.Path.Value) && !section.IsVirtualPath && File.Exists(section.Path.Value)) {
                    // FileSize is filled only for non-virtual files that exist; other sections
                    // keep the size the new section started with.
                    section.FileSize = new FileInfo(section.Path.Value).Length;
                }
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
                // A move can shift every item between the two positions, so all items refresh
                // Label and Index, not just the moved one. Bad indices surface as a plain
                // Exception with the original message.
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
        internal void Remove(Abstract_UserDefined_Section<T> section) {
            // Removing a section that is not in Items does nothing, yet labels are still
            // refreshed.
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
            // An out-of-range index throws here with its original exception type, unlike Move and
            // Insert.
            Abstract_UserDefined_Section<T> removeUserDefinedSection = Items[index];
            Remove(removeUserDefinedSection);
        }

        /// <summary>
        /// 清空集合
        /// </summary>
        internal void Initialize() {
            this.Items.Clear();
        }

        /// <summary>
        /// 是否有重覆(反回標籤)
        /// </summary>
        /// <param name="path">檔案路徑</param>
        /// <param name="localSection">本身區段</param>
        /// <returns>標籤</returns>
        internal string IsDuplicatedFile(string path, Abstract_UserDefined_Section<T> localSection) {
            if (path != string.Empty) {
                // Returns the label of the first other non-virtual section whose path matches
                // exactly (ordinal, case-sensitive), or null if there is none. An empty path
                // always yields null, but a null path is compared like any other value.
                return Items.Where(section => section != localSection && !section.IsVirtualPath).Where(section => section.Path.Value == path).Select(section => section.Label).FirstOrDefault();
            }

            return null;
        }

        internal void ChangeRuleTable(ChipSeries series, Rules.RulesTable ruleTable) {
            ChipSeries = series;
            RuleTable = ruleTable;
            foreach (var section in Items) {
                section.ChangeRuleTable(ChipSeries, ruleTable);
            }
        }

        /// <summary>
        /// 插入
        /// </summary>
        internal Abstract_UserDefined_Section<T> Insert(int index, string path) {
            try {
                Abstract_UserDefined_Section<T> section = GenerateUserDefinedSection();

                // Labels are refreshed right after insertion and before the path is set, because
                // every later item's index has moved by one.
                this.Items.Insert(index, section);

                foreach (var item in Items) {
                    item.ModifyLabel();
                }

                section.Path.Value = path;

                // 虛擬路徑絕對無法吸取
                if (!string.IsNullOrEmpty(section.Path.Value) && !section.IsVirtualPath && File.Exists(section.Path.Value)) {
                    section.FileSize = new FileInfo(section.Path.Value).Length;
                }
                return section;
            } catch (Exception e) {
                throw new Exception(e.Message);
            }
        }
    }
}
