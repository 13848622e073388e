/*
 * Loads a MIDI file through NAudio and, in the constructor, sorts its events once into lookup
 * collections: note-ons grouped by track and by channel (each tagged with a patch number),
 * time-signature events, validated marker events and tempo events. The tempo list feeds
 * CalculateTickToTime, which turns an absolute tick position into elapsed time by summing one
 * segment per tempo in force. Patch changes are fetched before categorizing because each note's
 * patch is resolved while it is parsed. Marker insertion and removal act on the loaded file's
 * event track 0, not on the categorized lists, so MarkerEvents does not reflect them.
 */
using NAudio.Midi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// MIDIファイルの情報
    /// </summary>
    public class MidiDataBase
    {
        /// <summary>
        /// Markers are inserted into, looked up in and removed from this track index only.
        /// </summary>
        private const int TextEventTrack = 0; //TextEventの格納先のトラック
        /// <summary>
        /// The loaded file; its event collection is what marker insertion and removal change and
        /// what SaveMidi exports.
        /// </summary>
        private readonly MidiFile _midiFile;
        /// <summary>
        /// Replaced in the constructor by the list from MidiEventHelper; ParseNoteOnEvent scans it
        /// for every non-percussion note.
        /// </summary>
        private readonly List<PatchChangeEvent> _patchChangeEvents = new List<PatchChangeEvent>();
        /// <summary>
        /// Filled by ParseMetaEvent in track order; CalculateTickToTime throws while it is empty,
        /// and FindTempoEvent picks the last qualifying entry in this order.
        /// </summary>
        private readonly List<TempoEvent> _tempoEventList = new List<TempoEvent>();
        /// <summary>
        /// トラック毎NoteOnEvents
        /// </summary>
        private readonly Dictionary<int, List<NoteOnData>> _noteOnEventsByTrack = new Dictionary<int, List<NoteOnData>>();// ノートオンイベントがトラック毎に格納されています

        /// <summary>
        /// チャンネル毎NoteOnEvents
        /// </summary>
        private readonly Dictionary<int, List<NoteOnData>> _noteOnEventsByChannel = new Dictionary<int, List<NoteOnData>>();// ノートオンイベントがチャンネル毎に格納されています

        /// <summary>
        /// 拍子が変わるイベント
        /// </summary>
        private readonly List<TimeSignatureEvent> _timeSignatures = new List<TimeSignatureEvent>();// 拍子記号情報の取り出し用

        /// <summary>
        /// マーカーイベント
        /// </summary>
        private readonly List<TextEvent> _markerEvents = new List<TextEvent>();// マーカーイベント情報の取り出し

        /// <summary>
        /// Parses the whole file at once, so every collection is complete when the constructor
        /// returns and read failures surface from it.
        /// </summary>
        public MidiDataBase(string path)
        {
            // Opened with NAudio's strict checking turned off.
            _midiFile = new MidiFile(path, false);

            // Patchイベントを取得する
            _patchChangeEvents = MidiEventHelper.GetPatchChangeEvents(_midiFile);

            // イベントの種類別に分類する
            CategorizeMidiEvents();
        }

        #region プロパティ
        /// <summary>
        /// The properties hand out the live internal collections, so a caller that modifies them
        /// changes what this instance holds.
        /// </summary>
        public Dictionary<int, List<NoteOnData>> NoteOnEventsByTrack{get { return _noteOnEventsByTrack; }}
        public Dictionary<int, List<NoteOnData>> NoteOnEventsByChannel{get { return _noteOnEventsByChannel; }}
        public List<TimeSignatureEvent> TimeSignatureEvents{get { return _timeSignatures; }}
        public List<TextEvent> MarkerEvents{get { return _markerEvents; }}
        /// <summary>
        /// Taken from the file header; it is the divisor passed to MidiEventHelper.TickToTime.
        /// </summary>
        public int DeltaTicksPerQuarterNote{get { return _midiFile.DeltaTicksPerQuarterNote; }}
        #endregion

        #region MIDI Marker挿入用
        /// <summary>
        /// マーカーイベントの挿入
        /// </summary>
        /// <param name="markerName">マーカーの名前</param>
        /// <param name="absoluteTime">MIDIファイルの先頭からの絶対時間</param>
        public void InsertMarkerEvent(string markerName, long absoluteTime)
        {
            // 指定の時間に同じマーカーが無い時
            if (FindMarkerEvent(markerName, absoluteTime) == null)
            {
                // Added only when FindMarkerEvent finds no event with the same text and tick, so
                // repeated calls do not stack duplicates.
                var insertTextEvent = new TextEvent(markerName, MetaEventType.Marker, absoluteTime);
                _midiFile.Events.AddEvent(insertTextEvent, TextEventTrack);
            }
        }
        /// <summary>
        /// Removes the event FindMarkerEvent returns, which is the last track-0 text event matching
        /// both name and tick.
        /// </summary>
        public void RemoveMarkerEvent(string markerName, long absoluteTime)
        {
            var removeTextEvent = FindMarkerEvent(markerName, absoluteTime);
            _midiFile.Events.GetTrackEvents(TextEventTrack).Remove(removeTextEvent);
        }

        private void SaveMidi(string outputPath)
        {
            // シーケンス情報のトラック数を修正
            _midiFile.Events.PrepareForExport();
            // Writes the prepared collection, including any markers inserted since loading.
            MidiFile.Export(outputPath, _midiFile.Events);
        }
        #endregion

        // 絶対時間から最初のMIDIファイルの先頭からの時間を求めます
        public double CalculateTickToTime(long absoluteTickValue)
        {
            // Without any tempo event there is no rate to convert with, so the call fails instead
            // of assuming a default.
            if (_tempoEventList.Count == 0)
                throw new Exception("No Tempo Change Event.");

            // _absoluteTickValue までのtempoevent を抽出
            var tempoList = new List<TempoEvent> { new TempoEvent(FindTempoEvent(0).MicrosecondsPerQuarterNote, 0) };
            // Only changes strictly between tick 0 and the target are kept; one at exactly 0 is
            // covered by the seed entry and one at the target by the closing entry.
            foreach (var te in _tempoEventList)
            {
                var tick = te.AbsoluteTime;
                if (tick > 0 && tick < absoluteTickValue)
                    tempoList.Add(te);
            }
            // The closing entry only marks where the last segment ends; its own tempo is never
            // used because the loop stops before the last element.
            tempoList.Add(new TempoEvent(FindTempoEvent(absoluteTickValue).MicrosecondsPerQuarterNote, absoluteTickValue));

            double time = 0;
            // Example: tempo events at tick 0 (500000 µs per quarter) and tick 960 (250000),
            // target 1440, give the list [0, 960, 1440] and segments of 960 and 480 ticks, each
            // converted at the tempo of its start; a target of 0 gives two entries at tick 0 and a
            // result of 0.
            for (int i = 0; i < tempoList.Count - 1; i++)
            {
                long delta = tempoList[i + 1].AbsoluteTime - tempoList[i].AbsoluteTime;
                time += MidiEventHelper.TickToTime(delta, tempoList[i].Tempo, _midiFile.DeltaTicksPerQuarterNote);
            }

            return time;
        }

        /// <summary>
        /// MidiEvent を型別にCategorize
        /// </summary>
        private void CategorizeMidiEvents()
        {
            // _midiFile を走査していく
            for (int track = 0, tracks = _midiFile.Events.Tracks; track < tracks; track++)
            {
                // Tracks are scanned in order and events within a track in stored order, which
                // fixes the order of every list built here.
                foreach (var midiEvent in _midiFile.Events.GetTrackEvents(track))
                {
                    // Only NoteOn and meta events are kept; all other event types are skipped.
                    switch (midiEvent.CommandCode)
                    {
                        // Note
                        case MidiCommandCode.NoteOn:
                            var noteOnEvent = midiEvent as NoteOnEvent;
                            ParseNoteOnEvent(track, noteOnEvent);
                            break;

                        // Marker, TimeSignature, Tempo
                        case MidiCommandCode.MetaEvent:
                            var metaEvent = midiEvent as MetaEvent;
                            ParseMetaEvent(metaEvent);
                            break;
                    }
                }
            }
        }

        // NoteOnEvent のデータ挿入
        private void ParseNoteOnEvent(int track, NoteOnEvent noteOnEvent)
        {
            // For percussion channels PatchId holds the note number instead of a program.
            bool isPercussion = MidiEventHelper.IsPercussionChannel(noteOnEvent.Channel);

            // トラック別のリストを追加
            if (!_noteOnEventsByTrack.ContainsKey(track))
                _noteOnEventsByTrack.Add(track, new List<NoteOnData>());
            // チャンネル別のリストを追加
            int channel = noteOnEvent.Channel;
            // Both lists are created even for zero-velocity events, so a key can exist with an
            // empty list.
            if (!_noteOnEventsByChannel.ContainsKey(channel))
                _noteOnEventsByChannel.Add(channel, new List<NoteOnData>());

            // A note-on with velocity 0 is the MIDI convention for a note-off and is not recorded.
            if (noteOnEvent.Velocity != 0)
            {
                // NoteOnData 挿入
                NoteOnData noteOnData;
                if (isPercussion == true)
                {
                    noteOnData = new NoteOnData(noteOnEvent, noteOnEvent.NoteNumber);
                }
                else
                {
                    // チャンネル情報と絶対時間でパッチ判定
                    noteOnData = new NoteOnData(noteOnEvent, 0);
                    // Every patch change on the same channel at or before the note overwrites the
                    // result, so the last such entry in list order wins and PatchId stays 0 when
                    // none applies; with changes on a channel at tick 0 (patch 5) and 480 (patch
                    // 12) in that order, a note at 600 gets 12 and one at 100 gets 5.
                    foreach (var changeEvent in _patchChangeEvents)
                    {
                        if (noteOnEvent.Channel == changeEvent.Channel && noteOnEvent.AbsoluteTime >= changeEvent.AbsoluteTime)
                            noteOnData = new NoteOnData(noteOnEvent, changeEvent.Patch);
                    }
                }
                // The same NoteOnData instance goes into both maps.
                _noteOnEventsByTrack[track].Add(noteOnData);
                _noteOnEventsByChannel[channel].Add(noteOnData);
            }
        }

        // MetaEvent のデータ挿入
        private void ParseMetaEvent(MetaEvent metaEvent)
        {
            // Events that are not MetaEvent arrive here as null from the "as" cast and are
            // ignored.
            if (metaEvent != null)
            {
                switch (metaEvent.MetaEventType)
                {
                    // SetTempo, TimeSignature, Marker以外は無視します
                    case MetaEventType.SetTempo:
                        var tempoEvent = metaEvent as TempoEvent;
                        if (tempoEvent != null)
                            _tempoEventList.Add(tempoEvent);
                        break;

                    case MetaEventType.TimeSignature:
                        var timeSignatureEvent = metaEvent as TimeSignatureEvent;
                        _timeSignatures.Add(timeSignatureEvent);
                        break;

                    case MetaEventType.Marker:
                        var textEvent = metaEvent as TextEvent;
                        if (textEvent != null)
                        {
                            // Markers whose text fails InsertMarker.Validate stay in the file but
                            // are left out of MarkerEvents.
                            if (InsertMarker.Validate(textEvent.Text))
                                _markerEvents.Add(textEvent);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 指定の時間以前で一番近いテンポイベントを取り出します
        /// </summary>
        /// <param name="eventAbsoluteTime">MIDIファイルの先頭からの絶対時間</param>
        /// <returns>
        /// eventAbsoluteTime以前で最後に配置されたテンポイベント
        /// 該当するテンポイベントが無い場合は最初のテンポイベント
        /// </returns>
        private TempoEvent FindTempoEvent(long eventAbsoluteTime)
        {
            TempoEvent result = null;

            foreach (var tempoEvent in _tempoEventList)
            {
                // Later entries overwrite earlier ones, so the result is the last event in list
                // order at or before the time.
                if (eventAbsoluteTime >= tempoEvent.AbsoluteTime)
                    result = tempoEvent;
            }

            // When every tempo event lies after the time, the first one is used, so a file whose
            // first tempo sits at tick 480 still yields a rate for tick 0; First() throws on an
            // empty list, which CalculateTickToTime checks for beforehand.
            return result ?? _tempoEventList.First();
        }

        private TextEvent FindMarkerEvent(string markerName, long absoluteTime)
        {
            var trackEvents = _midiFile.Events.GetTrackEvents(TextEventTrack);
            TextEvent findEvent = null;
            foreach (var midiEvent in trackEvents)
            {
                // Any text-type event in track 0 qualifies, not only markers, and when several
                // match the last one is returned.
                if (midiEvent is TextEvent)
                {
                    var textEvent = midiEvent as TextEvent;
                    if (textEvent.Text == markerName && textEvent.AbsoluteTime == absoluteTime)
                        findEvent = textEvent;
                }
            }
            return findEvent;
        }

        /// <summary>
        /// Each entry goes through InsertMarkerEvent, so one already present with the same text and
        /// tick is skipped.
        /// </summary>
        private void InsertMarkerEvents(IEnumerable<TextEvent> insertMarkerLists)
        {
            foreach (var textEvent in insertMarkerLists)
                InsertMarkerEvent(textEvent.Text, textEvent.AbsoluteTime);
        }
    }


    /// <summary>
    /// Copies a NoteOnEvent's time, channel, note number, velocity and length, and adds the patch
    /// resolved by MidiDataBase.
    /// </summary>
    public class NoteOnData : NoteOnEvent
    {
        // コンストラクタ
        public NoteOnData(NoteOnEvent noteOnEvent, int patchId)
            : base(noteOnEvent.AbsoluteTime, noteOnEvent.Channel, noteOnEvent.NoteNumber, noteOnEvent.Velocity, noteOnEvent.NoteLength)
        {
            // For percussion channels this is the note number, otherwise the program of the
            // governing patch change or 0.
            PatchId = patchId;
        }

        #region プロパティ
        /// <summary>
        /// NoteOnが発生したトラック番号
        /// </summary>
        public int Track { get; set; }
        /// <summary>
        /// 対応するパッチ番号
        /// </summary>
        public int PatchId { get; set; }
        #endregion
    }
}
