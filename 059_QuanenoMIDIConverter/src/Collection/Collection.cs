/*
 * Maps each chip family to a table that gives an integer code for each kind of MIDI event
 * conversion. Each top-level class is a dictionary from family to table, and its constructor fills
 * it completely using nested dictionary subclasses that assign their codes in their own
 * constructors. MidiEventCollection holds five families, ToneEventCollection holds only IxbeZo,
 * and NY7V2MidiEventCollection holds only VALRATRA with 16-bit codes. Reading a family or event
 * type that was never assigned through the Dictionary indexer throws KeyNotFoundException, so
 * callers that are unsure whether an entry exists should use TryGetValue or ContainsKey.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Collection
{
    /// <summary>
    /// MIDIイベント変換区分の一覧
    /// </summary>
    class MidiEventCollection : Dictionary<ChipFamily, Dictionary<MidiEventConvertType, int>>
    {
        /// <summary>
        /// 初期化
        /// </summary>
        internal MidiEventCollection()
        {
            // Each family gets a fresh nested table. Indexer assignment overwrites an existing key
            // instead of throwing, so a repeated key would silently keep the last value.
            this[ChipFamily.IxbeZo] = new IxbeZoMidiEventCollection();
            this[ChipFamily.NY6] = new NY6MidiEventCollection();
            // The VALRATRA entry is filled from the NY7MidiEventCollection table.
            this[ChipFamily.VALRATRA] = new NY7MidiEventCollection();
            this[ChipFamily.TELTENIX] = new TELTENIXMidiEventCollection();
            this[ChipFamily.NX1] = new NX1MidiEventCollection();
        }

        /// <summary>
        /// IxbeZo has eleven entries with contiguous codes 0 through 10. It is the only table in
        /// this class that has ShortMarker.
        /// </summary>
        class IxbeZoMidiEventCollection : Dictionary<MidiEventConvertType, int>
        {
            internal IxbeZoMidiEventCollection()
            {
                this[MidiEventConvertType.NoteOn] = 0;
                this[MidiEventConvertType.NoteOff] = 1;
                this[MidiEventConvertType.DeltaTime] = 2;
                this[MidiEventConvertType.LongDeltaTime] = 3;
                this[MidiEventConvertType.EndCode] = 4;
                this[MidiEventConvertType.ChangeInstrument] = 5;
                this[MidiEventConvertType.ChannelVolume] = 6;
                this[MidiEventConvertType.PitchBend] = 7;
                this[MidiEventConvertType.Marker] = 8;
                this[MidiEventConvertType.CurrentTempo] = 9;
                this[MidiEventConvertType.ShortMarker] = 10;
            }
        }
        /// <summary>
        /// NY6 has ten entries. Code 7 is not assigned, PitchBend takes 10, and ShortMarker is
        /// absent, so looking up ShortMarker for NY6 throws.
        /// </summary>
        class NY6MidiEventCollection : Dictionary<MidiEventConvertType, int>
        {
            internal NY6MidiEventCollection()
            {
                this[MidiEventConvertType.NoteOn] = 0;
                this[MidiEventConvertType.NoteOff] = 1;
                this[MidiEventConvertType.DeltaTime] = 2;
                this[MidiEventConvertType.LongDeltaTime] = 3;
                this[MidiEventConvertType.EndCode] = 4;
                this[MidiEventConvertType.ChangeInstrument] = 5;
                this[MidiEventConvertType.ChannelVolume] = 6;
                this[MidiEventConvertType.PitchBend] = 10;
                this[MidiEventConvertType.Marker] = 8;
                this[MidiEventConvertType.CurrentTempo] = 9;
            }
        }
        /// <summary>
        /// This table uses PlayNote and has no separate NoteOn or NoteOff entries. Its eleven codes
        /// run from 0 to 10, and it adds SetTempoCount, SetEnvelopeBaseCount, UserDefMidiEvent and
        /// Vibrato.
        /// </summary>
        class NY7MidiEventCollection : Dictionary<MidiEventConvertType, int>
        {
            internal NY7MidiEventCollection()
            {
                this[MidiEventConvertType.PlayNote] = 0;
                this[MidiEventConvertType.SetTempoCount] = 1;
                this[MidiEventConvertType.SetEnvelopeBaseCount] = 2;
                this[MidiEventConvertType.EndCode] = 3;
                this[MidiEventConvertType.LongDeltaTime] = 4;
                this[MidiEventConvertType.PitchBend] = 5;
                this[MidiEventConvertType.ChangeInstrument] = 6;
                this[MidiEventConvertType.UserDefMidiEvent] = 7;
                this[MidiEventConvertType.ChannelVolume] = 8;
                this[MidiEventConvertType.CurrentTempo] = 9;
                this[MidiEventConvertType.Vibrato] = 10;
            }
        }
        /// <summary>
        /// TELTENIX uses its own set of event kinds with codes 0 through 7. It has no EndCode,
        /// NoteOn or ChannelVolume entry.
        /// </summary>
        class TELTENIXMidiEventCollection : Dictionary<MidiEventConvertType, int>
        {
            internal TELTENIXMidiEventCollection()
            {
                this[MidiEventConvertType.Stop] = 0;
                this[MidiEventConvertType.Beat] = 1;
                this[MidiEventConvertType.TonePitch] = 2;
                this[MidiEventConvertType.ChangeEnvelope] = 3;
                this[MidiEventConvertType.EnvelopeCount] = 4;
                this[MidiEventConvertType.Marker] = 5;
                this[MidiEventConvertType.VoiceMelody] = 6;
                this[MidiEventConvertType.ToneType] = 7;
            }
        }
        /// <summary>
        /// NX1 leaves codes 1 and 2 unassigned, and it has no NoteOff or DeltaTime entry.
        /// InitialData is 0xFF (255), which lies far outside the 0 to 10 range of the other
        /// entries.
        /// </summary>
        class NX1MidiEventCollection : Dictionary<MidiEventConvertType, int>
        {
            internal NX1MidiEventCollection()
            {
                this[MidiEventConvertType.NoteOn] = 0;
                this[MidiEventConvertType.ChannelVolume] = 3;
                this[MidiEventConvertType.PitchBend] = 4;
                this[MidiEventConvertType.Vibrato] = 5;
                this[MidiEventConvertType.CurrentTempo] = 6;
                this[MidiEventConvertType.EndCode] = 7;
                this[MidiEventConvertType.ChangeInstrument] = 8;
                this[MidiEventConvertType.Pan] = 9;
                this[MidiEventConvertType.Marker] = 10;
                this[MidiEventConvertType.InitialData] = 0xFF;
            }
        }
    }
    /// <summary>
    /// Only IxbeZo has tone event codes; other chips have no entry.
    /// </summary>
    class ToneEventCollection : Dictionary<ChipFamily, Dictionary<MidiEventConvertType, int>>
    {
        /// <summary>
        /// Only IxbeZo is added, so reading any other family through the indexer throws.
        /// </summary>
        internal ToneEventCollection()
        {
            this[ChipFamily.IxbeZo] = new IxbeZoToneEventCollection();
        }
        /// <summary>
        /// Tone codes are sparse and unordered by event kind. For example, NoteOn is 0,
        /// VoiceMelodyVolume is 13, NoteOff is 24 and ShortMarker is 56, and 62 is left unassigned
        /// between ChangeInstrument (61) and EndCode (63).
        /// </summary>
        class IxbeZoToneEventCollection : Dictionary<MidiEventConvertType, int>
        {
            internal IxbeZoToneEventCollection()
            {
                this[MidiEventConvertType.NoteOn] = 0;
                this[MidiEventConvertType.NoteOnExt] = 1;
                this[MidiEventConvertType.DeltaTime] = 2;
                this[MidiEventConvertType.NoteOff] = 24;
                this[MidiEventConvertType.ChannelVolume] = 25;
                this[MidiEventConvertType.VoiceMelodyVolume] = 13;
                this[MidiEventConvertType.ShortMarker] = 56;
                this[MidiEventConvertType.Marker] = 57;
                this[MidiEventConvertType.LongDeltaTime] = 58;
                this[MidiEventConvertType.CurrentTempo] = 59;
                this[MidiEventConvertType.VoiceMelody] = 60;
                this[MidiEventConvertType.ChangeInstrument] = 61;
                this[MidiEventConvertType.EndCode] = 63;
            }
        }
    }
    class NY7V2MidiEventCollection : Dictionary<ChipFamily, Dictionary<MidiEventConvertType, int>>
    {
        /// <summary>
        /// Inside this class, the name MidiEventCollection resolves to the nested class declared
        /// below and not to the top-level class of the same name. The constructor therefore stores
        /// the 16-bit table.
        /// </summary>
        internal NY7V2MidiEventCollection()
        {
            // VALRATRA codes of this set are 16-bit; several occupy the high byte alone, e.g. Marker is
            // 0x0a00.
            this[ChipFamily.VALRATRA] = new MidiEventCollection();
        }
        class MidiEventCollection : Dictionary<MidiEventConvertType, int>
        {
            internal MidiEventCollection()
            {
                // Entries that share the high byte 0x0c differ only in the low byte. For example,
                // 0x0c05 >> 8 is 0x0c and 0x0c05 & 0xFF is 5, which places PitchBend fifth after
                // DeltaTimeHigh's 0x0c00.
                this[MidiEventConvertType.NoteOnWithoutVelocity] = 0x0000;
                this[MidiEventConvertType.NoteOn] = 0x0800;
                this[MidiEventConvertType.Vibrato] = 0x0900;
                this[MidiEventConvertType.Marker] = 0x0a00;
                this[MidiEventConvertType.DeltaTimeLow] = 0x0b00;
                this[MidiEventConvertType.DeltaTimeHigh] = 0x0c00;
                this[MidiEventConvertType.NoteOff] = 0x0c01;
                this[MidiEventConvertType.EndCode] = 0x0c02;
                this[MidiEventConvertType.ChannelVolume] = 0x0c03;
                this[MidiEventConvertType.ChangeInstrument] = 0x0c04;
                this[MidiEventConvertType.PitchBend] = 0x0c05;
                this[MidiEventConvertType.SetTempoCount] = 0x0c06;
                this[MidiEventConvertType.SetEnvelopeBaseCount] = 0x0c07;
                this[MidiEventConvertType.CurrentTempo] = 0x0c08;
            }
        }
    }
}
