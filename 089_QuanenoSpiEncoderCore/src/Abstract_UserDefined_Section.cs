/*
 * Models one user-defined block of data placed in the ROM image: a source path, alignment and
 * padding options, the loaded resource bytes, and the block's ROM size and target address. The
 * type parameter is the concrete subclass, so the rule-backed Path and Padding options are typed
 * against it. A section does not store its position; Index looks it up in the owning observable
 * collection, and the collection wrapper calls ModifyLabel after reorders so bound views refresh
 * Label and Index. Path edits refresh the file timestamp, Reload hands the section to the rule
 * table's reload rule, and ChangeRuleTable re-targets the section to another chip series.
 */
using Quaneno.Core;
namespace Quaneno.SpiEncoder.Core
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System;
    using Quaneno.SpiEncoder.Core.Rules;
    using System.IO;
    using System.Collections.ObjectModel;
    using Quaneno.SpiEncoder.Core.Factory;

    /// <summary>
    /// 使用者自訂區段
    /// </summary>
    public abstract class Abstract_UserDefined_Section<T> : NotifyData, IComparable<UserDefined_Section>, IUserDefinedSection where T : Abstract_UserDefined_Section<T> {
        #region property
        /// <summary>
        /// 對齊數值
        /// </summary>
        public BaseOption<int> Alignment { get; } = new BaseOption<int>(0, true);

        /// <summary>
        /// 最大對齊數值集合
        /// </summary>
        public BaseOption<int> MaxAlignment { get; private set; }

        /// <summary>
        /// 填充數值
        /// </summary>
        public RuleOption<int> Padding { get; private set; }

        /// <summary>
        /// 最大填充數值集合
        /// </summary>
        public BaseOption<int> MaxPadding { get; private set; }

        /// <summary>
        /// 目的地至Rom的位置
        /// </summary>
        internal long Address { get; set; }
        #endregion


        #region Field
        /// <summary>
        /// 擁有者
        /// </summary>
        private readonly System.Collections.ObjectModel.ObservableCollection<Abstract_UserDefined_Section<T>> owner;
        #endregion

        protected ChipSeries ChipSeries { get; private set; }
        /// <summary>
        /// Derived classes can assign RulesTable, but only this class reads it, in Reload.
        /// </summary>
        protected RulesTable RulesTable { private get; set; }

        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserDefined_Section" /> class.
        /// </summary>
        internal Abstract_UserDefined_Section(ObservableCollection<Abstract_UserDefined_Section<T>> owner, ChipSeries chipSeries, RulesTable ruleTable, int originalIndex, ItemType pathItemType, ItemType paddingItemType) {
            // Any failure during construction is rethrown as a plain Exception that carries only
            // the original message, so callers cannot catch it by its original type.
            try {
                RulesTable = ruleTable;
                this.owner = owner;
                ChipSeries = chipSeries;
                // These maxima depend on the chip series, so ChangeRuleTable rebuilds them
                // whenever the series changes.
                MaxAlignment = new BaseOption<int>(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
                MaxPadding = new BaseOption<int>(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
                // Path and Padding receive this section and the rule table, so their rules can act
                // on the owning section. RulesTable, owner and ChipSeries are assigned before this
                // point.
                Padding = new RuleOption_UserDefined_Section<int, T>(0, true, paddingItemType, this, ruleTable);
                this.Path = new RuleOption_UserDefined_Section<string, T>(string.Empty, true, pathItemType, this, ruleTable);
                // The handler is attached only after Path has been created with an empty value, so
                // that initial value never reaches Path_ValueChanged.
                this.Path.ValueChanged += new ValueChangedEventHandle<string>(this.Path_ValueChanged);
                OriginalIndex = originalIndex;
            } catch (Exception e) {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 取得原始索引號碼
        /// </summary>
        public int OriginalIndex { get; private set; }

        /// <summary>
        /// Gets the collection index.
        /// </summary>
        public int Index { get { return owner.IndexOf(this); } }

        /// <summary>
        /// 路徑
        /// </summary>
        public RuleOption_UserDefined_Section<string, T> Path { get; set; }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string FileName {
            get {
                // A null or empty path gives an empty name; otherwise only the last segment is
                // returned, e.g. a path ending in \data\song.bin gives song.bin.
                if (!string.IsNullOrEmpty(this.Path.Value)) {
                    return System.IO.Path.GetFileName(this.Path.Value);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// RomSize
        /// </summary>
        public int RomSize {
            get {
                return _romSize;
            }

            internal set {
                if (_romSize == value) {
                    return;
                }
                _romSize = value;
                this.OnPropertyChanged("RomSize");
            }
        }

        /// <summary>
        /// Gets the type of the section.
        /// </summary>
        public abstract UserDefinedSectionTypes SectionType { get; }

        /// <summary>
        /// 使用者自訂區段 資源資料
        /// </summary>
        public byte[] ResourceData { get; private set; } = new byte[0];

        /// <summary>
        /// Gets the label.
        /// </summary>
        public abstract string Label { get; }

        /// <summary>
        /// File最後修改時間
        /// </summary>
        public DateTime LastWriteTime { get; internal set; }

        /// <summary>
        /// 重新讀取
        /// </summary>
        /// <param name="lastWriterTime">檔案最後修改時間</param>
        /// <param name="resourceData">資源資料</param>
        internal void Reload(DateTime lastWriterTime, byte[] resourceData) {
            LastWriteTime = lastWriterTime;
            ResourceData = resourceData;
        }

        /// <summary>
        /// 外部使用重讀
        /// </summary>
        public void Reload() {
            // When the shared reload rule is the section-typed variant, it is pointed at this
            // section before Excuse runs. A rule of any other type still runs, but is not handed
            // this section. With no rule table, nothing happens.
            AbstractUserDefined_SectionRule<string, T> reloadRule = this.RulesTable?.UserDefinedSectionsReloadRule as AbstractUserDefined_SectionRule<string, T>;
            if (reloadRule != null) {
                reloadRule.Section = this;
            }
            this.RulesTable?.UserDefinedSectionsReloadRule?.Excuse();
        }

        /// <summary>
        /// 修改資料
        /// </summary>
        /// <param name="resourceData">資源資料</param>
        internal void ModifySectionData(byte[] resourceData) {
            // Only FileName is announced; assigning ResourceData raises no notification of its
            // own.
            ResourceData = resourceData;
            OnPropertyChanged("FileName");
        }

        /// <summary>
        /// 修改標籤
        /// </summary>
        internal void ModifyLabel() {
            // The owning collection calls this after inserts, moves and removals, because both the
            // label and the position can shift.
            OnPropertyChanged("Label");
            OnPropertyChanged("Index");
        }

        private void Path_ValueChanged(string oldValue, string newValue) {
            // The timestamp is read only for non-virtual paths that exist, so virtual or missing
            // paths keep the previous LastWriteTime. FileName is announced in every case.
            if (!IsVirtualPath && File.Exists(newValue)) {
                LastWriteTime = File.GetLastWriteTime(newValue);
            }
            OnPropertyChanged("FileName");
        }

        public long FileSize { get; internal set; }
        private int _romSize;
        private bool _isVirtualPath;

        /// <summary>
        /// Orders by current collection position, not OriginalIndex. With this section at index 2
        /// and the other at 5, the result is 1, so an ascending sort puts higher indices first. A
        /// null argument returns 1.
        /// </summary>
        public int CompareTo(UserDefined_Section section) {
            if (section == null)
                return 1;

            if (section.Index > this.Index)
                return 1;

            if (section.Index < this.Index)
                return -1;

            return 0;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString() {
            return "Path=" + FileName;
        }

        internal void ChangeRuleTable(ChipSeries chipSeries, RulesTable ruleTable) {
            // Only the rule references and the chip-dependent maxima change. The current Path and
            // Padding values stay, while MaxAlignment and MaxPadding are replaced by new
            // instances.
            RulesTable = ruleTable;
            ChipSeries = chipSeries;
            MaxAlignment = new BaseOption<int>(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
            MaxPadding = new BaseOption<int>(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
            Path.ChangeRuleTable(ruleTable);
            Padding.ChangeRuleTable(ruleTable);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is virtual path.
        /// </summary>
        public bool IsVirtualPath {
            get { return _isVirtualPath; }
            set {
                if (this._isVirtualPath != value) {
                    _isVirtualPath = value;
                    this.OnPropertyChanged("IsVirtualPath");
                }
            }
        }

        long IUserDefinedSection.RomSize {
            get {
                return RomSize;
            }

            set {
                // The interface exposes a long but storage is an int, so the value is narrowed
                // with an explicit cast before it goes through the notifying setter.
                RomSize = (int)value;
            }
        }

        long IUserDefinedSection.Address {
            get {
                return Address;
            }

            set {
                Address = (int)value;
            }
        }
    }
}
