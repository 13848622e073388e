/*
 * Converts each TELTENIX MIDI info provider into a list of tone event data and packages the lists
 * as TXX files in an M8LXFileResult. For each file, the per-file state is reset and the list is
 * seeded with a tone type entry and two envelope entries. Each converted MIDI event is then handed
 * to MidiEventServices.ToneCreate together with this object, and a stop entry closes the list. The
 * list's byte length is measured before the file is stored. The timing helpers read
 * MidiEventsInfo, which points at the file currently being converted.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.TELTENIX;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// コンバート時の汎用データまとめ
    /// </summary>
    internal class TELTENIXConvertToneEventData : AbstractConvertToneEventData<TELTENIXToneConfig>
    {
        internal long LastTick;
        // BGMのトラックのインデックス
        internal int VoiceMelodyIndex;

        public List<AbstractToneConvertDataBase> EventStates { get; private set; } = new List<AbstractToneConvertDataBase>();
        internal int LastNoteTrack = -1;

        // ノートオンイベントが動作する間隔
        private const double TimeBase = (double)4096 / 1000;

        internal TELTENIXConvertToneEventData(IEnumerable<AbstractQuanenoToneFile> midiFiles, TELTENIXToneConfig config)
            : base(midiFiles, config)
        {
        }
        internal TelteNixPitchFreqencyTable PitchFreqencyTable { get; private set; }

        internal TelteNixPitchFreqencyTable Tone1PitchFreqencyTable { get; private set; }

        internal TelteNixPitchFreqencyTable Tone2PitchFreqencyTable { get; private set; }

        public override MessageToneConvertFullResult Convert()
        {
            // The first table uses a fixed oscillator and path point. The two tone tables use the
            // configured oscillator and each tone's own path point.
            PitchFreqencyTable = new TelteNixPitchFreqencyTable(TelteNixOscillator.Osc_8000000, TelteNixTonePathPoint.Point_4);
            Tone1PitchFreqencyTable = new TelteNixPitchFreqencyTable(Config.Oscillator, Config.Tone1PathPoint);
            Tone2PitchFreqencyTable = new TelteNixPitchFreqencyTable(Config.Oscillator, Config.Tone2PathPoint);

            var result = new M8LXFileResult();
            // Only TELTENIX providers are converted; other file types in MidiFiles are skipped.
            foreach (var midiFile in MidiFiles.OfType<TELTENIXMidiInfoProvider>())
            {
                MidiEventsInfo = midiFile;
                LastTick = 0;
                LastNoteTrack = -1;
                VoiceMelodyIndex = 0;
                EventStates = new List<AbstractToneConvertDataBase>
                {
                    new ToneTypeEventData(MidiEventConvertType.ToneType, false, midiFile.TrackCount),
                    new ChangeEnvelopeEventData(MidiEventConvertType.ChangeEnvelope, 0, 0),
                    new ChangeEnvelopeEventData(MidiEventConvertType.ChangeEnvelope, 1, 1),
                };
                foreach (var midiEventData in midiFile.ConvertedMidiEvents)
                {

                    // Note-on events with a length of 0 produce no tone data; the paired note-offs,
                    // which also have a length of 0, are still converted.
                    if (midiEventData.CommandCode == MidiCommandCode.NoteOn && midiEventData is TELTENIXNoteOnEvent telteNixNoteOnEvent && telteNixNoteOnEvent.IsNoteOnEvent && telteNixNoteOnEvent.NoteLength == 0)
                    {
                        continue;
                    }
                    var convertToneEventData = MidiEventServices.ToneCreate(this, midiEventData, Config);
                    // ToneCreate may return null, in which case the event produces nothing.
                    convertToneEventData?.Execute();
                }
                EventStates.Add(new StopEventData(MidiEventConvertType.Stop));
                int dataLength;
                // Converting every entry into a RawDataLength gives the data length stored with
                // the TXXFile.
                using (var lengthCounter = new RawDataLength())
                {
                    foreach (var eventState in EventStates)
                    {
                        eventState.ConvertToChip(lengthCounter, Config);
                    }
                    dataLength = lengthCounter.Length;
                }
                result.AddMXXFile(midiFile, new TXXFile(midiFile.Name, midiFile.Name, EventStates, dataLength));
            }
            // Errors are added once, after all files, from the shared ErrorHandler.
            foreach (var midiConvertError in ErrorHandler.Errors)
            {
                result.AddMessage(midiConvertError);
            }
            return result;
        }
        /// <summary>
        /// タイミングをリアル時間に計算して求めます
        /// </summary>
        /// <param name="tick">処理する絶対時間</param>
        /// <param name="tempo">処理するときのテンポ</param>
        /// <returns>リアル時間に換算した処理がいたいみんぐ</returns>
        internal double CalculateRealTimeForTimeBase(long tick, double tempo)
        {
            // Treating tempo as beats per minute, 60 / tempo gives seconds per quarter note.
            // Dividing by ticks per quarter and multiplying by tick and 1000 gives milliseconds,
            // which are then divided by TimeBase. Example: tempo 120, 480 ticks per quarter and
            // tick 480 give 500 ms, or about 122.07.
            return 60 / tempo /  MidiEventsInfo.DeltaTicksPerQuarterNote * tick * 1000 / TimeBase;
        }

        internal TempoEvent FindTempoEvent(long eventAbsoluteTime)
        {
            // The last tempo event in list order at or before the given time wins. If none
            // qualifies the first one is used, and an empty list makes First throw
            // InvalidOperationException.
            TempoEvent findedTempoEvent = null;
            foreach (var tempoEvent in MidiEventsInfo.TempoEvents)
            {
                if (tempoEvent.AbsoluteTime <= eventAbsoluteTime)
                {
                    findedTempoEvent = tempoEvent;
                }
            }
            return findedTempoEvent ?? MidiEventsInfo.TempoEvents.First();
        }
    }
}
