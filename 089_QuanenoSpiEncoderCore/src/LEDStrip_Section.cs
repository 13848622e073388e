/*
 * Models one LED strip section kept in an ordered, observable collection of its peers. The
 * constructor binds its format, colour order, padding and path options to a rules table, and takes
 * its alignment and padding limits from the chip series; ChangeRuleTable repeats that binding
 * later. Label and Index are not stored but found from the section's position in the owning
 * collection. Path changes refresh LastWriteTime from disk unless the path is virtual. Size and
 * flag setters raise property-change notifications only when the value really changes.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;

namespace Quaneno.SpiEncoder.Core
{
    public class LEDStrip_Section : NotifyData, IComparable<LEDStrip_Section>, IUserDefinedSection
    {
        #region Attribute

        /// <summary>
        /// Shared list that Index searches; a section not yet added to it gets Index -1 and Label
        /// "LED-001".
        /// </summary>
        private readonly ObservableCollection<LEDStrip_Section> owner;
        private int _romSize;
        private long _uncompressedSizeInByte;
        private bool _isVirtualPath;

        #endregion
        #region Event

        /// <summary>
        /// 這是一個跨繼承層級所通用的事件。
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChange;
        /// <summary>
        /// The sender is always this section; with no subscribers the call does nothing.
        /// </summary>
        internal void OnProgressChange(int progress, object state) => this.ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state));

        #endregion
        #region Key-options

        public BaseOption<int> MaxAlignment { get; private set; }

        public RuleOption<int> Padding { get; }
        public BaseOption<int> MaxPadding { get; private set; }
        public ListRuleOption_LEDStrip_Section<ActionEncodingColorOrder> FileColorOrder { get; }
        public ListRuleOption_LEDStrip_Section<ActionEncodingLEDStripFormat> Format { get; }


        #endregion
        #region Form options

        /// <summary>
        /// Not chip-dependent, so ChangeRuleTable leaves it as it is.
        /// </summary>
        public BaseOption<int> Alignment { get; } = new BaseOption<int>(0, true);

        #endregion
        #region Property

        internal long Address { get; set; }
        protected ChipSeries ChipSeries { get; private set; }
        internal EncodeRecord Record { get; private set; }

        #endregion
        #region Constructor

        internal LEDStrip_Section(ObservableCollection<LEDStrip_Section> owner, ChipSeries chipSeries, RulesTable ruleTable, int originalIndex = 0)
        {
            try
            {
                this.owner = owner;
                this.ChipSeries = chipSeries;
                // The limits are new option objects here and again in ChangeRuleTable, so a
                // reference kept to the old object does not see a new chip's limits.
                this.MaxAlignment = new BaseOption<int>(Factory.OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
                this.MaxPadding = new BaseOption<int>(Factory.OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
                this.Format = new ListRuleOption_LEDStrip_Section<ActionEncodingLEDStripFormat>(default, true, ItemType.Format, this, ruleTable);
                this.FileColorOrder = new ListRuleOption_LEDStrip_Section<ActionEncodingColorOrder>(default, true, ItemType.FileColorOrder, this, ruleTable);
                // Declared as RuleOption<int> but built as the list variant, tied to the LED strip
                // padding rule.
                this.Padding = new ListRuleOption_LEDStrip_Section<int>(0, true, ItemType.LEDStripSectionPadding, this, ruleTable);
                this.Path = new RuleOption_LEDStrip_Section<string>(string.Empty, true, ItemType.LEDStripSectionPath, this, ruleTable);
                // From here on, each path change refreshes LastWriteTime and raises FileName.
                this.Path.ValueChanged += new ValueChangedEventHandle<string>(Path_ValueChanged);
                this.OriginalIndex = originalIndex;
                this.Record = new EncodeRecord();
            }
            catch (Exception ex)
            {
                // Callers get a plain Exception that carries only the inner message; the original
                // exception type is not kept.
                throw new Exception(ex.Message);
            }
        }

        #endregion

        #region Normal options

        public int OriginalIndex { get; }

        /// <summary>
        /// Zero-padded to at least three digits: index 5 gives "LED005", and index 1234 gives
        /// "LED1234".
        /// </summary>
        public string Label => $"LED{this.Index:D3}";
        /// <summary>
        /// A linear search of the owner on every read, so the value follows reordering without
        /// being stored.
        /// </summary>
        public int Index => owner.IndexOf(this);
        public RuleOption_LEDStrip_Section<string> Path { get; set; }
        /// <summary>
        /// Null or empty path gives an empty name; otherwise only the last path segment, for
        /// example "a\b\c.bin" gives "c.bin".
        /// </summary>
        public string FileName => string.IsNullOrEmpty(Path.Value) ? string.Empty : global::System.IO.Path.GetFileName(Path.Value);
        /// <summary>
        /// Setting zero also clears UncompressedSizeInByte, so a cleared ROM size never leaves a
        /// stale uncompressed size behind.
        /// </summary>
        public int RomSize
        {
            get => this._romSize;
            internal set
            {
                if (this._romSize == value) return;
                this._romSize = value;
                this.OnPropertyChanged("RomSize");
                if (value == 0) this.UncompressedSizeInByte = 0;
            }
        }
        public long UncompressedSizeInByte
        {
            get => this._uncompressedSizeInByte;
            internal set
            {
                if (this._uncompressedSizeInByte == value) return;
                this._uncompressedSizeInByte = value;
                this.OnPropertyChanged("UncompressedSizeInByte");
            }
        }
        public DateTime LastWriteTime { get; internal set; }
        /// <summary>
        /// Sets only the auto-property, so no change notification is raised.
        /// </summary>
        internal void Reload(DateTime lastWriterTime) => this.LastWriteTime = lastWriterTime;
        /// <summary>
        /// Lets bindings re-read FileName after the section's data was replaced without a Path
        /// change.
        /// </summary>
        internal void ModifySectionData()
        {
            this.OnPropertyChanged("FileName");
        }

        /// <summary>
        /// Call after the owner collection is reordered, since Label and Index are computed and
        /// would not notify on their own.
        /// </summary>
        internal void ModifyLabel()
        {
            this.OnPropertyChanged("Label");
            this.OnPropertyChanged("Index");
        }

        #endregion

        #region Event

        /// <summary>
        /// For a virtual path, or a file that does not exist, the previous LastWriteTime stays;
        /// FileName is raised in every case.
        /// </summary>
        private void Path_ValueChanged(string oldValue, string newValue)
        {
            if(!this.IsVirtualPath && File.Exists(newValue))
            {
                this.LastWriteTime = File.GetLastWriteTime(newValue);
            }
            this.OnPropertyChanged("FileName");
        }

        #endregion

        #region Voice only

        public long FileSize { get; internal set; }

        #endregion

        #region Method

        /// <summary>
        /// Null compares as smaller. A section with the higher index sorts first: with this at 2
        /// and the other at 5, the result is 1.
        /// </summary>
        public int CompareTo(LEDStrip_Section section)
        {
            if (section == null) return 1;
            else if (section.Index > this.Index) return 1;
            else if (section.Index < this.Index) return -1;
            else return 0;
        }
        public override string ToString() => $"Path={this.FileName}";

        #endregion

        /// <summary>
        /// Alignment and OriginalIndex are kept; the limits are rebuilt for the new chip and each
        /// rule option rebinds to the new table.
        /// </summary>
        internal void ChangeRuleTable(ChipSeries chipSeries, RulesTable ruleTable)
        {
            this.ChipSeries = chipSeries;
            this.MaxAlignment = new BaseOption<int>(Factory.OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
            this.MaxPadding = new BaseOption<int>(Factory.OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
            this.Path.ChangeRuleTable(ruleTable);
            this.Format.ChangeRuleTable(ruleTable);
            this.FileColorOrder.ChangeRuleTable(ruleTable);
            this.Padding.ChangeRuleTable(ruleTable);
        }

        public UserDefinedSectionTypes SectionType => UserDefinedSectionTypes.LEDStrip;
        public byte[] ResourceData => this.Record.Data;

        public bool IsVirtualPath
        {
            get => this._isVirtualPath;
            set
            {
                if (this._isVirtualPath == value) return;
                this._isVirtualPath = value;
                this.OnPropertyChanged("IsVirtualPath");
            }
        }

        long IUserDefinedSection.RomSize
        {
            get => this.RomSize;
            // The long from the interface is narrowed to int before it is stored.
            set => this.RomSize = (int)value;
        }

        long IUserDefinedSection.Address
        {
            get => this.Address;
            // The value passes through an int cast before it reaches the long Address, so only
            // values in the int range arrive unchanged.
            set => this.Address = (int)value;
        }
    }
}
