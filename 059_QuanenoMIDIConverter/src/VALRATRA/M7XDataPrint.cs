/*
 * Turns converted MIDI events into packed 16-bit command words and sends them to one output
 * writer, together with a separator and readable comment lines. It is the visitor for the
 * converted event objects. Each Print...Event method reads its event's fields, then calls
 * PrintSeparator, PrintComment and PrintCode in that order. Every event's first word holds the low
 * 12 bits of its delta time. The constructor picks the writer: a text writer over a stream, or a
 * RawDataList whose words can be read back through M7XRawData or M7XRawDataInBytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.VALRATRA
{
    class M7XDataPrint : INY7MidiEventConvertData, IDisposable
    {
        /// <summary>
        /// Output target shared by every Print method; its concrete type decides whether the two
        /// raw-data properties return data or null.
        /// </summary>
        private readonly IPrintData _m7XWriter;
        /// <summary>
        /// Searched by PrintChangeInstrumentEvent. The empty initial lists remain only with the
        /// parameterless constructor, because the other constructors replace both lists with the
        /// caller's.
        /// </summary>
        private readonly List<IdbFileV2Patch> _instruments = new List<IdbFileV2Patch>();
        private readonly List<IdbFileV2Patch> _percussions = new List<IdbFileV2Patch>();

        /// <summary>
        /// Text mode: separators, comments and codes go to outStream, and both raw-data properties
        /// return null because the writer is not a RawDataList.
        /// </summary>
        public M7XDataPrint(Stream outStream, List<IdbFileV2Patch> insts, List<IdbFileV2Patch> pers)
        {
            _m7XWriter = new ConvertTextWriter(new StreamWriter(outStream));
            _instruments = insts;
            _percussions = pers;
        }

        /// <summary>
        /// Memory mode: the words from PrintCode gather in a RawDataList and can be read afterwards
        /// through M7XRawData or M7XRawDataInBytes.
        /// </summary>
        public M7XDataPrint(List<IdbFileV2Patch> insts, List<IdbFileV2Patch> pers)
        {
            this._instruments = insts;
            this._percussions = pers;
            _m7XWriter = new RawDataList();
        }

        /// <summary>
        /// Leaves the writer unset and keeps the empty patch lists; the null check in Dispose
        /// covers this case.
        /// </summary>
        public M7XDataPrint()
        { }

        public List<ushort> M7XRawData
        {
            get
            {
                // The as-cast yields null for the text writer, so in text mode the property
                // returns null rather than an empty list.
                RawDataList rawDataList = _m7XWriter as RawDataList;
                if (rawDataList != null)
                {
                    return _m7XWriter == null ? new List<ushort>() : rawDataList.DataList;
                }

                return null;
            }
        }

        /// <summary>
        /// Each word becomes two bytes through BitConverter, which follows the machine's byte
        /// order, so on a little-endian machine 0x1234 gives 0x34 then 0x12. A new list is built on
        /// every read, and the property returns null when the writer is not a RawDataList.
        /// </summary>
        public List<byte> M7XRawDataInBytes
        {
            get
            {
                RawDataList rawDataList = _m7XWriter as RawDataList;
                List<byte> byteList = new List<byte>();
                if (rawDataList != null)
                {
                    foreach (ushort code in rawDataList.DataList)
                    {
                        byteList.AddRange(BitConverter.GetBytes(code));
                    }
                    return byteList;
                }

                return null;
            }
        }

        public void Dispose()
        {
            if (_m7XWriter != null)
            {
                ((IDisposable)_m7XWriter).Dispose();
            }
        }

        /// <summary>
        /// Packs a note into four words: delta time, then octave/channel/type, then volume/pitch,
        /// then duration.
        /// </summary>
        public void PrintPlayNoteEvent(NoteOnEventData noteOnEvent)
        {
            ushort[] codes = new ushort[4];
            int deltaTime = (int)noteOnEvent.EventDeltaTime;
            // Note 60 gives 60/12-2 = 3, and the comment text prints octave+1, which is 4. Notes
            // below 24 give a negative octave, whose low four bits survive the 0xF00 mask, so -1
            // is stored as 0xF00.
            int octave = noteOnEvent.NoteOnEvent.NoteNumber / 12 - 2;
            int chIndex = IcChannelIndex(noteOnEvent.NoteOnEvent.Channel);
            int debugMode = (int)noteOnEvent.MidiEventConvertType;
            // Velocity is used as it is when linear velocity is set; otherwise it indexes
            // VelocityTab3 with the MIDI velocity 0-127.
            int volume = ConversionSettings.IsLinearVelocity ? noteOnEvent.NoteOnEvent.Velocity : VelocityTable.VelocityTab3[noteOnEvent.NoteOnEvent.Velocity];
            int pitch = PitchConvertTable.GetMappingPitch(noteOnEvent.NoteOnEvent.NoteNumber);
            int noteDuration = noteOnEvent.NoteDuration;

            PrintSeparator();
            PrintComment(string.Format("M:{0} B:{1} T:{2}",
                noteOnEvent.MidiLocation.Measure,
                noteOnEvent.MidiLocation.Beat,
                noteOnEvent.MidiLocation.Tick));
            PrintComment(string.Format("DeltaTime: {0} Pitch: {1}({2}) CH: {3} Type: {4} VOL: {5} Length: {6}",
                deltaTime,
                PitchConvertTable.GetPitchText(noteOnEvent.NoteOnEvent.NoteNumber) + (octave + 1),
                noteOnEvent.NoteOnEvent.NoteNumber,
                chIndex,
                noteOnEvent.MidiEventConvertType,
                volume,
                noteDuration));

            codes[0] = (ushort)((deltaTime & 0xFFF));
            // Bits 8-11 hold the octave, bits 4-7 the channel index and bits 0-3 the convert type,
            // so note 60 on MIDI channel 1 with type 2 gives 0x302.
            codes[1] = (ushort)(((octave << 8) & 0xF00) | ((chIndex << 4) & 0x0F0) | ((debugMode << 0) & 0x00F));
            // Volume fills bits 4-11, so anything above 255 loses its high bits, and the mapped
            // pitch keeps only 4 bits; volume 100 with pitch 5 gives 0x645.
            codes[2] = (ushort)(((volume << 4) & 0xFF0) | ((pitch << 0) & 0x00F));
            // Duration is cut to 12 bits, so 4100 is stored as 4.
            codes[3] = (ushort)((noteDuration & 0xFFF));

            PrintCode(codes);
        }

        public void PrintSetTempoCountEvent(TempoCountEventData tempoCountEvent)
        {
            ushort[] codes = new ushort[2];
            int deltaTime = (int)tempoCountEvent.EventDeltaTime;
            int tempo = tempoCountEvent.TempoCount;
            int debugMode = (int)tempoCountEvent.MidiEventConvertType;

            PrintSeparator();
            PrintComment(string.Format("DeltaTime: {0} Type: {1}",
                deltaTime,
                tempoCountEvent.MidiEventConvertType));

            codes[0] = (ushort)((deltaTime & 0xFFF));
            // The tempo count sits in bits 4-11 next to the type nibble, so only 0-255 survives;
            // 300 would be stored as 44.
            codes[1] = (ushort)(((tempo << 4) & 0xFF0) | ((debugMode << 0) & 0x00F));

            PrintCode(codes);
        }

        public void PrintSetEnvelopeBaseCountEvent(EnvelopeBaseEventData envelopeBaseEvent)
        {
            ushort[] codes = new ushort[2];
            int deltaTime = (int)envelopeBaseEvent.EventDeltaTime;
            int env = envelopeBaseEvent.EnvelopeCount;
            int debugMode = (int)envelopeBaseEvent.MidiEventConvertType;

            PrintSeparator();
            PrintComment(string.Format("DeltaTime: {0} Type: {1}",
                deltaTime,
                envelopeBaseEvent.MidiEventConvertType));

            codes[0] = (ushort)((deltaTime & 0xFFF));
            // Same layout as the tempo count: the envelope count in bits 4-11 and the type in bits
            // 0-3.
            codes[1] = (ushort)(((env << 4) & 0xFF0) | ((debugMode << 0) & 0x00F));

            PrintCode(codes);
        }

        public void PrintEndCodeEvent(EndCodeEventData endCodeEvent)
        {
            ushort[] codes = new ushort[2];
            int deltaTime = (int)endCodeEvent.EventDeltaTime;
            int debugMode = (int)endCodeEvent.MidiEventConvertType;

            PrintSeparator();
            PrintComment(string.Format("DeltaTime: {0} Type: {1}",
                deltaTime,
                endCodeEvent.MidiEventConvertType));

            codes[0] = (ushort)((deltaTime & 0xFFF));
            // The end code carries no value, so its second word holds only the type nibble.
            codes[1] = (ushort)(((debugMode << 0) & 0x00F));

            PrintCode(codes);
        }

        /// <summary>
        /// ロングデルタタイム
        /// </summary>
        /// <param name="longDeltaTimeEvent"></param>
        public void PrintLongDeltaTimeEvent(LongDeltaTimeEventData longDeltaTimeEvent)
        {
            ushort[] codes = new ushort[2];
            int deltaTime = (int)longDeltaTimeEvent.EventDeltaTime;
            int debugMode = (int)longDeltaTimeEvent.MidiEventConvertType;
            int longDelta = longDeltaTimeEvent.LongDeltaTime;

            PrintSeparator();
            PrintComment(string.Format("DeltaTime: {0} Type: {1} Value: {2}",
                deltaTime,
                longDeltaTimeEvent.MidiEventConvertType,
                longDelta));

            codes[0] = (ushort)((deltaTime & 0xFFF));
            // Only four bits of the long delta fit, in bits 4-7, with bits 8-11 left zero. A value
            // of 3 gives 0x30 plus the type, while 17 keeps only 1.
            codes[1] = (ushort)(((longDelta << 4) & 0x00F0) | ((debugMode << 0) & 0x000F));

            PrintCode(codes);
        }

        public void PrintPitchBendEvent(PitchBendEventData pitchBendEvent)
        {
            ushort[] codes = new ushort[3];
            int deltaTime = (int)pitchBendEvent.EventDeltaTime;
            int chIndex = IcChannelIndex(pitchBendEvent.PitchWheelChangeEvent.Channel);
            int debugMode = (int)pitchBendEvent.MidiEventConvertType;
            int convertWheelPitch = pitchBendEvent.ConvertPitchWheelIndex;

            PrintSeparator();
            // The comment shows the bend as a signed offset from PitchWheelZeroValue, while the
            // code word stores the precomputed ConvertPitchWheelIndex cut to 8 bits.
            PrintComment(string.Format("DeltaTime: {0} CH: {1} Type: {2} Value: {3}",
                deltaTime,
                chIndex,
                pitchBendEvent.MidiEventConvertType,
                pitchBendEvent.PitchWheelChangeEvent.Pitch - ConversionSettings.PitchWheelZeroValue));

            codes[0] = (ushort)((deltaTime & 0xFFF));
            codes[1] = (ushort)(((chIndex << 4) & 0xF0) | ((debugMode << 0) & 0x0F));
            codes[2] = (ushort)((convertWheelPitch & 0xFF));

            PrintCode(codes);
        }

        public void PrintChangeInstrumentEvent(PatchChangeEventData patchChangeEvent)
        {
            ushort[] codes = new ushort[3];
            int deltaTime = (int)patchChangeEvent.EventDeltaTime;
            int chIndex = IcChannelIndex(patchChangeEvent.PatchChangeEvent.Channel);
            int debugMode = (int)patchChangeEvent.MidiEventConvertType;
            int instrumentId = patchChangeEvent.PatchChangeEvent.Patch; 
            int instIndex;

            // The raw MIDI channel, before the minus-one shift, decides whether the percussion
            // list or the instrument list is searched.
            if (patchChangeEvent.PatchChangeEvent.Channel == Constants.PercussionChannel)
            {
                // Find returns the first patch with that Id, and IndexOf gives its position. With
                // no match, Find returns null, which IndexOf reports as -1 unless the list holds
                // null entries; the 0xFF mask then stores it as 0xFF.
                instIndex = _percussions.IndexOf(_percussions.Find(x => x.Id == instrumentId));
            }
            else
            {
                instIndex = _instruments.IndexOf(_instruments.Find(x => x.Id == instrumentId));
            }

            PrintSeparator();
            PrintComment(string.Format("DeltaTime: {0} CH: {1} Type: {2} instrument: {3}",
                deltaTime,
                chIndex,
                patchChangeEvent.MidiEventConvertType,
                instrumentId));

            codes[0] = (ushort)((deltaTime & 0xFFF));
            codes[1] = (ushort)(((chIndex << 4) & 0xF0) | ((debugMode << 0) & 0x0F));
            // The word holds the patch's position in the chosen list, not the MIDI program number
            // shown in the comment.
            codes[2] = (ushort)((instIndex & 0xFF));

            PrintCode(codes);
        }

        public void PrintUserDefMidiEvent(UserDefMidiEventData userDefMidiEvent)
        {
            ushort[] codes = new ushort[2];
            int deltaTime = (int)userDefMidiEvent.EventDeltaTime;
            int debugMode = (int)userDefMidiEvent.MidiEventConvertType;
            int markerNum = userDefMidiEvent.InsertMarker.Number;

            PrintSeparator();
            PrintComment(string.Format("DeltaTime: {0} Type: {1} Value: {2}",
                deltaTime,
                userDefMidiEvent.MidiEventConvertType,
                markerNum));

            codes[0] = (ushort)((deltaTime & 0xFFF));
            // The marker number fills bits 4-11, so numbers above 255 keep only their low 8 bits.
            codes[1] = (ushort)(((markerNum << 4) & 0xFF0) | ((debugMode << 0) & 0x00F));

            PrintCode(codes);
        }

        /// <summary>
        /// チャンネルボリューム設定
        /// </summary>
        /// <param name="channelVolumeEvent"></param>
        public void PrintSetChannelVolumeEvent(ChannelVolumeEventData channelVolumeEvent)
        {
            ushort[] codes = new ushort[3];
            int deltaTime = (int)channelVolumeEvent.EventDeltaTime;
            int chIndex = IcChannelIndex(channelVolumeEvent.ControlChangeEvent.Channel);
            int debugMode = (int)channelVolumeEvent.MidiEventConvertType;
            int volume = channelVolumeEvent.ControlChangeEvent.ControllerValue;

            PrintSeparator();
            PrintComment(string.Format("DeltaTime: {0} CH: {1} Type: {2} Volume: {3}",
                deltaTime,
                chIndex,
                channelVolumeEvent.MidiEventConvertType,
                volume));

            codes[0] = (ushort)((deltaTime & 0xFFF));
            codes[1] = (ushort)(((chIndex << 4) & 0xF0) | ((debugMode << 0) & 0x0F));
            // A MIDI controller value is 0-127, so the 8-bit mask keeps it whole.
            codes[2] = (ushort)((volume & 0xFF));

            PrintCode(codes);
        }

        /// <summary>
        /// 現在のテンポ設定
        /// </summary>
        /// <param name="currentTempoEvent"></param>
        public void PrintCurrentTempoEvent(CurrentTempoEventData currentTempoEvent)
        {
            ushort[] codes = new ushort[2];
            int deltaTime = (int)currentTempoEvent.EventDeltaTime;
            int debugMode = (int)currentTempoEvent.MidiEventConvertType;
            // Math.Round uses banker's rounding by default, so 120.5 becomes 120 and 121.5 becomes
            // 122. The result then fills bits 4-11, keeping 0-255.
            int tempo = (int)Math.Round(currentTempoEvent.MIDITempoEvent.Tempo);

            PrintSeparator();
            PrintComment(string.Format("DeltaTime: {0} Type: {1} Tempo: {2}",
                deltaTime,
                currentTempoEvent.MidiEventConvertType,
                tempo));

            codes[0] = (ushort)((deltaTime & 0xFFF));
            codes[1] = (ushort)(((tempo << 4) & 0xFF0) | ((debugMode << 0) & 0x00F));

            PrintCode(codes);
        }

        public void PrintVibratoEvent(VibratoEventData vibratoEvent)
        {
            ushort[] codes = new ushort[2];
            int deltaTime = (int)vibratoEvent.EventDeltaTime;
            int chIndex = IcChannelIndex(vibratoEvent.ControlChangeEvent.Channel);
            int debugMode = (int)vibratoEvent.MidiEventConvertType;
            int convertVibIndex = vibratoEvent.ConvertVibratoIndex;

            PrintSeparator();
            PrintComment(string.Format("DeltaTime: {0} CH: {1} Type: {2} Value: {3}",
                deltaTime,
                chIndex,
                vibratoEvent.MidiEventConvertType,
                vibratoEvent.ControlChangeEvent.ControllerValue));

            codes[0] = (ushort)((deltaTime & 0xFFF));
            // Unlike the other channel events there is no third word: the converted vibrato index
            // takes bits 8-11 beside channel and type. The comment shows the raw controller value
            // instead.
            codes[1] = (ushort)(((convertVibIndex << 8) & 0xF00) | ((chIndex << 4) & 0x0F0) | ((debugMode << 0) & 0x00F));

            PrintCode(codes);
        }

        /// <summary>
        /// The three output hooks are virtual, so a subclass can redirect or suppress output while
        /// keeping the packing done above.
        /// </summary>
        public virtual void PrintSeparator()
        {
            _m7XWriter.PrintSeparator();
        }

        public virtual void PrintComment(string comments)
        {
            _m7XWriter.PrintComment(comments, true);
        }

        public virtual void PrintCode(params ushort[] codes)
        {
            _m7XWriter.PrintCode(codes);
        }

        // IC番号は0始まりなので-１する
        private static int IcChannelIndex(int channel)
        {
            // NAudio numbers channels 1-16, so the results 0-15 fit the four-bit channel fields;
            // channel 10 becomes 9.
            return channel - 1;
        }
    }
}
