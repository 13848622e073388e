/*
 * Holds a parsed MIDI file and derives playback facts from its events: a tempo map for converting
 * between ticks and milliseconds, pitch-bend ranges and kept bend events, the patch changes per
 * channel and the note range each patch uses, and peak note polyphony. The constructor collects
 * patch changes and pitch-bend data from the raw tracks. Derived classes fill ConvertedMidiEvents
 * through MetaEventProcess and PatchChangeEventProcess, then call MidiPostProcess, which trims the
 * events and sets InstrumentPatchList and LastMidiEventTime. Marker text events are kept on track
 * 0 and mirrored in MarkerEvents. MidiModify round-trips the events through a temporary file so
 * IMidiModify steps can edit a separate collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Util;
using NAudio.Midi;
using Quaneno.Audio.Md2;

namespace Quaneno.Audio.Midi
{
    public abstract class AbstractQuanenoMidiFile : AbstractQuanenoToneFile, IMidiInfoResult
    {
        /// <summary>
        /// Index of the track that holds marker events; every marker insert, lookup and removal
        /// works on this track only.
        /// </summary>
        private const int TextEventTrack = 0;
        /// <summary>
        /// Filled by MetaEventProcess from SetTempo events and read only through TempoEvents. If
        /// the getter has already added its 120 BPM default, a tempo read later at tick 0 goes
        /// after it, and FindTempoEvent then picks the later one.
        /// </summary>
        private readonly List<TempoEvent> _tempoEventList = new List<TempoEvent>();

        public override List<TempoEvent> TempoEvents
        {
            get
            {
                // The getter never returns an empty list. On the first read of an empty list it
                // stores 500,000 microseconds per quarter note at tick 0, which is 120 BPM, and
                // that entry stays in the list.
                if (_tempoEventList.Count == 0)
                {
                    // MIDIファイルにデフォルトテンポ（Format SMF Level 0, Format SMF Level 1)
                    // 未定義の場合相当のテンポ情報を付与する。
                    _tempoEventList.Add(new TempoEvent(500000, 0));
                }

                return _tempoEventList;
            }
        }
        
        /// <summary>
        /// Divisor for the bend-change threshold. With the default of 8 and a 2-semitone range
        /// (4096 per semitone), a bend is kept only after it moves at least 512, an eighth of a
        /// semitone.
        /// </summary>
        protected virtual int PitchBendSemitoneScale { get; } = 8;

        public abstract int UsedMidiMaxChannel { get; }

        public long LastMidiEventTime { get; protected set; }

        /// <summary>
        /// Set by FindMaxUsedPitchBendSemitone: 0 when no bend was kept, 2 when bends exist but no
        /// range was set, otherwise the largest range found in any track.
        /// </summary>
        public int MaxUsedPitchBendSemitone { get; private set; }

        /// <summary>
        /// Tick of the note at which OverMaxChannelList last raised UsedChannelCount.
        /// </summary>
        public long MaxChannelCountLocationTick { get; private set; }
        public MidiLocation MaxChannelCountLocation => MidiEventHelper.CalculateMidiLocation(TimeSignatures, DeltaTicksPerQuarterNote, -1, MaxChannelCountLocationTick);
        public long MaxNoteOffTime { get; private set; }

        public bool IsDrumUse { get; protected set; }

        public bool HasPitchBendEvent { get; protected set; }

        public bool IsVibratoUse { get; protected set; }
        /// <summary>
        /// Length of the song in milliseconds, from tick 0 up to LastMidiEventTime, following the
        /// tempo map.
        /// </summary>
        public double TotalTime => CalculateTickToTime(LastMidiEventTime);
        /// <summary>
        /// Stays null until MidiPostProcess or UpdateInstrumentPatchList runs.
        /// </summary>
        public Dictionary<int, MidiUsedPitch> InstrumentPatchList { get; private set; }

        public virtual Dictionary<int, bool> DuplicateSnNumberByChannel { get; } = new Dictionary<int, bool>();

        public MidiLocation TickToLocation(long absoluteTickValue)
        {
            return MidiEventHelper.CalculateMidiLocation(TimeSignatures, DeltaTicksPerQuarterNote, -1, absoluteTickValue);
        }

        /// <summary>
        /// Opens the file for reading and passes the stream and path on to the other constructor.
        /// </summary>
        protected AbstractQuanenoMidiFile(string midiFile, int maxCannel) :
            this(new FileStream(midiFile, FileMode.Open, FileAccess.Read), midiFile, maxCannel)
        {
        }

        /// <summary>
        /// Runs after the base class has read the stream, because every step below reads Events.
        /// Patch changes and pitch-bend data are collected here. ConvertedMidiEvents is still empty
        /// at this point.
        /// </summary>
        protected AbstractQuanenoMidiFile(Stream stream, string fileName, int maxCannel)
            : base(stream, fileName)
        {
            MaxCannel = maxCannel;
            GetInstrumentsPatchEvent();
            GetPitchWheelRange();
            VisitTimeSignatrue();
        }

        /// <summary>
        /// TempoEventからこのTempoEventが始まるまで総計時間を計算する。
        /// </summary>
        /// <param name="absoluteTickValue"> TempoEventの始まる時間。単位は分解能に応じてtick(4分音符=分解能)。</param>
        /// <returns>このTempoEventが始まるまで経過時間。単位はms。</returns>
        public double CalculateTickToTime(long absoluteTickValue)
        {
            // Builds a list of segment boundaries: tick 0 with the tempo in effect there, each
            // tempo change strictly between 0 and the target, and the target tick itself. Each
            // segment is then converted with the tempo at its start. Example: at 480 PPQ with 120
            // BPM from 0 and 60 BPM from 960, a target of 1440 gives segments 0–960 and 960–1440.
            var tempoChangeEventTickValueList = new List<TempoEvent>();
            tempoChangeEventTickValueList.Add(new TempoEvent(
                FindTempoEvent(0).MicrosecondsPerQuarterNote,
                0));

            foreach (var tempoEvent in TempoEvents)
            {
                var tempoTickValue = tempoEvent.AbsoluteTime;
                if (tempoTickValue > 0 && tempoTickValue < absoluteTickValue)
                {
                    tempoChangeEventTickValueList.Add(tempoEvent);
                }
            }
            tempoChangeEventTickValueList.Add(new TempoEvent(
                FindTempoEvent(absoluteTickValue).MicrosecondsPerQuarterNote,
                absoluteTickValue));

            double time = 0D;
            // The segments are taken in list order, so TempoEvents needs to be in ascending tick
            // order. A target of 0 gives a single zero-length segment and returns 0.
            for (var i = 0; i < tempoChangeEventTickValueList.Count - 1; i++)
            {
                var diffTick = tempoChangeEventTickValueList[i + 1].AbsoluteTime -
                               tempoChangeEventTickValueList[i].AbsoluteTime;
                time += MidiEventHelper.TickToTime(diffTick, tempoChangeEventTickValueList[i].Tempo,
                    DeltaTicksPerQuarterNote);

            }

            return time;
        }

        /// <summary>
        /// 総計時間からTempoEventが始まるまで
        /// </summary>
        /// <param name="time"> 総計時間</param>
        /// <returns>この時間のTick数</returns>
        public long CalculateTimeToTick(double time)
        {
            // Works out the start time of every tempo event by calling CalculateTickToTime for
            // each one. The time is then located between two starts and the remainder is converted
            // at that segment's tempo.
            var tempoEventStartTimeList = new List<double>();
            foreach (var tempoEvent in TempoEvents)
            {
                var startTime = CalculateTickToTime(tempoEvent.AbsoluteTime);
                tempoEventStartTimeList.Add(startTime);
            }

            var index = -1;
            for (var i = 0; i < tempoEventStartTimeList.Count - 1; i++)
            {
                var curStartTime = tempoEventStartTimeList[i];
                var nextStartTime = tempoEventStartTimeList[i + 1];

                if (curStartTime <= time && time < nextStartTime)
                {
                    index = i;
                    break;
                }
            }

            // No interval matched. This covers times at or after the last tempo's start, and also
            // times before the first start, such as negative input. The last tempo is used in that
            // case.
            if (index == -1)
            {
                index = tempoEventStartTimeList.Count - 1;
            }

            var tempoval = TempoEvents[index].Tempo;
            // Tempo is in beats per minute, so the divisor is milliseconds per tick. Example: 120
            // BPM at 480 PPQ gives 60/120×1000/480 ≈ 1.0417 ms, and 1000 ms past the segment start
            // becomes 960 ticks.
            double dtick = (time - tempoEventStartTimeList[index]) / (60.0 / tempoval * 1000.0 / DeltaTicksPerQuarterNote);

            dtick = TempoEvents[index].AbsoluteTime + dtick;
            long result;
            // A value within 0.000001 above a whole number is truncated; anything else rounds half
            // up. For example, 960.0000001 becomes 960, 959.9999999 becomes 960 and 959.5 becomes
            // 960.
            if (Math.Abs(dtick % 1) > 0.000001)
            {
                result = (long)(dtick + 0.5);
            }
            else
            {
                result = (long)dtick;
            }

            return result;
        }

        /// <summary>
        /// Returns the last event, in list order, whose tick is at or before the given tick. If
        /// none matches, such as for a negative tick, it falls back to the first tempo event.
        /// </summary>
        public TempoEvent FindTempoEvent(long eventAbsoluteTime)
        {
            TempoEvent ret = null;
            foreach (var tempoEvent in TempoEvents)
            {
                if (eventAbsoluteTime >= tempoEvent.AbsoluteTime)
                {
                    ret = tempoEvent;
                }
            }
            return ret ?? TempoEvents.First();
        }

        /// <summary>
        /// Does nothing if a text event with the same text and tick already exists on track 0.
        /// Otherwise the marker goes both into the track and into MarkerEvents, which is kept
        /// sorted by tick.
        /// </summary>
        public void InsertMarkerEvent(string markerName, long absoluteTime)
        {
            if (FindMarkerEvent(markerName, absoluteTime) != null)
            {
                return;
            }

            var textEvent = new TextEvent(markerName, MetaEventType.Marker, absoluteTime);
            Events.AddEvent(textEvent, TextEventTrack);
            MarkerEvents.Add(textEvent);
            MarkerEvents.Sort(MarkerEventCompare);
        }

        /// <summary>
        /// Removes the last text event on track 0 that matches both text and tick, from the track
        /// and from MarkerEvents.
        /// </summary>
        public void RemoveMarkerEvent(string markerName, long absoluteTime)
        {
            var markEvent = FindMarkerEvent(markerName, absoluteTime);
            Events.GetTrackEvents(TextEventTrack).Remove(markEvent);
            MarkerEvents.Remove(markEvent);
            MarkerEvents.Sort(MarkerEventCompare);
        }

        /// <summary>
        /// Takes each entry of MarkerEvents off track 0, then empties the list. Text events on
        /// track 0 that were never in MarkerEvents stay.
        /// </summary>
        public void RemoveAllMarkerEvent()
        {
            foreach (var marker in MarkerEvents)
            {
                Events.GetTrackEvents(TextEventTrack).Remove(marker);
            }
            MarkerEvents.Clear();
        }

        /// <summary>
        /// The old marker is removed first. If the replacement text and tick already exist, the
        /// insert is skipped, and the old marker is still gone.
        /// </summary>
        public void ReplaceMarkerEvent(string markerName, long absoluteTime, string replaceName, long replaceTime)
        {
            RemoveMarkerEvent(markerName, absoluteTime);
            InsertMarkerEvent(replaceName, replaceTime);
        }

        /// <summary>
        /// Exports the current events to a temporary .mid file and loads it back as a
        /// NormalMidiFile. Its tracks are copied into a collection that keeps type 0, or type 1 for
        /// any other format, with the same resolution.
        /// </summary>
        public NormalMidiFile MidiModify(List<IMidiModify> midiModifyList)
        {
            var tempFullPath = Path.Combine(TempFileManager.RequestTempFilePath("mid"));
            MidiFile.Export(tempFullPath, Events);
            var normalMidiFile = new NormalMidiFile(tempFullPath);
            // 元ファイルのTypeを引き継ぐ
            var modifiedMidiEvents =
                new MidiEventCollection(normalMidiFile.Events.MidiFileType == 0 ? 0 : 1,
                    normalMidiFile.DeltaTicksPerQuarterNote);

            foreach (IList<MidiEvent> normalMidiFileEvent in normalMidiFile.Events)
            {
                modifiedMidiEvents.AddTrack(normalMidiFileEvent);
            }

            // The modifiers run in list order, and each one gets the collection the previous one
            // returned.
            foreach (var modify in midiModifyList)
            {
                modifiedMidiEvents = modify.Modify(modifiedMidiEvents);
            }

            // The result is written to the same temporary path and loaded again, carrying this
            // file's FilePath. The finally block deletes the temporary file whether or not export
            // or loading throws.
            try
            {
                modifiedMidiEvents.PrepareForExport();
                MidiFile.Export(tempFullPath, modifiedMidiEvents);
                return new NormalMidiFile(tempFullPath)
                {
                    FilePath = FilePath
                };
            }
            finally
            {
                if (File.Exists(tempFullPath))
                {
                    File.Delete(tempFullPath);
                }
            }
        }

        public void SaveMidi(string outputPath)
        {
            // PrepareForExport modifies Events in place before writing, so the in-memory events
            // change too.
            Events.PrepareForExport();
            MidiFile.Export(outputPath, Events);
        }

        protected int MaxCannel { get; }

        /// <summary>
        /// Matches any TextEvent on track 0, whatever its meta type, by exact text and tick. When
        /// several match, the last one in track order is returned; null means no match.
        /// </summary>
        private TextEvent FindMarkerEvent(string markerName, long absoluteTime)
        {
            var eventList = Events.GetTrackEvents(TextEventTrack);
            TextEvent ret = null;
            foreach (var midiEvent in eventList)
            {
                if (midiEvent is TextEvent)
                {
                    var textEvent = midiEvent as TextEvent;
                    if (textEvent.Text == markerName && textEvent.AbsoluteTime == absoluteTime)
                    {
                        ret = textEvent;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Each entry goes through InsertMarkerEvent, so duplicates of existing markers are
        /// skipped.
        /// </summary>
        private void InsertMarkerEvents(IEnumerable<TextEvent> insertMarkerLists)
        {
            foreach (var insertEvent in insertMarkerLists)
            {
                InsertMarkerEvent(insertEvent.Text, insertEvent.AbsoluteTime);
            }
        }

        public List<TextEvent> MarkerEvents { get; } = new List<TextEvent>();

        public List<PatchChangeEvent> PatchChangeEvents { get; } = new List<PatchChangeEvent>();

        public List<int> PercussionPatchList { get; } = new List<int>();

        /// <summary>
        /// Orders by tick only. List.Sort is not stable, so markers that share a tick may change
        /// their relative order.
        /// </summary>
        private static int MarkerEventCompare(MidiEvent x, MidiEvent y)
        {
            if (x.AbsoluteTime > y.AbsoluteTime)
            {
                return 1;
            }

            if (x.AbsoluteTime < y.AbsoluteTime)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// For each collected patch change, scans every NoteOnEventInfo in ConvertedMidiEvents with
        /// the same patch, outside channel 10, and records the lowest and highest note. Patches
        /// with no notes get no entry.
        /// </summary>
        private Dictionary<int, MidiUsedPitch> GetInstrumentPatchList()
        {
            var instrumentPatchList = new Dictionary<int, MidiUsedPitch>();

            foreach (PatchChangeEvent patchChangeEvent in PatchChangeEvents)
            {
                var isUseNote = false;
                // The bounds start crossed. The reported low can therefore never exceed 119, and
                // the high can never be below 24. For example, notes 10 and 15 alone give the
                // range 10–24.
                var minUsedNote = 119;
                var maxUsedNote = 24;

                foreach (var noteInfo in ConvertedMidiEvents.OfType<NoteOnEventInfo>())
                {
                    if (noteInfo.PatchId == patchChangeEvent.Patch && noteInfo.Channel != 10)
                    {
                        if (noteInfo.NoteNumber < minUsedNote)
                        {
                            minUsedNote = noteInfo.NoteNumber;
                        }

                        if (noteInfo.NoteNumber > maxUsedNote)
                        {
                            maxUsedNote = noteInfo.NoteNumber;
                        }
                        
                        isUseNote = true;
                    }
                }

                if (isUseNote)
                {
                    var temp = new MidiUsedPitch(minUsedNote, maxUsedNote);
                    // The range depends only on the patch number, so repeated patch changes for
                    // the same patch would give the same value; the first one is kept.
                    if (!instrumentPatchList.ContainsKey(patchChangeEvent.Patch))
                    {
                        instrumentPatchList.Add(patchChangeEvent.Patch, temp);
                    }
                }
            }

            // The dictionary is rebuilt in ascending patch order so callers enumerate patches
            // sorted.
            instrumentPatchList = instrumentPatchList
                .OrderBy(x => x.Key)
                .ToDictionary(x => x.Key, x => x.Value);

            return instrumentPatchList;
        }

        /// <summary>
        /// Collects every non-percussion patch change from all tracks, in track order and then
        /// event order. When two changes share a channel and tick, only the last one seen survives.
        /// For example, patch 5 then patch 7 on channel 1 at tick 0 leaves only patch 7.
        /// </summary>
        protected void GetInstrumentsPatchEvent()
        {
            PatchChangeEvents.Clear();

            var overLapPatchChange = new List<PatchChangeEvent>();
            var track = Events.Tracks;
            for (var i = 0; i < track; i++)
            {
                foreach (MidiEvent midiEvent in Events.GetTrackEvents(i))
                {
                    if (midiEvent.CommandCode != MidiCommandCode.PatchChange)
                    {
                        continue;
                    }

                    if (!(midiEvent is PatchChangeEvent patchChangeEvent) ||
                        MidiEventHelper.IsPercussionChannel(patchChangeEvent.Channel))
                    {
                        continue;
                    }

                    // Every earlier match for the same channel and tick is queued for removal.
                    // With three such events A, B, C the queue holds A, A, B, and removing them
                    // leaves C.
                    overLapPatchChange.AddRange(PatchChangeEvents.Where(patch =>
                            patch.Channel == patchChangeEvent.Channel && patch.AbsoluteTime == patchChangeEvent.AbsoluteTime)
                        );
                    PatchChangeEvents.Add(patchChangeEvent);
                }
            }

            foreach (var patch in overLapPatchChange)
            {
                PatchChangeEvents.Remove(patch);
            }

            // The final list is sorted by tick only.
            PatchChangeEvents.Sort(PatchChangeEventComparison);
        }

        /// <summary>
        /// Scans each track for RPN data entries, which set the bend range, and for pitch-wheel
        /// events that moved enough to matter. The threshold and last kept bend are reset per
        /// track, not per channel.
        /// </summary>
        private void GetPitchWheelRange()
        {
            var track = Events.Tracks;
            for (var i = 0; i < track; i++)
            {
                // int.MaxValue makes the first bend of a track always differ enough to be kept.
                // The 0x1000 (4096) starting value is 8192 divided by a default range of 2.
                var prevPichWheelEvent = int.MaxValue;
                long prevPichWheelEventTick = -1;
                long changePitch2Semitone = 0x1000;
                bool isCollectpathRpn = false;

                foreach (MidiEvent quanenoMidiEvent in Events.GetTrackEvents(i))
                {
                    switch (quanenoMidiEvent.CommandCode)
                    {
                        case MidiCommandCode.ControlChange:
                        {
                            if (!(quanenoMidiEvent is ControlChangeEvent ctrlChngEvent))
                            {
                                break;
                            }

                            // Either RPN byte arms the flag. The next data entry is then taken as
                            // a bend range, whichever parameter number was selected.
                            // Controllers 100 and 101 select the registered parameter (LSB, MSB);
                            // controller 6 is its data entry.
                            if (ctrlChngEvent.Controller == (MidiController)100
                                || ctrlChngEvent.Controller == (MidiController)101)
                            {
                                isCollectpathRpn = true;
                            }

                            if (ctrlChngEvent.Controller == (MidiController)6 && isCollectpathRpn)
                            {
                                // pitchbendRangeの解釈は未定義であり、（レポートによると一部では0から解釈するものもある。）
                                // 最低値を設定している。
                                if (ctrlChngEvent.ControllerValue == 0)
                                {
                                    // The clamp to 1–12 writes back into the event itself, so an
                                    // exported file carries the clamped value as well.
                                    ctrlChngEvent.ControllerValue = 1;
                                }

                                if (ctrlChngEvent.ControllerValue > 12)
                                {
                                    ctrlChngEvent.ControllerValue = 12;
                                }

                                PitchWheelRangeSettings.Add(new PitchWheelRangeSetting(ctrlChngEvent.Channel,
                                    ctrlChngEvent.AbsoluteTime, ctrlChngEvent.ControllerValue));
                                // This is integer division: a range of 12 gives 682, and with the
                                // default scale of 8 the bend threshold becomes 85.
                                changePitch2Semitone = 8192 / ctrlChngEvent.ControllerValue;
                                isCollectpathRpn = false;
                            }

                            break;
                        }

                        case MidiCommandCode.PitchWheelChange:
                        {
                            if (!(quanenoMidiEvent is PitchWheelChangeEvent pitchWheel))
                            {
                                break;
                            }

                            // && binds tighter than ||. A bend is kept if it moved past the
                            // threshold, or the previous one was centre (8192), and it is not on
                            // the same tick as the last kept bend. A bend to exactly 8192 is
                            // always kept, even on a repeated tick.
                            if (((Math.Abs(pitchWheel.Pitch - prevPichWheelEvent) >=
                                  changePitch2Semitone / PitchBendSemitoneScale ||
                                  // PichWheelEventが最大値または初期値に移動すると3セント以内でもベンドが切れるような動きになるため
                                  // したのOr条件を設定
                                  prevPichWheelEvent == 8192)
                                 // 同じ終時間を持つピッチベンドイベントは同じものを指しているので
                                 // 起動時に重複しているものを省く
                                 && pitchWheel.AbsoluteTime != prevPichWheelEventTick ||
                                 // PichWheelEventが最大値または初期値に移動するとき
                                 pitchWheel.Pitch == 8192))
                            {
                                PitchWheelEvents.Add(pitchWheel);

                                prevPichWheelEvent = pitchWheel.Pitch;
                                prevPichWheelEventTick = pitchWheel.AbsoluteTime;
                                HasPitchBendEvent = true;
                            }

                            break;
                        }
                    }
                }
            }

            FindMaxUsedPitchBendSemitone();
        }

        /// <summary>
        /// Protected so a derived class can recompute it after changing PitchWheelRangeSettings or
        /// HasPitchBendEvent.
        /// </summary>
        protected void FindMaxUsedPitchBendSemitone()
        {
            if (!HasPitchBendEvent)
            {
                MaxUsedPitchBendSemitone = 0;
                return;
            }

            // ピッチベンド幅の最大値を検出する。指定しない場合は2として出力する。
            MaxUsedPitchBendSemitone = PitchWheelRangeSettings.Count == 0
                ? 2
                : PitchWheelRangeSettings.Max(x => x.SemitoneNumber);
        }
        public Dictionary<long, NoteEvent> OverMaxChannelNote { get; } = new Dictionary<long, NoteEvent>();

        public List<MidiEvent> ConvertedMidiEvents { get; private set; } = new List<MidiEvent>();

        /// <summary>
        /// Raises a note shorter than 15 ticks to 15. In NAudio, setting NoteLength moves the
        /// paired off event.
        /// </summary>
        protected void PercussionNoteTickProcess(NoteOnEvent noteOn)
        {
            if (noteOn.NoteLength < 15)
            {
                noteOn.NoteLength = 15;
            }
        }

        public List<PitchWheelRangeSetting> PitchWheelRangeSettings { get; } = new List<PitchWheelRangeSetting>();

        public long EndTick { get; protected set; } = -1;

        public int UsedChannelCount { get; private set; } = -1;

        public Dictionary<int, CpuLoadingResult> CpuLoading { get; internal set; } = new Dictionary<int, CpuLoadingResult>();

        public List<PitchWheelChangeEvent> PitchWheelEvents { get; } = new List<PitchWheelChangeEvent>();

        /// <summary>
        /// Counts notes across all tracks whose span covers the start tick of currentNote. This
        /// includes currentNote itself when it is among the events and has an off event. Example:
        /// two notes from tick 0 lasting 480, and currentNote at 240, gives a count of 3.
        /// </summary>
        protected void OverMaxChannelList(NoteOnEvent currentNote, int limitedMaxChannel)
        {
            var simultaneousKeyPressCount = 0; //同時に押鍵している数の初期化
            // Every track is scanned, and notes without an off event never count. Each call scans
            // every note, so checking all notes takes quadratic time.
            for (var track = 0; track < Tracks; track++)
            {
                foreach (var midiEvent in Events.GetTrackEvents(track))
                {
                    if (midiEvent.CommandCode != MidiCommandCode.NoteOn)
                    {
                        continue;
                    }

                    if (!(midiEvent is NoteOnEvent midiNote) || midiNote.OffEvent == null)
                    {
                        continue;
                    }

                    if (!Contains(currentNote.AbsoluteTime, midiNote.AbsoluteTime, midiNote.NoteLength))
                    {
                        continue;
                    }

                    //現在値を+1
                    simultaneousKeyPressCount++;
                }
            }

            //最大同時発音数を越えた場合
            if (simultaneousKeyPressCount > UsedChannelCount)
            {
                // UsedChannelCount starts at -1, so the first call always sets it. Later calls
                // only raise it on a strictly higher count, which keeps the tick of the first note
                // that reached the peak.
                UsedChannelCount = simultaneousKeyPressCount;
                MaxChannelCountLocationTick = currentNote.AbsoluteTime;
            }

            // 分解能ごとにチャンネル数の許容値が違うため
            // 再生時に正しいチャン数となるようノートイベントを属性付け
            if (simultaneousKeyPressCount > limitedMaxChannel &&
                !OverMaxChannelNote.ContainsKey(currentNote.AbsoluteTime))
            {
                // Only the first over-limit note for each start tick is recorded, because the
                // dictionary is keyed by tick.
                OverMaxChannelNote.Add(currentNote.AbsoluteTime, currentNote);
            }
        }

        /// <summary>
        /// The span is half-open. A note at tick 0 lasting 480 covers tick 479 but not 480, so a
        /// note starting where another ends is not counted as overlapping.
        /// </summary>
        private static bool Contains(
            long newStartTime,
            long noteStartTime,
            long noteDuration)
        {
            // if the notes at such a position as to overlap, including the end of the note
            // 音符の終わりも含めて、重ねるような位置にノートがある場合
            return newStartTime >= noteStartTime && newStartTime < noteStartTime + noteDuration;
        }


        /// <summary>
        /// Expects ConvertedMidiEvents to be filled already. The order of steps matters: end of
        /// notes, trimming, patch ranges, unused patch removal, sort, the serial-number hook, and
        /// last event time.
        /// </summary>
        protected void MidiPostProcess()
        {
            //最後のイベントを検出する
            foreach (var noteInfo in ConvertedMidiEvents.OfType<NoteOnEventInfo>())
            {
                // Velocity 0 entries are skipped. Every other entry needs a non-null OffEvent.
                if (noteInfo.Velocity == 0)
                {
                    continue;
                }

                if ((long)noteInfo.OffEvent.AbsoluteTime > MaxNoteOffTime)
                {
                    MaxNoteOffTime = noteInfo.OffEvent.AbsoluteTime;
                }
            }

            //最後のNoteイベント終了より長いMetaイベントを削除する
            foreach (var midiEvent in ConvertedMidiEvents.Where(convertedMidiEvent => (long)convertedMidiEvent.AbsoluteTime > MaxNoteOffTime).Select(
                         convertedMidiEvent => new { convertedMidiEvent, metaEvent = convertedMidiEvent as MetaEvent })
                         .Where(a => a.metaEvent == null || a.metaEvent.MetaEventType != MetaEventType.Marker).Select(a => a.convertedMidiEvent).ToList())
            {
                // Markers are kept even past the last note-off. Every other event later than it,
                // meta or not, is dropped. ToList materialises the selection first, so removing
                // does not alter the sequence being enumerated.
                ConvertedMidiEvents.Remove(midiEvent);
            }

            // The ranges are computed after trimming, so events removed above no longer count
            // toward a patch.
            InstrumentPatchList = GetInstrumentPatchList();

            //使用分のみ残す
            var deleteTarget = new List<PatchChangeEvent>();
            foreach (var patch in PatchChangeEvents)
            {
                if (!InstrumentPatchList.Keys.Contains(patch.Patch))
                {
                    deleteTarget.Add(patch);
                }
            }

            // Patch changes whose patch has no notes are taken out of both lists, so the two stay
            // consistent.
            foreach (var patch in deleteTarget)
            {
                PatchChangeEvents.RemoveAll(s => s == patch);
                ConvertedMidiEvents.RemoveAll(s => s == patch);
            }

            // The list is replaced by a newly sorted one, not sorted in place.
            ConvertedMidiEvents = CustomMidiEventComparison.SortEvents(ConvertedMidiEvents).ToList();

            SetNoteConvertSerialNumber();

            // Last throws if no events remain. Otherwise the result is the later of the last
            // event's tick and the last note-off.
            LastMidiEventTime = ConvertedMidiEvents.Last().AbsoluteTime > MaxNoteOffTime
                ? (long)ConvertedMidiEvents.Last().AbsoluteTime
                : MaxNoteOffTime;
        }

        /// <summary>
        /// Recomputes patch ranges from the current ConvertedMidiEvents without the trimming done
        /// in MidiPostProcess.
        /// </summary>
        protected void UpdateInstrumentPatchList()
        {
            InstrumentPatchList = GetInstrumentPatchList();
        }

        /// <summary>
        /// Same tick-only order as the marker comparer. Ties are left to List.Sort, which is not
        /// stable.
        /// </summary>
        private static int PatchChangeEventComparison(PatchChangeEvent x, PatchChangeEvent y)
        {
            if (x.AbsoluteTime < y.AbsoluteTime)
            {
                return -1;
            }

            if (x.AbsoluteTime > y.AbsoluteTime)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Only markers, end-of-track and tempo events are handled; any other meta type is ignored
        /// here.
        /// </summary>
        protected void MetaEventProcess(MetaEvent metaEvent)
        {
            switch (metaEvent.MetaEventType)
            {
                case MetaEventType.Marker:
                {
                    if (metaEvent is TextEvent markerEvent)
                    {
                        // A marker is kept only if its text parses as an InsertMarker. Unparsable
                        // markers reach neither MarkerEvents nor ConvertedMidiEvents.
                        if (InsertMarker.TryParse(markerEvent.Text, out var result))
                        {
                            MarkerEvents.Add(markerEvent);
                            ConvertedMidiEvents.Add(markerEvent);
                        }
                    }

                    break;
                }

                case MetaEventType.EndTrack:
                {
                    // EndTick starts at -1 and ends as the latest end-of-track tick over all
                    // tracks passed in.
                    if (metaEvent.AbsoluteTime > EndTick)
                    {
                        EndTick = metaEvent.AbsoluteTime;
                    }

                    break;
                }

                case MetaEventType.SetTempo:
                {
                    if (metaEvent is TempoEvent tempoEvent)
                    {
                        // Tempo events are appended in call order, and lookups assume ticks
                        // ascend, so they should arrive sorted by tick.
                        _tempoEventList.Add(tempoEvent);
                        ConvertedMidiEvents.Add(tempoEvent);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Passes a patch change on only if it is not percussion and survived the de-duplication in
        /// GetInstrumentsPatchEvent.
        /// </summary>
        protected void PatchChangeEventProcess(PatchChangeEvent patchChangeEvent)
        {
            if (MidiEventHelper.IsPercussionChannel(patchChangeEvent.Channel))
            {
                return;
            }

            if (PatchChangeEvents.Contains(patchChangeEvent))
            {
                ConvertedMidiEvents.Add(patchChangeEvent);
            }
        }

        /// <summary>
        /// Called by MidiPostProcess after sorting; does nothing unless overridden.
        /// </summary>
        protected virtual void SetNoteConvertSerialNumber()
        {
        }

        /// <summary>
        /// Derived classes implement this to decide which events go into ConvertedMidiEvents.
        /// </summary>
        protected abstract void MidiEventFilter();
    }
}
