/*
 * Represents one section of an encoding project: it holds a file path wrapped in a rule option,
 * the chip series and rule table it was built for, and bookkeeping such as ROM size, write time,
 * address and an encode record. Construction runs a fixed sequence: set the chip, run the derived
 * class's front hook, create the path option, run the back hook, then create the record. Path
 * changes flow from InternalPath's ValueChanged event into Path_ValueChanged, which refreshes
 * LastWriteTime and raises change notifications. CompareTo orders sections by type group and then
 * by their position in the owning collection.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// The self-referencing constraint lets the base cast itself to T when it builds the path
    /// option and looks itself up in Owner, so each derived class must pass its own type as T.
    /// </summary>
    public abstract class AbstractSection<T> : NotifyData, ISection, IComparable<ISection> where T : AbstractSection<T>
    {
        #region Parameter

        private int _romSize;
        private bool _isVirtualPath;

        #region {Abstract}

        /// <summary>
        /// 主要Section路徑的IIemType
        /// </summary>
        protected abstract ItemType PathItemType { get; }

        /// <summary>
        /// 標籤，以宣告方式進行標記
        /// </summary>
        /// <returns>標籤的值</returns>
        public abstract string Label { get; }

        /// <summary>
        /// 播放時間
        /// </summary>
        public abstract long PlayTime { get; set; }

        #endregion {Abstract}

        #region {Construct}

        /// <summary>
        /// 檔案路徑
        /// </summary>
        internal RuleOption_Section<string, T> InternalPath { get; private set; }

        /// <summary>
        /// 原始Owner
        /// </summary>
        protected ObservableCollection<T> Owner { get; }

        /// <summary>
        /// 晶片編號
        /// </summary>
        protected ChipSeries ChipSeries { get; private set; }

        /// <summary>
        /// 原始Index
        /// </summary>
        public int OriginalIndex { get; private set; }

        /// <summary>
        /// Section類別
        /// </summary>
        public SectionTypes SectionType { get; }

        /// <summary>
        /// Rom大小
        /// </summary>
        public int RomSize
        {
            get { return _romSize; }
            internal set
            {
                // Raises RomSize only when the value actually changes, so assigning the same size
                // twice notifies once.
                if (_romSize == value) return;
                _romSize = value;
                OnPropertyChanged(nameof(RomSize));
            }
        }

        /// <summary>
        /// 最後編輯時間
        /// </summary>
        public virtual DateTime LastWriteTime { get; internal set; }

        /// <summary>
        /// Barck換存位置
        /// </summary>
        public long Address { get; set; }
        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="owner">擁有者</param>
        /// <param name="sectionType">Section類型</param>
        /// <param name="chipSeries">使用的微晶片</param>
        /// <param name="ruleTable">規則表</param>
        /// <param name="originalIndex">原始編號</param>
        internal AbstractSection(ObservableCollection<T> owner, SectionTypes sectionType, ChipSeries chipSeries, RulesTable ruleTable, int originalIndex = 0)
        {
            // Any exception raised during setup, including one from a derived hook, is rethrown as
            // a plain Exception that carries only the original message.
            try
            {
                Owner = owner;
                SectionType = sectionType;
                // This constructor always passes 0 as the parameter, so BehindInitialization
                // receives 0 for sections created with an owner.
                Initialization(chipSeries, ruleTable, 0, originalIndex);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="chipSeries">使用的微晶片</param>
        /// <param name="sectionType">Section類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="ruleTable">規則表</param>
        internal AbstractSection(ChipSeries chipSeries, SectionTypes sectionType, int parameter, RulesTable ruleTable)
        {
            try
            {
                SectionType = sectionType;
                // Owner stays null on this path, so Index cannot be read for sections built with
                // this constructor.
                Initialization(chipSeries, ruleTable, parameter);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="chipSeries">使用的微晶片</param>
        /// <param name="ruleTable">規則表</param>
        /// <param name="parameter">參數</param>
        /// <param name="originalIndex">原始編號</param>
        private void Initialization(ChipSeries chipSeries, RulesTable ruleTable, int parameter, int originalIndex = 0)
        {
            ChipSeries = chipSeries;
            // This hook runs before InternalPath and Record exist, so an override must not read
            // Path, FileName or Record.
            FrontInitialization(ruleTable);

            // Created with an empty string as its value, so FileName is empty until a path is
            // assigned.
            InternalPath = new RuleOption_Section<string, T>(string.Empty, true,
                                                          PathItemType, (T)this, ruleTable);
            // The handler is attached before BehindInitialization, so a path set inside that hook
            // already updates LastWriteTime and FileName.
            InternalPath.ValueChanged += Path_ValueChanged;
            BehindInitialization(ruleTable, parameter);
            // Record is created only after BehindInitialization returns, so that hook still sees
            // it as null.
            Record = new EncodeRecord();
            OriginalIndex = originalIndex;
        }

        /// <summary>
        /// 加入Path參數以前的初始化動作
        /// </summary>
        /// <param name="ruleTable">規則表</param>
        protected virtual void FrontInitialization(RulesTable ruleTable)
        {
        }

        /// <summary>
        /// 加入Path參數以後的初始化動作
        /// </summary>
        /// <param name="ruleTable">規則表</param>
        protected virtual void BehindInitialization(RulesTable ruleTable, int parameter)
        {
        }

        #endregion {Construct}

        #region {Get}

        /// <summary>
        /// 編號
        /// </summary>
        public int Index
        {
            get
            {
                // IndexOf returns -1 when this section is no longer in Owner.
                return (Owner.IndexOf((T)this));
            }
        }

        /// <summary>
        /// 檔名
        /// </summary>
        public virtual string FileName
        {
            get
            {
                if (!string.IsNullOrEmpty(InternalPath.Value))
                {
                    // Keeps only the last path segment: "C:\data\a.wav" gives "a.wav".
                    return System.IO.Path.GetFileName(InternalPath.Value);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #endregion {Get}

        #region {Record}

        /// <summary>
        /// 檔案大小
        /// </summary>
        public virtual long FileSize { get; internal set; }

        #endregion {Record}

        /// <summary>
        /// 重新整理檔案資訊
        /// </summary>
        /// <param name="lastWriterTime">最後編輯時間</param>
        internal void Reload(DateTime lastWriterTime)
        {
            // Sets the value directly and raises no property-change notification.
            LastWriteTime = lastWriterTime;
        }

        /// <summary>
        /// 修改Section參數
        /// </summary>
        internal void ModifySectionData()
        {
            OnPropertyChanged(nameof(FileName));
        }

        /// <summary>
        /// 修改Section標籤
        /// </summary>
        internal void ModifyLabel()
        {
            OnPropertyChanged(nameof(Label));
            // Label and Index have no setters, so raising these notifications is the only way
            // bound views learn that they changed.
            OnPropertyChanged(nameof(Index));
        }

        /// <summary>
        /// Section比較用泛型
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public int CompareTo(ISection section)
        {
            // Ranking, first to last: Mute, then Mark, then Voice, Midi and Action, then any other
            // type. Mute compared with Voice returns -1 at the Mute step. Mark compared with Mute
            // returns 1, because the other section matches first.
            SectionTypes[] groups1 = new SectionTypes[] {
                SectionTypes.Mute,
                SectionTypes.Mark,
            };
            foreach (SectionTypes group in groups1)
            {
                // Two Mute sections, or two Mark sections, compare equal whatever their indexes.
                if (SectionType == group && section.SectionType == group) return 0;
                if (SectionType == group && section.SectionType != group) return -1;
                if (SectionType != group && section.SectionType == group) return 1;
            }
            SectionTypes[] groups2 = new SectionTypes[] {
                SectionTypes.Voice,
                SectionTypes.Midi,
                SectionTypes.Action,
            };
            foreach (SectionTypes group in groups2)
            {
                if (SectionType == group && section.SectionType != group) return -1;
                if (section.SectionType == group && SectionType != group) return 1;
                // Only the second group falls back to collection position: two Voice sections at
                // indexes 3 and 1 give 3.CompareTo(1) = 1.
                if (SectionType == group && section.SectionType == group) return Index.CompareTo(section.Index);
            }
            // Reached only when neither section has a listed type, so such sections compare equal
            // to each other.
            return 0;
        }

        /// <summary>
        /// 字符串含意
        /// </summary>
        /// <returns>自串含意</returns>
        public override string ToString()
        {
            return $"Path={FileName}";
        }

        #endregion Parameter

        #region {ChangeExport}

        /// <summary>
        /// 轉換調整文件
        /// </summary>
        /// <param name="ruleTable">規格表</param>
        internal virtual void ChangeRuleTable(ChipSeries chipSeries, RulesTable ruleTable)
        {
            ChipSeries = chipSeries;
            // Passes the new rule table to the path option so the path is handled under the new
            // table's rules.
            InternalPath.ChangeRuleTable(ruleTable);

            // Raises PlayTime so that bound views read it again after the chip or rule table
            // changes.
            OnPropertyChanged(nameof(PlayTime));
        }

        #endregion {ChangeExport}

        #region {EncodeRecord}

        /// <summary>
        /// 編碼資訊紀錄用
        /// </summary>
        internal EncodeRecord Record { get; private set; }

        #endregion {EncodeRecord}

        #region {Path}

        /// <summary>
        /// 路徑
        /// </summary>
        public virtual string Path
        {
            get { return InternalPath.Value; }
            set
            {
                // Assigning through InternalPath lets its ValueChanged event run
                // Path_ValueChanged, which refreshes LastWriteTime and FileName.
                InternalPath.Value = value;
                // Raised every time the setter runs, even when the value is unchanged.
                OnPropertyChanged(nameof(Path));
            }
        }

        /// <summary>
        /// 是否為虛擬路徑
        /// </summary>
        public virtual bool IsVirtualPath
        {
            get
            {
                return _isVirtualPath;
            }
            set
            {
                if (_isVirtualPath != value)
                {
                    _isVirtualPath = value;
                    OnPropertyChanged(nameof(IsVirtualPath));
                }
            }
        }

        /// <summary>
        /// 更新路徑值
        /// </summary>
        /// <param name="oldValue">舊值</param>
        /// <param name="newValue">新值</param>
        private void Path_ValueChanged(string oldValue, string newValue)
        {
            // Virtual paths and files that are missing on disk leave LastWriteTime at its previous
            // value.
            if (!IsVirtualPath && File.Exists(newValue))
            {
                LastWriteTime = File.GetLastWriteTime(newValue);
            }
            // Raised in all cases, because the displayed file name follows the new path even when
            // no file exists.
            OnPropertyChanged(nameof(FileName));
        }

        #endregion {Path}
    }
}
