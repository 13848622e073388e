/*
 * Reads a Standard MIDI File from an encode stream and turns each track into a list of typed
 * events. Open copies the stream into a byte array. Load splits that array into the header chunk
 * and the raw track chunks. ParseEvent then decodes each track's bytes into IMidiEvent objects
 * with absolute and delta tick times, stored per track number in a dictionary. Load must run
 * before ParseEvent, because the parser reads the track count and track bytes that Load stored.
 * Callers then read tracks through TrackDataList and the tempo through MicrosecondPerBeat, and
 * OutputListFile writes a text listing next to the source file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Quaneno.Util;

namespace Quaneno.MIDIConverter.NY2
{
    /// <summary>
    /// The header values and tracks stay empty until Open has run Load and ParseEvent.
    /// </summary>
    internal class MidiFile
    {
        #region -- MidiFile --

        /// <summary>
        /// Starts with an empty track dictionary, so TrackDataList returns null for every track
        /// until ParseEvent fills it.
        /// </summary>
        public MidiFile()
        {
            m_dicMidiTrackData = new Dictionary<uint, List<IMidiEvent>>();
            m_dicMidiTrackData.Clear();
        }

        public String FileName { get; set; }

        /// <summary>
        /// Format, Division and TrackCount come straight from the header struct, so they are zero
        /// before Load runs.
        /// </summary>
        public uint Format { get { return m_stMthdChunk.Format; } }

        public uint Division { get { return m_stMthdChunk.Division; } }

        public uint TrackCount { get { return m_stMthdChunk.NumTracks; } }

        /// <summary>
        /// Holds the last tempo value that ParseEvent met in any track, or 600000 when none was
        /// found or the value was zero.
        /// </summary>
        public int MicrosecondPerBeat { get { return microsecondPerBeat; } }

        /// <summary>
        /// Returns the event list for a zero-based track number, or null when that track was never
        /// parsed, for example a number at or past TrackCount.
        /// </summary>
        public List<IMidiEvent> TrackDataList(uint uiTrack)
        {
            List<IMidiEvent> data;
            if (!m_dicMidiTrackData.TryGetValue(uiTrack, out data))
            {
                return null;
            }

            return data;
        }

        /// <summary>
        /// Loads and parses a MIDI stream. It returns false for a missing file, an empty stream or
        /// malformed data, and throws a FaultException carrying CANCEL_ENCODING when the token is
        /// cancelled. The token is checked before reading and after each of the read, Load and
        /// ParseEvent steps, so cancellation never stops a step partway through.
        /// </summary>
        internal Boolean Open(EncodeFileMemoryStream stream, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            // A virtual path has no file on disk, so only real paths are checked for existence.
            if (!stream.IsVirtualFilePath && !File.Exists(stream.FilePath))
            {
                return false;
            }

            // FileName is set before parsing, so OutputListFile can derive its .mlt path from it.
            FileName = stream.FilePath;

            long streamLen = stream.Length;

            if (streamLen <= 0)
            {
                return false;
            }

            // The whole stream is read into one buffer with a single Read call from its current
            // position, and Load works only on this array.
            byte[] fileData = new byte[streamLen];
            stream.Read(fileData, 0, fileData.Length);

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            if (!Load(fileData))
            {
                return false;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            if (!ParseEvent())
            {
                return false;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            return true;
        }

        /// <summary>
        /// Writes a readable listing of the parsed events to the source path with its extension
        /// changed to .mlt, replacing any existing file. Only note off, note on, controller and
        /// program change events get full entries. Every meta event gets a separator and its time,
        /// and only tempo events add a value line. Open must have set FileName and filled the
        /// dictionary first.
        /// </summary>
        public Boolean OutputListFile()
        {
            StreamWriter writer = new StreamWriter(Path.ChangeExtension(FileName, ".mlt"), false);

            // Tracks are looked up by the keys 0 to Count - 1, which ParseEvent assigns in that
            // order.
            for (uint track = 0; track < m_dicMidiTrackData.Count; track++)
            {
                for (int i = 0; i < m_dicMidiTrackData[track].Count; i++)
                {
                    if (MidiDef.IsChannelEvent((int)m_dicMidiTrackData[track][i].EventType))
                    {
                        switch (m_dicMidiTrackData[track][i].EventType)
                        {
                            case E_MidiEvents.eME_NoteOff:
                                writer.WriteLine("========================================================");
                                writer.WriteLine("Time : {0}", ((IMidiNoteEvent)m_dicMidiTrackData[track][i]).Time);
                                // The status byte is rebuilt by OR-ing the type with the channel,
                                // so a note off on channel 5 prints as 0x85.
                                writer.WriteLine("0x{0:X}\t\tNote Off , Channel : {1}",
                                    ((int)((IMidiNoteEvent)m_dicMidiTrackData[track][i]).EventType | ((IMidiNoteEvent)m_dicMidiTrackData[track][i]).Channel),
                                    ((IMidiNoteEvent)m_dicMidiTrackData[track][i]).Channel);
                                // Both placeholders use argument 0, so the value prints once in
                                // hex and once in decimal: note 60 shows as 0x3C and 60.
                                writer.WriteLine("0x{0:X}\t\tNote Number : {0}", ((IMidiNoteEvent)m_dicMidiTrackData[track][i]).NoteNumber);
                                writer.WriteLine("0x{0:X}\t\tVelovity : {0}", ((IMidiNoteEvent)m_dicMidiTrackData[track][i]).Velocity);
                                break;
                            case E_MidiEvents.eME_NoteOn:
                                writer.WriteLine("========================================================");
                                writer.WriteLine("Time : {0}", ((IMidiNoteEvent)m_dicMidiTrackData[track][i]).Time);
                                writer.WriteLine("0x{0:X}\t\tNote On , Channel : {1}",
                                    ((int)((IMidiNoteEvent)m_dicMidiTrackData[track][i]).EventType | ((IMidiNoteEvent)m_dicMidiTrackData[track][i]).Channel),
                                    ((IMidiNoteEvent)m_dicMidiTrackData[track][i]).Channel);
                                writer.WriteLine("0x{0:X}\t\tNote Number : {0}", ((IMidiNoteEvent)m_dicMidiTrackData[track][i]).NoteNumber);
                                writer.WriteLine("0x{0:X}\t\tVelovity : {0}", ((IMidiNoteEvent)m_dicMidiTrackData[track][i]).Velocity);
                                break;
                            case E_MidiEvents.eME_Controler:
                                writer.WriteLine("========================================================");
                                writer.WriteLine("Time : {0}", ((IMidiControlerEvent)m_dicMidiTrackData[track][i]).Time);
                                writer.WriteLine("0x{0:X}\tControler , Channel : {1}",
                                    ((int)((IMidiControlerEvent)m_dicMidiTrackData[track][i]).EventType | ((IMidiControlerEvent)m_dicMidiTrackData[track][i]).Channel),
                                    ((IMidiControlerEvent)m_dicMidiTrackData[track][i]).Channel);
                                writer.WriteLine("0x{0:X}\t\tControler Number : {0}", ((IMidiControlerEvent)m_dicMidiTrackData[track][i]).ControlerNumber);
                                writer.WriteLine("0x{0:X}\t\tValue : {0}", ((IMidiControlerEvent)m_dicMidiTrackData[track][i]).Value);
                                break;
                            case E_MidiEvents.eME_Instrument:
                                writer.WriteLine("========================================================");
                                writer.WriteLine("Time : {0}", ((IMidiInstrumentEvent)m_dicMidiTrackData[track][i]).Time);
                                writer.WriteLine("0x{0:X}\t\tInstrument , Channel : {1}",
                                    ((int)((IMidiInstrumentEvent)m_dicMidiTrackData[track][i]).EventType | ((IMidiInstrumentEvent)m_dicMidiTrackData[track][i]).Channel),
                                    ((IMidiInstrumentEvent)m_dicMidiTrackData[track][i]).Channel);
                                writer.WriteLine("0x{0:X}\t\tValue : {0}", ((IMidiInstrumentEvent)m_dicMidiTrackData[track][i]).Value);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        if (MidiDef.IsMetaEvent((int)m_dicMidiTrackData[track][i].EventType))
                        {
                            writer.WriteLine("========================================================");
                            writer.WriteLine("Time : {0}", m_dicMidiTrackData[track][i].Time);
                            // Joins the status and the sub-type into one 16-bit code: a status of
                            // 0xFF with tempo sub-type 0x51 gives 0xFF51.
                            ushort metaCode = (ushort)((int)m_dicMidiTrackData[track][i].EventType << 8 | (int)((IMidiMetaEvent)m_dicMidiTrackData[track][i]).MetaEventType);
                            if (((IMidiMetaEvent)m_dicMidiTrackData[track][i]).MetaEventType == E_MidiMetaSubEvents.eMME_Tempo)
                            {
                                writer.WriteLine("0x{0:X}\t\tTempo : {1}", metaCode, ((IMidiTempoEvent)m_dicMidiTrackData[track][i]).MicrosecondPerBeat);
                            }
                        }
                    }
                }
            }

            writer.Close();
            return true;
        }

        #endregion

        #region -- (Property) --

        /// <summary>
        /// Every tempo event that ParseEvent meets overwrites this, so the last one in track order
        /// wins.
        /// </summary>
        private int microsecondPerBeat;

        /// <summary>
        /// Filled by Load, which builds Format, NumTracks and Division by OR-ing their bytes in.
        /// </summary>
        protected MthdChunk m_stMthdChunk;

        /// <summary>
        /// Has one entry per header track, each holding that track's raw bytes for ParseEvent.
        /// </summary>
        protected MtrkChunk[] m_stMtrkChunk;

        /// <summary>
        /// Maps each zero-based track number to its events in file order; each ParseEvent call
        /// clears and rebuilds it.
        /// </summary>
        protected Dictionary<uint, List<IMidiEvent>> m_dicMidiTrackData;

        /// <summary>
        /// Time signature events from all tracks in parse order; ParseEvent adds to this list
        /// without clearing it first.
        /// </summary>
        public List<IMidiEvent> lstTimeSignatureEvent = new List<IMidiEvent>();

        #endregion

        #region -- (Function) --

        /// <summary>
        /// Splits the raw file into header and track chunks. It returns false when the data is too
        /// short, when the first ID is not the header ID, or when a track chunk runs past the end
        /// of the data. All multi-byte fields are big-endian and are built high byte first.
        /// </summary>
        protected Boolean Load(byte[] byData)
        {
            Char[] cID = new Char[MidiDef.IDSize];
            UInt64 index;
            // The header needs its ID plus 10 bytes: a 4-byte length and three 2-byte fields.
            if (byData == null || (UInt64)byData.Length < (UInt64)MidiDef.IDSize + 10)
            {
                return false;
            }

            for (index = 0; index < (UInt32)MidiDef.IDSize; index++)
            {
                cID[index] = (Char)byData[index];
            }

            if ((new String(cID)).CompareTo(new String(MidiDef.MthdChunkID)) == 0)
            {
                m_stMthdChunk.ID = new Char[MidiDef.IDSize];
                cID.CopyTo(m_stMthdChunk.ID, 0);

                m_stMthdChunk.Length = 0;
                // Reads the 4-byte length high byte first, so bytes 00 00 00 06 give 6. The value
                // is only stored, and the track loop starts right after the Division bytes.
                for (Int32 i = 3; i >= 0; --i)
                {
                    m_stMthdChunk.Length |= (UInt32)(byData[index] << (8 * i));
                    ++index;
                }

                for (Int32 i = 1; i >= 0; --i)
                {
                    m_stMthdChunk.Format |= (UInt16)(byData[index] << (8 * i));
                    ++index;
                }

                for (Int32 i = 1; i >= 0; --i)
                {
                    m_stMthdChunk.NumTracks |= (UInt16)(byData[index] << (8 * i));
                    ++index;
                }

                for (Int32 i = 1; i >= 0; --i)
                {
                    m_stMthdChunk.Division |= (UInt16)(byData[index] << (8 * i));
                    ++index;
                }
            }
            else
            {
                return false;
            }

            // Allocates one slot per track in the header count, even when that count is zero, so
            // ParseEvent can index the slots by track number.
            m_stMtrkChunk = new MtrkChunk[m_stMthdChunk.NumTracks];
            for (Int32 count = 0; count < m_stMthdChunk.NumTracks; ++count)
            {
                // Each track needs at least its ID and its 4-byte length left in the data.
                if ((UInt64)byData.Length < index + (UInt64)MidiDef.IDSize + 4)
                {
                    return false;
                }

                for (Int32 i = 0; i < MidiDef.IDSize; ++i)
                {
                    cID[i] = (Char)byData[index];
                    ++index;
                }

                // Any other ID leaves this slot with zero Length and null Data, which ParseEvent
                // then treats as an empty track; the length bytes are not consumed here.
                if ((new String(cID)).CompareTo(new String(MidiDef.MtrkChunkID)) == 0)
                {
                    m_stMtrkChunk[count].ID = new Char[MidiDef.IDSize];
                    cID.CopyTo(m_stMtrkChunk[count].ID, 0);

                    m_stMtrkChunk[count].Length = 0;
                    for (Int32 i = 3; i >= 0; --i)
                    {
                        m_stMtrkChunk[count].Length |= (UInt32)(byData[index] << (8 * i));
                        ++index;
                    }

                    // Rejects a track whose declared length runs past the end of the file data.
                    if ((UInt64)m_stMtrkChunk[count].Length > (UInt64)byData.Length - index)
                    {
                        return false;
                    }

                    m_stMtrkChunk[count].Data = new Byte[m_stMtrkChunk[count].Length];
                    for (Int32 i = 0; i < m_stMtrkChunk[count].Length; ++i)
                    {
                        m_stMtrkChunk[count].Data[i] = byData[index];
                        ++index;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Decodes every track's raw bytes into events. It returns false when there are no tracks
        /// or when a meta event's length runs past the end of its track. Each pass of the outer
        /// loop reads a variable-length delta, a status byte and that status's data. The inner loop
        /// repeats only when running status is in use. Tick times restart at zero for each track.
        /// </summary>
        protected Boolean ParseEvent()
        {
            if (TrackCount <= 0)
            {
                return false;
            }

            m_dicMidiTrackData.Clear();

            for (uint track = 0; track < this.TrackCount; ++track)
            {
                m_dicMidiTrackData[track] = new List<IMidiEvent>();

                // Running sum of the deltas, which gives each event its absolute tick time within
                // this track: deltas 0, 96 and 48 give times 0, 96 and 144.
                UInt64 totalDeltaTime = 0;

                uint index = 0;
                while (index < m_stMtrkChunk[track].Length)
                {
                    uint deltaTime = this.CalculateLength(m_stMtrkChunk[track].Data, ref index);
                    totalDeltaTime += deltaTime;

                    // After this read, index points at the first data byte after the status.
                    int eventType = m_stMtrkChunk[track].Data[(Int32)index++];
                    while (true)
                    {
                        // A channel status splits into a type and a channel, so 0x93 gives a note
                        // on for channel 3.
                        if (MidiDef.IsChannelEvent(eventType))
                        {
                            IMidiChannelEvent eventData = new MidiChannelEvent();
                            E_MidiEvents evtType = (E_MidiEvents)(eventType & 0xF0);
                            Int32 iChannel = eventType & 0x0F;

                            switch (evtType)
                            {
                                case E_MidiEvents.eME_NoteOff:
                                    IMidiNoteEvent noteOff = new MidiNoteEvent();
                                    noteOff.NoteNumber = m_stMtrkChunk[track].Data[index++];
                                    noteOff.Velocity = m_stMtrkChunk[track].Data[index++];
                                    eventData = noteOff;
                                    break;
                                // A note on with velocity 0 stays eME_NoteOn here; it is not
                                // converted to a note off.
                                case E_MidiEvents.eME_NoteOn:
                                    IMidiNoteEvent noteOn = new MidiNoteEvent();
                                    noteOn.NoteNumber = m_stMtrkChunk[track].Data[index++];
                                    noteOn.Velocity = m_stMtrkChunk[track].Data[index++];
                                    eventData = noteOn;
                                    break;
                                case E_MidiEvents.eME_Controler:
                                    IMidiControlerEvent controler = new MidiControlerEvent();
                                    controler.ControlerNumber = m_stMtrkChunk[track].Data[index++];
                                    controler.Value = m_stMtrkChunk[track].Data[index++];
                                    eventData = controler;
                                    break;
                                case E_MidiEvents.eME_Instrument:
                                    IMidiInstrumentEvent instrument = new MidiInstrumentEvent();
                                    instrument.Value = m_stMtrkChunk[track].Data[index++];
                                    eventData = instrument;
                                    break;
                                // Other channel types have their data bytes skipped, but they are
                                // still stored as a plain MidiChannelEvent with channel and times.
                                default:
                                    {
                                        // EventType == eME_NoteAftertouch
                                        //           || EventType == eME_ChannelAftertouch
                                        //           || EventType == eME_PitchBend
                                        index += (uint)this.SkipEvent(eventType & 0xF0, m_stMtrkChunk[track].Data, index);
                                        break;
                                    }
                            }
                            eventData.Channel = iChannel;
                            eventData.EventType = evtType;
                            eventData.Time = totalDeltaTime;
                            eventData.DeltaTime = deltaTime;

                            m_dicMidiTrackData[track].Add(eventData);
                            break;
                        }
                        else
                        {
                            if (MidiDef.IsMetaEvent(eventType))
                            {
                                // A meta event is a sub-type byte, then a variable-length length,
                                // then that many data bytes.
                                Int32 metaEventType = m_stMtrkChunk[track].Data[index++];
                                int length = (Int32)this.CalculateLength(m_stMtrkChunk[track].Data, ref index);
                                // A length that turns negative in the cast, or one that runs past
                                // the end of the track, makes the whole parse fail.
                                if (length < 0 || index > (uint)m_stMtrkChunk[track].Data.Length
                                    || (uint)length > (uint)m_stMtrkChunk[track].Data.Length - index)
                                {
                                    return false;
                                }

                                Byte[] data = new Byte[length];

                                Int32 j;
                                for (j = 0; (j < length); j++)
                                {
                                    data[j] = m_stMtrkChunk[track].Data[index++];
                                }

                                // Sub-types outside the cases below are read and dropped without
                                // adding an event.
                                E_MidiMetaSubEvents subEventType = (E_MidiMetaSubEvents)(metaEventType & 0xFF);
                                switch (subEventType)
                                {
                                    // Each byte becomes one char, so marker text is read at one
                                    // byte per character.
                                    case E_MidiMetaSubEvents.eMME_Marcker:
                                        IMidiMarkerEvent mark = new MidiMarkerEvent();
                                        for (Int32 i = 0; i < length; ++i)
                                        {
                                            mark.Text += ((Char)data[i]).ToString();
                                        }
                                        mark.EventType = (E_MidiEvents)eventType;
                                        mark.Time = totalDeltaTime;
                                        mark.DeltaTime = deltaTime;
                                        m_dicMidiTrackData[track].Add(mark);
                                        break;

                                    // The data bytes are joined in big-endian order, so 07 A1 20
                                    // gives 500000 microseconds per beat.
                                    case E_MidiMetaSubEvents.eMME_Tempo:
                                        {
                                            IMidiTempoEvent tempo = new MidiTempoEvent();
                                            Int32 st = 0;
                                            Int32 i = length - 1;
                                            Int32 j2 = 0;
                                            while (i >= 0)
                                            {
                                                st |= (data[j2] << (8 * i));

                                                --i; ++j2;
                                            }

                                            tempo.MicrosecondPerBeat = st;
                                            microsecondPerBeat = st;
                                            tempo.EventType = (E_MidiEvents)eventType;
                                            tempo.Time = totalDeltaTime;
                                            tempo.DeltaTime = deltaTime;
                                            m_dicMidiTrackData[track].Add(tempo);
                                            break;
                                        }

                                    // Needs four bytes: numerator, denominator exponent, metronome
                                    // and 32nds.
                                    case E_MidiMetaSubEvents.eMME_TimeSignature:
                                        if (length < 4)
                                        {
                                            return false;
                                        }

                                        IMidiTimeSignatureEvent tsEvent = new MidiTimeSignatureEvent();
                                        tsEvent.Numerator = data[0];
                                        // The stored byte is a power-of-two exponent, so 2 gives a
                                        // denominator of 4 and 3 gives 8.
                                        tsEvent.Denominator = (int)Math.Pow(2.0, data[1]);
                                        tsEvent.Metronome = data[2];
                                        tsEvent.c32nds = data[3];
                                        tsEvent.EventType = (E_MidiEvents)eventType;
                                        tsEvent.Time = totalDeltaTime;
                                        tsEvent.DeltaTime = deltaTime;

                                        m_dicMidiTrackData[track].Add(tsEvent);

                                        // Also kept in lstTimeSignatureEvent, so callers can read
                                        // every time signature without walking the tracks.
                                        lstTimeSignatureEvent.Add(tsEvent);
                                        break;

                                    case E_MidiMetaSubEvents.eMME_KeySignature:
                                        if (length < 2)
                                        {
                                            return false;
                                        }

                                        IMidiKeySignatureEvent ksEvent = new MidiKeySignatureEvent();
                                        // Bytes with a high nibble of F are made negative by
                                        // subtracting 256, so 0xFD becomes -3; all other bytes
                                        // stay as read.
                                        ksEvent.SharpFlatSymbol = ((data[0] & 0xF0) == 0xF0) ? ((Int32)(data[0] - 256)) : data[0];
                                        ksEvent.MajorMinorSymbol = (E_MajorMinorSymbol)data[1];
                                        ksEvent.EventType = (E_MidiEvents)eventType;
                                        ksEvent.Time = totalDeltaTime;
                                        ksEvent.DeltaTime = deltaTime;

                                        m_dicMidiTrackData[track].Add(ksEvent);
                                        break;
                                }
                                break;
                            }
                            else
                            {
                                // System statuses are skipped with SkipEvent and leave no event
                                // behind.
                                if (MidiDef.IsSystemEvent(eventType))
                                {
                                    index += (uint)this.SkipEvent(eventType, m_stMtrkChunk[track].Data, index);
                                    break;
                                }
                                else
                                {
                                    // A byte that is not a status means running status. The status
                                    // is rebuilt from the type and channel of the last stored
                                    // event, index steps back so the byte is read again as data,
                                    // and the loop retries it as a channel event. This needs the
                                    // track to already hold an event, and the last one must be a
                                    // channel event.
                                    eventType = (Int32)m_dicMidiTrackData[track][m_dicMidiTrackData[track].Count - 1].EventType
                                                | ((IMidiChannelEvent)m_dicMidiTrackData[track][m_dicMidiTrackData[track].Count - 1]).Channel;
                                    --index;
                                }
                            }
                        }
                    }
                }
            }

            // 600000 microseconds per beat is used when no tempo event gave a nonzero value.
            if (microsecondPerBeat == 0)
            {
                microsecondPerBeat = 600000;
            }

            return true;
        }

        /// <summary>
        /// Reads a MIDI variable-length number starting at uiStartIndex and leaves the index just
        /// past its last byte. Each byte gives 7 bits, and a set high bit means another byte
        /// follows: 81 00 gives 128 over two bytes, and 40 gives 64 over one.
        /// </summary>
        protected UInt32 CalculateLength(Byte[] byData, ref UInt32 uiStartIndex)
        {
            UInt32 _value = (UInt32)(byData[uiStartIndex] & 0x7F);
            // The index advances once for each byte tested, so it ends one past the byte whose
            // high bit is clear.
            while ((byData[uiStartIndex++] & 0x80) == 0x80)
            {
                _value = ((_value << 7) + ((UInt32)byData[uiStartIndex] & 0x7F));
            }

            return _value;
        }

        /// <summary>
        /// Returns how many bytes past uiStartIndex an event's data takes up, without storing that
        /// data; the caller adds this count to its index. Types not listed below return 0.
        /// </summary>
        protected Int32 SkipEvent(Int32 nEventType, Byte[] byData, UInt32 uiStartIndex)
        {
            UInt32 endIndex = uiStartIndex;
            E_MidiEvents eventType = (E_MidiEvents)nEventType;
            // For a meta event, the count covers the sub-type byte, the length bytes and the data
            // that the length gives.
            if (MidiDef.IsMetaEvent((Int32)eventType))
            {
                ++endIndex;
                endIndex += this.CalculateLength(byData, ref endIndex);
            }
            else
            {
                if (MidiDef.IsSystemEvent((Int32)eventType))
                {
                    switch (eventType)
                    {
                        case E_MidiEvents.eME_Normal:
                            // Scans forward to the SysEx end byte and counts that byte as well.
                            do { } while (((byData[endIndex++]) != (Int32)E_NormalSysExEvents.eNSysExE_End));
                            break;

                        case E_MidiEvents.eME_MTCQuarterFrame:
                            endIndex += 2;
                            break;

                        case E_MidiEvents.eME_SongPositionPoint:
                            endIndex += 3;
                            break;

                        case E_MidiEvents.eME_SongSelect:
                            endIndex += 2;
                            break;
                    }
                }
                else
                {
                    if (MidiDef.IsChannelEvent((Int32)eventType))
                    {
                        // Channel aftertouch has one data byte; note aftertouch and pitch bend
                        // have two.
                        switch (eventType)
                        {
                            case E_MidiEvents.eME_NoteAftertouch:
                                endIndex += 2;
                                break;

                            case E_MidiEvents.eME_ChannelAftertouch:
                                ++endIndex;
                                break;

                            case E_MidiEvents.eME_PitchBend:
                                endIndex += 2;
                                break;
                        }
                    }
                }
            }

            return (Int32)(endIndex - uiStartIndex);
        }

        #endregion
    }
}
