/*
 * Encodes converted NY6 events into packed 16-bit code words, with one Print method for each event
 * kind, reached as the visitor target of INY6MidiEventConvertData. Each Print method first emits a
 * separator, then a readable comment, then its code words. All three go through the virtual
 * PrintSeparator, PrintComment and PrintCode hooks, which forward to one IPrintData writer. The
 * constructor picks that writer: text written to a stream, or an in-memory RawDataList whose words
 * M6XRawData and M6XRawDataInBytes expose. Subclasses can override the hooks to handle the words
 * differently, as the length counter does. Patch change events store a patch's position in the
 * instrument or percussion list passed in at construction.
 */
namespace Quaneno.MIDIConverter.NY6
{
    using Quaneno.Audio.Midi;
    using NAudio.Midi;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using Quaneno.Audio.Idb2;

    /// <summary>
    /// NY6 M6X File Output
    /// </summary>
    internal class M6XDataPrint : INY6MidiEventConvertData, IDisposable
    {
        /// <summary>
        /// Instruments list
        /// </summary>
        readonly List<IdbFileV2Patch> _instruments = new List<IdbFileV2Patch>();
        /// <summary>
        /// Percussions list
        /// </summary>
        readonly List<IdbFileV2Patch> _percussions = new List<IdbFileV2Patch>();
        /// <summary>
        /// M6X File writer
        /// </summary>
        readonly IPrintData _m6XWriter;

        /// <summary>
        /// Initializes a new instance of the M6XDataPrint.
        /// </summary>
        /// <param name="outStream">Output stream</param>
        /// <param name="insts">Instruments list</param>
        /// <param name="pers">Percussions list</param>
        public M6XDataPrint(Stream outStream,
                                 List<IdbFileV2Patch> insts,
                                 List<IdbFileV2Patch> pers)
        {
            // Output goes out as text through ConvertTextWriter, so M6XRawData and
            // M6XRawDataInBytes return null for an instance built this way.
            _m6XWriter = new ConvertTextWriter(new StreamWriter(outStream));

            // The given lists replace the empty ones from the field initializers, and the fields
            // refer to the caller's list objects rather than to copies made here.
            this._instruments = insts;
            this._percussions = pers;
        }

        /// <summary>
        /// Initializes a new instance of the M6XDataPrint.
        /// </summary>
        /// <param name="insts">Instruments list</param>
        /// <param name="pers">Percussions list</param>
        public M6XDataPrint(List<IdbFileV2Patch> insts,
                                 List<IdbFileV2Patch> pers)
        {
            this._instruments = insts;
            this._percussions = pers;
            // With the in-memory writer, the encoded words can be read back through M6XRawData
            // after the Print calls.
            this._m6XWriter = new RawDataList();
        }


        /// <summary>
        /// Leaves the writer null and keeps the empty patch lists, so the base hooks would throw
        /// NullReferenceException on first use; only subclasses that override all three hooks, such
        /// as M6XDataLength, can use this.
        /// </summary>
        public M6XDataPrint()
        {
        }

        /// <summary>
        /// M6X raw data
        /// </summary>
        public List<ushort> M6XRawData
        {
            get
            {
                // The cast yields null when the writer is the text writer, so raw data is only
                // available in memory mode.
                var rawWriter = this._m6XWriter as RawDataList;
                if (rawWriter != null)
                {
                    if (this._m6XWriter == null)
                    {
                        return new List<ushort>();
                    }
                    else
                    {
                        return rawWriter.DataList;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Flattens the words into bytes, two per word, matching the two bytes per word that
        /// M6XDataLength counts.
        /// </summary>
        public List<byte> M6XRawDataInBytes
        {
            get
            {
                var rawWriter = this._m6XWriter as RawDataList;
                var ret = new List<byte>();
                if (rawWriter != null)
                {
                    foreach (var d in rawWriter.DataList)
                    {
                        // BitConverter uses the platform byte order, so on a little-endian machine
                        // 0x0123 becomes 0x23 then 0x01.
                        ret.AddRange(BitConverter.GetBytes(d));
                    }
                    return ret;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Exit processing.
        /// </summary>
        public void Dispose()
        {
            // The null check covers the parameterless constructor; otherwise the writer must
            // implement IDisposable, or the explicit cast throws InvalidCastException.
            if (this._m6XWriter != null)
            {
                ((IDisposable)this._m6XWriter).Dispose();
            }
        }

        /// <summary>
        /// Output file process of Note on event data
        /// </summary>
        /// <param name="noteOnEvent">Note on event data</param>
        public void PrintNoteOnEvent(NoteOnEventData noteOnEvent)
        {
            var code = new ushort[2];
            // Octave index counts from note 24, so note 60 gives 60 / 12 - 2 = 3.
            var anOctIndex = GetOctaveIndex(noteOnEvent.NoteOnEvent.NoteNumber);
            var idChannel = IcChannelIndex(noteOnEvent.NoteOnEvent.RemappingChannel);
            var realChannel = noteOnEvent.NoteOnEvent.Channel;
            var convertType = (int)noteOnEvent.MidiEventConvertType;
            // Halving fits MIDI velocity 0 to 127 into the 6-bit field of the second word; 127
            // becomes 63.
            var velocity = noteOnEvent.NoteOnEvent.Velocity / 2;
            var getNotePitch = PitchConvertTable.GetMappingPitch(noteOnEvent.NoteOnEvent.NoteNumber);

            this.PrintSeparator();
            this.PrintComment(
                string.Format(
                    @"M:{0} B:{1} T:{2}",
                    noteOnEvent.MidiLocation.Measure,
                    noteOnEvent.MidiLocation.Beat,
                    noteOnEvent.MidiLocation.Tick));
            this.PrintComment(
                string.Format(
                    @"Type: {0} Pitch: {1}({2}) Firmware CH: {3} Velocity: {4} Real CH: {5}",
                    noteOnEvent.MidiEventConvertType,
                    PitchConvertTable.GetPitchText(noteOnEvent.NoteOnEvent.NoteNumber) + (anOctIndex + 1),
                    noteOnEvent.NoteOnEvent.NoteNumber,
                    idChannel,
                    noteOnEvent.NoteOnEvent.Velocity,
                    realChannel));

            // First word layout is octave in bits 7 to 9, firmware channel in bits 4 to 6 and
            // event type in bits 0 to 3. For example, octave 3 and channel 2 give 0x180 | 0x20 =
            // 0x1A0, ORed with the type. Values outside a field are cut by its mask, so octave -1
            // becomes 7.
            code[0] = (ushort)(((anOctIndex << 7) & 0x380) | ((idChannel << 4) & 0x70) | (convertType & 0x0F));
            // Halved velocity goes in bits 4 to 9 and the mapped pitch in bits 0 to 3; velocity
            // 100 becomes 50, and with pitch 5 the word is 0x320 | 5 = 0x325.
            code[1] = (ushort)(((velocity << 4) & 0x3F0) | (getNotePitch & 0x0F));

            this.PrintCode(code);
        }

        /// <summary>
        /// Output file process of Note off event data
        /// </summary>
        /// <param name="noteOffEvent">Note off event data</param>
        public void PrintNoteOffEvent(NoteOffEventData noteOffEvent)
        {
            var code = new ushort[2];
            var idChannel = IcChannelIndex(noteOffEvent.NoteOffEvent.RemappingChannel);
            var realChannel = noteOffEvent.NoteOffEvent.Channel;
            var anOctIndex = GetOctaveIndex(noteOffEvent.NoteOffEvent.NoteNumber);
            var getNotePitch = PitchConvertTable.GetMappingPitch(noteOffEvent.NoteOffEvent.NoteNumber);
            var convertType = (int)noteOffEvent.MidiEventConvertType;

            this.PrintSeparator();
            this.PrintComment(
                string.Format(
                    @"Type: {0} Pitch: {1}({2}) Firmware CH: {3} Real CH: {4}",
                    noteOffEvent.MidiEventConvertType,
                    PitchConvertTable.GetPitchText(noteOffEvent.NoteOffEvent.NoteNumber) + (anOctIndex + 1),
                    noteOffEvent.NoteOffEvent.NoteNumber,
                    idChannel,
                    realChannel));
            // Uses the same first-word layout as note on, so octave, channel and type sit in the
            // same bits.
            code[0] = (ushort)(((anOctIndex << 7) & 0x380) | ((idChannel << 4) & 0x70) | (convertType & 0x0F));
            // The second word carries only the pitch nibble, because note off has no velocity
            // field.
            code[1] = (ushort)(getNotePitch & 0x0F);
            this.PrintCode(code);
        }

        /// <summary>
        /// Output file process of Delta time event data
        /// </summary>
        /// <param name="deltaTimeEvent">Delta time event data</param>
        public void PrintDeltaTimeEvnet(DeltaTimeEventData deltaTimeEvent)
        {
            var code = new ushort[1];
            var deltaTime = deltaTimeEvent.DeltaTime;
            var convertType = (int)deltaTimeEvent.MidiEventConvertType;

            this.PrintSeparator();
            this.PrintComment(
                string.Format(
                    @"Type: {0} Delta Time: {1}",
                    deltaTimeEvent.MidiEventConvertType,
                    deltaTime));

            // A short delta fits in 6 bits (bits 4 to 9), which matches the limit of 63 that
            // AppendDeltaTimeEvent uses for short deltas. For example, delta 40 gives 0x280 ORed
            // with the type.
            code[0] = (ushort)(((deltaTime << 4) & 0x3F0) | (convertType & 0x0F));
            this.PrintCode(code);
        }

        /// <summary>
        /// Output file process of Long Delta time event data
        /// </summary>
        /// <param name="longDeltaTimeEvent">Long Delta time event data</param>
        public void PrintLongDeltaTimeEvent(LongDeltaTimeEventData longDeltaTimeEvent)
        {
            var code = new ushort[2];
            var longDeltaTime = longDeltaTimeEvent.LongDeltaTime;
            var convertType = (int)longDeltaTimeEvent.MidiEventConvertType;

            this.PrintSeparator();
            this.PrintComment(
                string.Format(
                    @"Type: {0} Long Delta Time: {1}",
                    longDeltaTimeEvent.MidiEventConvertType,
                    longDeltaTime));
            // Splits an 11-bit delta across two words: bits 4 to 10 go to the second word as 7
            // bits, and the low 4 bits go to bits 4 to 7 of the first word. For example, 100
            // (0x64) gives 0x40 | type and 0x06, and 2047 gives 0xF0 | type and 0x7F. Bits above
            // 2047 are dropped, which is why AppendDeltaTimeEvent cuts longer delays into chunks
            // of 2047.
            int extraData = (longDeltaTime &  2032/*0x7f0*/) >> 4;
            int deltaTimeMSB = longDeltaTime & 15/*0x0F*/;
            code[0] = (ushort)(((deltaTimeMSB << 4) & 0xF0) | (convertType & 0x0F));
            code[1] = (ushort)((extraData) & 0x7F);

            this.PrintCode(code);
        }

        /// <summary>
        /// Output file process of End code event data
        /// </summary>
        /// <param name="endCodeEvent">End code event data</param>
        public void PrintEndCodeEvent(EndCodeEventData endCodeEvent)
        {
            var code = new ushort[1];
            var convertType = (int)endCodeEvent.MidiEventConvertType;

            this.PrintSeparator();
            this.PrintComment(
                string.Format(
                    @"Type: {0}",
                    endCodeEvent.MidiEventConvertType));
            // The end code is a single word holding only the event type.
            code[0] = (ushort)(convertType & 0x0F);
            this.PrintCode(code);
        }

        /// <summary>
        /// Output file process of PatchChange event data
        /// </summary>
        /// <param name="patchChangeEvent">Patch change event data</param>
        public void PrintProgramChangeEvent(PatchChangeEventData patchChangeEvent)
        {
            var code = new ushort[2];
            var idChannel = IcChannelIndex(patchChangeEvent.PatchChangeEvent.RemappingChannel);
            var realChannel = patchChangeEvent.PatchChangeEvent.Channel;
            var convertType = (int)patchChangeEvent.MidiEventConvertType;
            var instrumentId = patchChangeEvent.PatchChangeEvent.Patch;
            int areaProgramNo;
            // The choice of list uses the real MIDI channel, not the remapped one.
            if (patchChangeEvent.PatchChangeEvent.Channel == Constants.PercussionChannel)
            {
                // Percussion
                areaProgramNo = _percussions.IndexOf(_percussions.Find(x => instrumentId == x.Id));
            }
            else
            {
                // Instruments
                areaProgramNo = _instruments.IndexOf(_instruments.Find(x => instrumentId == x.Id));
            }

            this.PrintSeparator();
            this.PrintComment(
                string.Format(
                    @"Type: {0} Firmware CH: {1} instrument: {2} Real CH: {3}",
                    patchChangeEvent.MidiEventConvertType,
                    idChannel,
                    instrumentId,
                    realChannel));
            // Program change has no octave field, so bits 7 to 9 stay zero.
            code[0] = (ushort)(((idChannel << 4) & 0x70) | (convertType & 0x0F));
            // Only the low byte of the list index is kept, so indexes from 0 to 255 are stored as
            // they are.
            code[1] = (ushort)(areaProgramNo & 0xFF);
            this.PrintCode(code);
        }

        /// <summary>
        /// Output file process of ChannelVolume event data
        /// </summary>
        /// <param name="channelVolumeEvent">Channel volume event data</param>
        public void PrintChannelVolumeEvent(ChannelVolumeEventData channelVolumeEvent)
        {
            var code = new ushort[2];
            var realChannel = channelVolumeEvent.ControlChangeEvent.Channel;
            // The percussion channel keeps its real channel, which IcChannelIndex maps to firmware
            // channel 7; all other channels use the remapped channel.
            var idChannel = realChannel == Constants.PercussionChannel
                                ? IcChannelIndex(realChannel)
                                : IcChannelIndex(channelVolumeEvent.ControlChangeEvent.RemappingChannel);
            var convertType = (int)channelVolumeEvent.MidiEventConvertType;
            var volume = channelVolumeEvent.ControlChangeEvent.ControllerValue;

            this.PrintSeparator();
            this.PrintComment(
                string.Format(
                    @"Type: {0} Firmware CH: {1} Volume: {2} Real CH: {3}",
                    channelVolumeEvent.MidiEventConvertType,
                    idChannel,
                    volume,
                    realChannel));
            code[0] = (ushort)(((idChannel << 4) & 0x70) | (convertType & 0x0F));
            // Controller values are 7-bit in MIDI, so the 0x7F mask keeps the full range 0 to 127.
            code[1] = (ushort)(volume & 0x7F);
            this.PrintCode(code);
        }

        /// <summary>
        /// Output file process of PitchBend event data
        /// </summary>
        /// <param name="pitchBendEvent">Pitch bend event data</param>
        public void PrintPitchBendEvent(PitchBendEventData pitchBendEvent)
        {
            var code = new ushort[3];
            // Channel, octave and pitch come from the note-on set the bend applies to, so the bend
            // targets that note.
            var idChannel = IcChannelIndex(pitchBendEvent.UsedNoteOnEventSet.RemappingChannel);
            var realChannel = pitchBendEvent.UsedNoteOnEventSet.Channel;
            var anOctIndex = GetOctaveIndex(pitchBendEvent.UsedNoteOnEventSet.NoteNumber);
            var getNotePitch = PitchConvertTable.GetMappingPitch(pitchBendEvent.UsedNoteOnEventSet.NoteNumber);
            // The 12-bit bend value is split into its top 2 bits and low 10 bits. For example,
            // 0x9A5 gives cParam1 = 2 and cParam2 = 0x1A5.
            var convertValue = pitchBendEvent.PitchBendPhValue & 0xFFF;
            var cParam1 = (convertValue & 0xC00) >> 10;
            var cParam2 = convertValue & 0x3FF;
            var convertType = (int)pitchBendEvent.MidiEventConvertType;

            this.PrintSeparator();
            this.PrintComment(
                string.Format(
                    @"Type: {0}"
                    + @" Firmware CH: {1}"
                    + @" Pitch: {2}({3})"
                    + @" PhValue: {4}"
                    + @" Real CH: {5}",
                    pitchBendEvent.MidiEventConvertType,
                    idChannel,
                    PitchConvertTable.GetPitchText(pitchBendEvent.UsedNoteOnEventSet.NoteNumber) + (anOctIndex + 1),
                    pitchBendEvent.UsedNoteOnEventSet.NoteNumber,
                    convertValue,
                    realChannel));

            code[0] =
                (ushort)
                (((anOctIndex << 7) & 0x380) | ((idChannel << 4) & 0x70) | (convertType & 0x0F));
            // The top 2 bend bits go in bits 8 and 9 beside the pitch nibble, and the low 10 bits
            // fill the third word, so a pitch bend takes three words.
            code[1] = (ushort)(((cParam1 << 8) & 0x300) | (getNotePitch & 0x0F));
            code[2] = (ushort)((cParam2) & 0x3FF);
            this.PrintCode(code);
        }

        /// <summary>
        /// Output file process of Marker event data
        /// </summary>
        /// <param name="markerEvent">Marker event data</param>
        public void PrintMarkerEvent(MarkerEventData markerEvent)
        {
            var code = new ushort[2];
            var convertType = (int)markerEvent.MidiEventConvertType;
            var number = markerEvent.InsertMarker.Number;
            
            this.PrintSeparator();
            this.PrintComment(
                string.Format(
                    @"Type: {0}"
                    + @" Value: {1}"
                    ,
                    markerEvent.MidiEventConvertType,
                    number));

            code[0] = (ushort)(((convertType) & 0x0F));
            // Only the low 8 bits of the marker number are stored.
            code[1] = (ushort)(((number) & 0xFF));
            this.PrintCode(code);
        }

        /// <summary>
        /// Output file process of Current tempo event data
        /// </summary>
        /// <param name="currentTempoEvent">Current tempo event data</param>
        public void PrintCurrentTempoEvent(CurrentTempoEventData currentTempoEvent)
        {
            var code = new ushort[2];
            var convertType = (int)currentTempoEvent.MidiEventConvertType;
            // Math.Round uses its default round-half-to-even mode, so 120.5 becomes 120 and 121.5
            // becomes 122.
            var tempo = (int)Math.Round(currentTempoEvent.MIDITempoEvent.Tempo);
            
            this.PrintSeparator();
            this.PrintComment(
                string.Format(
                    @"Type: {0}"
                    + @" Tempo: {1}"
                    ,
                    currentTempoEvent.MidiEventConvertType,
                    tempo));

            code[0] = (ushort)(((convertType) & 0x0F));
            // Only the low 8 bits of the tempo are kept, so 300 would be stored as 44.
            code[1] = (ushort)(((tempo) & 0xFF));
            this.PrintCode(code);
        }

        /// <summary>
        /// This hook and the two after it are the only way output reaches the writer, which lets a
        /// subclass redirect or count everything the Print methods emit.
        /// </summary>
        public virtual void PrintSeparator()
        {
            _m6XWriter.PrintSeparator();
        }

        public virtual void PrintComment(string comments)
        {
            _m6XWriter.PrintComment(comments, true);
        }

        public virtual void PrintCode(params ushort[] codes)
        {
            _m6XWriter.PrintCode(codes);
        }

        /// <summary>
        /// Octave range index
        /// </summary>
        /// <param name="noteNumber">Note number</param>
        /// <returns>Octave range index</returns>
        private static int GetOctaveIndex(int noteNumber)
        {
            // Octave index counted from C2 (note number 24).
            return (noteNumber / 12) - 2;
        }

        /// <summary>
        /// Turns a 1-based MIDI channel into the 3-bit firmware channel. Channel 3 becomes 2, and
        /// the percussion channel is forced to 8 first, so it becomes 7.
        /// </summary>
        private static int IcChannelIndex(int channel)
        {
            if (channel == Constants.PercussionChannel)
            {
                channel = 8;
            }

            return channel - 1;
        }
    }
}
