/*
 * Models a MIDI section kept in an ordered collection and tied to a ToneFile. The constructor and
 * ChangeRuleTable both rebuild its chip-dependent alignment and padding limits and rebind its
 * padding rule, with the base rebinding first. Label comes from the section's position, play time
 * from the internally set MIDIPlayTime, and the virtual-path flag from the ToneFile. The
 * IUserDefinedSection members expose its record data and a ROM size narrowed to int.
 */
using Quaneno.Core;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class Midi_Section : AbstractSection<Midi_Section>, IUserDefinedSection
    {
        #region Attribute

        private int _midiPlayTime;

        #endregion
        #region Event

        /// <summary>
        /// 這是一個跨繼承層級所通用的事件。
        /// </summary>
        public new event EventHandler<ProgressChangedEventArgs> ProgressChange;

        #endregion

        #region Property

        protected ToneFile ToneFile { get; }

        #endregion

        #region Key options

        /// <summary>
        /// Not chip-dependent, so ChangeRuleTable does not rebuild it.
        /// </summary>
        public BaseOption<int> Alignment { get; } = new BaseOption<int>(0, true);

        #endregion

        #region Constructor

        public Midi_Section(ObservableCollection<Midi_Section> owner, ChipSeries chipSeries, RulesTable ruleTable, ToneFile toneFile, int originalIndex = 0) : base(owner, SectionTypes.Midi, chipSeries, ruleTable, originalIndex)
        {
            this.ToneFile = toneFile;
            this.MaxAlignment = new BaseOption<int>(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
            this.MaxPadding = new BaseOption<int>(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
            // Padding is checked against the MIDI padding rule.
            this.Padding = new RuleOption_Section<int, Midi_Section>(0, true, ItemType.MidiSectionPadding, this, ruleTable);
        }

        #endregion

        #region Method

        internal override void ChangeRuleTable(ChipSeries chipSeries, RulesTable ruleTable)
        {
            // The base rebinds its own options first; then the MIDI limits are rebuilt for the new
            // chip.
            base.ChangeRuleTable(chipSeries, ruleTable);
            this.MaxAlignment = new BaseOption<int>(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
            this.MaxPadding = new BaseOption<int>(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
            this.Padding.ChangeRuleTable(ruleTable);
        }

        #endregion

        #region Normal options

        public override string Label => $"M{this.Index:D3}";
        /// <summary>
        /// The setter always raises "PlayTime", even for an unchanged value, because PlayTime reads
        /// this field.
        /// </summary>
        internal int MIDIPlayTime { private get => this._midiPlayTime; set { this._midiPlayTime = value; this.OnPropertyChanged("PlayTime"); } }
        /// <summary>
        /// Writes are ignored; play time changes only through MIDIPlayTime.
        /// </summary>
        public override long PlayTime { get => this.MIDIPlayTime; set { } }
        protected override ItemType PathItemType => ItemType.MidiSectionPath;
        public override string Path { get; set; }
        /// <summary>
        /// Reads and writes go to the ToneFile, so the flag lives there rather than in the section.
        /// </summary>
        public override bool IsVirtualPath { get => this.ToneFile.IsVirtualPath; set => this.ToneFile.IsVirtualPath = value; }
        public BaseOption<int> MaxAlignment { get; private set; }
        public RuleOption<int> Padding { get; private set; }
        public BaseOption<int> MaxPadding { get; private set; }

        #endregion
        UserDefinedSectionTypes IUserDefinedSection.SectionType => UserDefinedSectionTypes.Midi;
        public byte[] ResourceData => this.Record.Data;

        long IUserDefinedSection.RomSize
        {
            get => this.RomSize;
            // The long is narrowed to int before it is stored.
            set => this.RomSize = (int)value;
        }
    }
}
