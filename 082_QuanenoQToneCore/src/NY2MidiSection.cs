/*
 * Holds one MIDI section's conversion result: the EV and OTP encoded buffers, the source samples,
 * the MIDI tempo, the source duration and the converter's output messages per key, all replaced
 * together by ModifyEncodeData. MidiTime is derived from these values and the chosen PlayTempo. It
 * is re-announced whenever the tempo option changes, the file is reloaded or new encode data
 * arrives, so bound views refresh without further calls.
 */
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Collection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.QTone.Core
{
    public class NY2MidiSection : AbstractFileSection
    {
        private int _midiTempo;

        protected override ItemType SectionPathType => ItemType.MidiSectionPath;

        /// <summary>
        /// Holds only the Message text of each converter message, grouped under the same byte key
        /// as the converter output.
        /// </summary>
        public Dictionary<byte, List<string>> OutputSignalMessage { get; } = new Dictionary<byte, List<string>>();

        public NY2MidiSection(ChipSeries series, ObservableCollection<NY2Section> owner, RulesTable ruleTable, bool ruleEnable = true) : base(series, owner, ruleTable, ruleEnable)
        {
            PlayTempo = new ListRuleOption_Section<Core.PlayTempo>(Core.PlayTempo.F117, true, series, ItemType.SectionPlayTempo, this, ruleTable, ruleEnable);
            PlayTempo.ValueChanged += PlayTempo_ValueChanged;
        }

        public int MidiTempo
        {
            get { return _midiTempo; }
            internal set
            {
                if (_midiTempo != value)
                {
                    _midiTempo = value;
                    OnPropertyChanged(nameof(MidiTempo));
                }
            }
        }

        public ListRuleOption_Section<PlayTempo> PlayTempo { get; set; }
        /// <summary>
        /// Three-digit index with a T prefix: index 7 gives "T007", and a section missing from its
        /// owner (index -1) gives "T-001".
        /// </summary>
        public override string Label => string.Format("T{0:D3}", Index);
        public override SectionType SectionType => SectionType.Midi;
        public override string ToString()
        {
            return "Path=" + FileName;
        }

        internal override void Reload(System.DateTime lastWriterTime)
        {
            LastWriteTime = lastWriterTime;
            OnPropertyChanged(nameof(MidiTime));
            OnPropertyChanged(nameof(MidiTempo));
        }

        /// <summary>
        /// Overwrites every encoding result at once. MidiTempo is announced again after the setter
        /// because the setter stays silent when the tempo is unchanged.
        /// </summary>
        internal void ModifyEncodeData(byte[] evBuffer, byte[] otpBuffer, short[] sourceData, int tenpo,
            long midiTime, int alignmentAddressCount,
            Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage)
        {
            EncodeData_EV = evBuffer;
            EncodeData_OTP = otpBuffer;
            SourceData = sourceData;
            MidiTempo = tenpo;
            SourceMidiTime = midiTime;
            BaseMute = alignmentAddressCount;
            // Cleared first, because Add throws on a key left over from a previous encode.
            OutputSignalMessage.Clear();
            foreach (var item in outputSignalMessage)
            {
                OutputSignalMessage.Add(item.Key, item.Value.Select(message => message.Message).ToList());
            }
            OnPropertyChanged(nameof(MidiTempo));
            OnPropertyChanged(nameof(FileName));
            OnPropertyChanged(nameof(MidiTime));
        }

        private void PlayTempo_ValueChanged(PlayTempo oldValue, PlayTempo newValue)
        {
            OnPropertyChanged(nameof(MidiTime));
        }
        
        internal long SourceMidiTime { get; private set; }

        /// <summary>
        /// Scales the source duration by MidiTempo over the play tempo's numeric value. For
        /// example, 1000 with a tempo value of 100 and MidiTempo 120 gives 1000 / 100 * 120 = 1200.
        /// A MidiTempo of 0 short-circuits to 0, and the cast truncates any fraction.
        /// </summary>
        public long MidiTime => MidiTempo == 0 ? 0 : (long)((double)SourceMidiTime / (int)PlayTempo.Value * MidiTempo);

        internal MelodyEncodingConfigure Configure { get; set; }
    }
}
