/*
 * Reads a standard MIDI file and, during construction, walks every track once to fill per-track
 * and per-channel note-on and patch-change tables, per-track default volumes and the converted
 * event list. Each melodic note-on gets its patch id from the last matching patch change in
 * PatchChangeEvents. Each percussion note uses its note number instead. Adding or removing
 * time-zero patch changes edits the underlying event collection, then rebuilds the patch tables
 * and re-derives each stored note's patch id.
 */
namespace Quaneno.Audio.Midi
{
    using System.Collections.Generic;
    using System.Linq;
    
    using NAudio.Midi;

    /// <summary>
    /// 通常のMIDIファイルクラス
    /// </summary>
    public class NormalMidiFile : AbstractQuanenoMidiFile
    {
        /// <summary>
        /// トラック別ノートオンイベントの辞書
        /// </summary>
        public Dictionary<int, List<NoteOnEventInfo>> NoteOnEventsByTrack { get; } = new Dictionary<int, List<NoteOnEventInfo>>();

        /// <summary>
        /// チャンネル別ノートオンイベントの辞書
        /// </summary>
        public Dictionary<int, List<NoteOnEventInfo>> NoteOnEventsByChannel { get; } = new Dictionary<int, List<NoteOnEventInfo>>();

        /// <summary>
        /// トラック別パッチチェンジイベントの辞書
        /// </summary>
        internal Dictionary<int, List<PatchChangeEvent>> PatchChangeByTrack { get; } = new Dictionary<int, List<PatchChangeEvent>>();

        /// <summary>
        /// チャンネル別パッチチェンジイベントの辞書
        /// </summary>
        public Dictionary<int, List<PatchChangeEvent>> PatchChangeByChannel { get; } = new Dictionary<int, List<PatchChangeEvent>>();

        /// <summary>
        /// 通常MIDIファイルで使用するMIDIイベント並び順ソータークラス
        /// </summary>
        protected override MidiEventSorterBase CustomMidiEventComparison { get; } = new NoSortMidiEventSorter();

        /// <summary>
        /// トラック番号とボリュームの辞書(0は除く)
        /// </summary>
        public Dictionary<int, int> DefaultTrackVolume { get; } = new Dictionary<int, int>();

        /// <summary>
        /// 通常のMIDIファイルクラスのコンストラクタ
        /// </summary>
        /// <param name="midiFile">パス付きMIDIファイル名</param>
        #pragma warning disable CA2000
        public NormalMidiFile(string midiFile) : this(new System.IO.FileStream(midiFile, System.IO.FileMode.Open, System.IO.FileAccess.Read), midiFile){}
        #pragma warning restore CA2000
        
        /// <summary>
        /// 通常のMIDIファイルクラスのコンストラクタ
        /// </summary>
        /// <param name="stream">MIDIファイルストリーム</param>
        /// <param name="fileName">MIDIファイル名</param>
        public NormalMidiFile(System.IO.Stream stream, string fileName) : base(stream, fileName, int.MaxValue)
        {
            // The filter runs first and is the pass in this class that fills ConvertedMidiEvents,
            // the note tables and DefaultTrackVolume; it uses Dictionary.Add for track volumes, so
            // it must run only once per instance.
            MidiEventFilter();
            MidiPostProcess();
        }

        /// <summary>
        /// MIDIイベントで使用しているチャンネルで最大となる値
        /// </summary>
        /// <value>
        /// チャンネル10を除いた最大チャンネル番号(該当なしの場合は0)
        /// </value>
        public override int UsedMidiMaxChannel
        {
            get
            {
                // Starts below any real channel so that an empty or percussion-only list is
                // reported as 0. Example: converted events on channels 1, 3 and 10 give 3; events
                // only on channel 10 give 0.
                var maxChannel = -1;
                
                foreach (MidiEvent midiEvent in ConvertedMidiEvents)
                {
                    // NAudio numbers channels 1 to 16, and channel 10 is the General MIDI
                    // percussion channel, so it is never counted even when it is the highest.
                    if(midiEvent.Channel != 10 && midiEvent.Channel > maxChannel) maxChannel = midiEvent.Channel;
                }

                return maxChannel != -1 ? maxChannel : 0;
            }
        }

        /// <summary>
        /// MIDIイベントのフィルター(ソートを行わないことが基本方針)
        /// </summary>
        protected sealed override void MidiEventFilter()
        {
            int numTracks = Events.Tracks;

            for(var index = 0; index < numTracks; index++)
            {
                // メインのトラック以外の場合はトラック毎のボリュームに-1を追加する
                if (index != 0)
                {
                    // Each track except track 0 starts at -1, meaning no volume at time 0; a
                    // main-volume change at time 0 replaces it below.
                    DefaultTrackVolume.Add(index, -1);
                }

                foreach (MidiEvent midiEvent in Events.GetTrackEvents(index))
                {
                    MidiEvent midiEventWork = midiEvent;

                    // Only note-on, patch-change, meta, control-change and pitch-wheel commands
                    // are handled; every other command is skipped.
                    switch (midiEventWork.CommandCode)
                    {
                        case MidiCommandCode.NoteOn:
                            var noteOnEvent = midiEventWork as NoteOnEvent;
                            NoteOnProcess(index, noteOnEvent);
                            break;
                        
                        case MidiCommandCode.PatchChange:
                            var patchChangeEvent = midiEvent as PatchChangeEvent;
                            ParsePatchChangeEventByTrack(index, patchChangeEvent);
                            // Each patch change is recorded twice, deduplicated by patch number
                            // within its track and within its channel.
                            ParsePatchChangeEventByChannel(patchChangeEvent);
                            break;
                            
                        case MidiCommandCode.MetaEvent:
                            var metaEvent = midiEventWork as MetaEvent;
                            MetaEventProcess(metaEvent);
                            break;

                        case MidiCommandCode.ControlChange:
                            var controleChangeEvent = midiEventWork as ControlChangeEvent;
                            // A failed cast switches on null and matches no case; controllers
                            // other than modulation and time-zero main volume are dropped.
                            switch (controleChangeEvent?.Controller)
                            {
                                case MidiController.Modulation:
                                    ConvertedMidiEvents.Add(controleChangeEvent);
                                    IsVibratoUse = true;
                                    break;

                                // Only a main-volume change at time 0 counts as the track default;
                                // later volume changes are neither stored nor converted. The
                                // indexer adds the key when it is missing, which is the case for
                                // track 0.
                                case MidiController.MainVolume when controleChangeEvent.AbsoluteTime == 0:
                                    DefaultTrackVolume[index] = controleChangeEvent.ControllerValue;
                                    break;
                            }

                            break;
                        
                        case MidiCommandCode.PitchWheelChange:
                            var pitchWheelChangeEvent = midiEventWork as PitchWheelChangeEvent;
                            // Only pitch-wheel events that cast correctly are kept, and they flag
                            // that the file contains pitch bends.
                            if (pitchWheelChangeEvent != null)
                            {
                                ConvertedMidiEvents.Add(pitchWheelChangeEvent);
                                HasPitchBendEvent = true;
                            }
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// ノートオンイベントの情報解析処理
        /// </summary>
        /// <param name="track">トラック番号</param>
        /// <param name="noteOnEvent">ノートイベント情報</param>
        private void NoteOnProcess(int track, NoteOnEvent noteOnEvent)
        {
            // ノートイベントが飛ばして良いものか判定
            if (NoteInvalid(noteOnEvent))
            {
                return;
            }

            bool isPercussion = noteOnEvent.Channel.IsPercussionChannel();
            
            // The lists are created before the patch lookup, so a note that is later discarded
            // still leaves an empty list for its track and channel.
            if (!NoteOnEventsByTrack.ContainsKey(track)) NoteOnEventsByTrack.Add(track, new List<NoteOnEventInfo>());

            var noteChannel = noteOnEvent.Channel;
            if (!NoteOnEventsByChannel.ContainsKey(noteChannel)) NoteOnEventsByChannel.Add(noteChannel, new List<NoteOnEventInfo>());

            NoteOnEventInfo noteOnEventInfo = null;

            if (isPercussion)
            {
                IsDrumUse = true;
                // Percussion notes use their note number as patch id; PercussionPatchList stays
                // distinct and ascending, e.g. notes 42, 36, 42 leave [36, 42].
                noteOnEventInfo = new NoteOnEventInfo(noteOnEvent, noteOnEvent.NoteNumber);
                
                if (!PercussionPatchList.Contains(noteOnEvent.NoteNumber))
                {
                    PercussionPatchList.Add(noteOnEvent.NoteNumber);
                    PercussionPatchList.Sort();
                }
                
            }
            else
            {
                if (PatchChangeEvents.Count == 0)
                {
                    // パッチチェンジが無い場合はパッチ番号を0として扱い追加
                    noteOnEventInfo = new NoteOnEventInfo(noteOnEvent, 0);
                }
                else
                {
                    // Each patch change on the note's channel at or before its time overwrites the
                    // result, so the last match in list order wins. Example: patch 5 at tick 0 and
                    // patch 24 at tick 480 on channel 1, listed in that order; a note at tick 600
                    // gets 24, one at tick 100 gets 5, and a note on channel 2 gets nothing.
                    foreach (PatchChangeEvent changeEvent in PatchChangeEvents)
                    {
                        // 同チャンネル番号か判定
                        if (noteOnEvent.Channel != changeEvent.Channel) continue;

                        // パッチチェンジイベントのタイミングか判定
                        if (noteOnEvent.AbsoluteTime < changeEvent.AbsoluteTime) continue;

                        // ノートオン情報を生成
                        noteOnEventInfo = new NoteOnEventInfo(noteOnEvent, changeEvent.Patch);
                    }
                }
            }

            // When patch changes exist but none matches the note's channel and time, the note is
            // left out of both tables and the converted list.
            if (noteOnEventInfo == null) return;
            
            // The same NoteOnEventInfo object goes into both tables and the converted list, so a
            // later ChangePatchId is visible through all three.
            NoteOnEventsByTrack[track].Add(noteOnEventInfo);
            NoteOnEventsByChannel[noteChannel].Add(noteOnEventInfo);
            OverMaxChannelList(noteOnEvent, MaxCannel);
            ConvertedMidiEvents.Add(noteOnEventInfo);
        }

        /// <summary>
        /// パッチチェンジイベント情報解析処理(トラック別)
        /// </summary>
        /// <param name="track">トラック番号</param>
        /// <param name="patchChangeEvent">パッチチェンジ情報</param>
        private void ParsePatchChangeEventByTrack(int track, PatchChangeEvent patchChangeEvent)
        {
            // Keeps one event per distinct patch number in each track: the first one seen is
            // stored, and later ones with that patch are skipped whatever their time or channel.
            // Example: patches 5, 24, 5 store only the first 5 and the 24.
            if (!PatchChangeByTrack.ContainsKey(track)) PatchChangeByTrack.Add(track, new List<PatchChangeEvent>());

            var isPatchChange = false;

            foreach (PatchChangeEvent changeEvent in PatchChangeByTrack[track])
            {
                if (changeEvent.Patch == patchChangeEvent.Patch)
                {
                    isPatchChange = true;
                }
            }

            // パッチイベントが未保持の場合は保持リストへ追加
            if(!isPatchChange) PatchChangeByTrack[track].Add(patchChangeEvent);
        }

        /// <summary>
        /// パッチチェンジイベント情報解析処理(チャンネル別)
        /// </summary>
        /// <param name="patchChangeEvent">パッチチェンジ情報</param>
        private void ParsePatchChangeEventByChannel(PatchChangeEvent patchChangeEvent)
        {
            // Keyed by the event's own channel, so patch changes from different tracks on one
            // channel share a list.
            int channel = patchChangeEvent.Channel;
            if (!PatchChangeByChannel.ContainsKey(channel)) PatchChangeByChannel.Add(channel, new List<PatchChangeEvent>());

            var isPatchChange = false;

            foreach (PatchChangeEvent changeEvent in PatchChangeByChannel[channel])
            {
                if (changeEvent.Patch == patchChangeEvent.Patch)
                {
                    isPatchChange = true;
                }
            }
            
            // パッチイベントが未保持の場合は保持リストへ追加
            if(!isPatchChange) PatchChangeByChannel[channel].Add(patchChangeEvent);
        }
        
        /// <summary>
        /// トラック番号を指定してパッチチェンジイベントを生成する。
        /// </summary>
        /// <param name="track">トラック番号</param>
        /// <param name="number">パッチ番号（0-127）</param>
        public void AddDefaultPatchChagneEvent(int track, int number)
        {
            // Track 0 and patch numbers outside 0 to 127 are ignored without an error or a
            // rebuild.
            if (track < 1 || number < 0 || number > 127)
            {
                return;
            }

            var isPatchChange = false;
            IList<MidiEvent> trackEvents = Events.GetTrackEvents(track);
            // Every time-zero patch change in the track receives the new patch; later patch
            // changes are left as they are.
            foreach (MidiEvent midiEvent in trackEvents)
            {
                if (midiEvent.CommandCode != MidiCommandCode.PatchChange)
                {
                    continue;
                }

                var eventInfo = midiEvent as PatchChangeEvent;
                if (eventInfo == null)
                {
                    continue;
                }
                
                if(eventInfo.AbsoluteTime == 0)
                {
                    isPatchChange = true;
                    eventInfo.Patch = number;
                }
            }
            
            if (!isPatchChange)
            {
                // A new time-zero change uses the channel of the track's first note-on; First
                // throws InvalidOperationException if the track has none.
                int trackNoteOnChannel = trackEvents.First(x => x.CommandCode == MidiCommandCode.NoteOn).Channel;

                var patchChangeEvent = new PatchChangeEvent(0, trackNoteOnChannel, number);
                Events.AddEvent(patchChangeEvent, track);
                
            }

            UpdateMidiEvents();
        }

        /// <summary>
        /// トラック番号を指定してパッチチェンジイベントを削除する。
        /// </summary>
        /// <param name="track">トラック番号</param>
        /// <remarks>
        /// トラックに設定されているパッチチェンジイベントを全て削除するため、特定のものだけ削除したい場合は、非対応
        /// </remarks>
        public void RemoveDefaultPatchChagneEvent(int track)
        {
            if (track < 1)
            {
                return;
            }

            // Matches are collected first and removed afterwards, because removing from the list
            // while enumerating it would invalidate the foreach.
            List<PatchChangeEvent> deletePatchChangeEvent = new List<PatchChangeEvent>();
            IList<MidiEvent> trackEvents = Events.GetTrackEvents(track);
            // パッチチェンジイベントを取得
            foreach (MidiEvent midiEvent in trackEvents)
            {
                if (midiEvent.CommandCode != MidiCommandCode.PatchChange)
                {
                    continue;
                }

                var patchChangeEvent = midiEvent as PatchChangeEvent;
                if (patchChangeEvent == null)
                {
                    continue;
                }

                // Only time-zero patch changes are removed; later ones stay in the track.
                if(patchChangeEvent.AbsoluteTime == 0)
                {
                    deletePatchChangeEvent.Add(patchChangeEvent);
                }
            }
            // 取得したパッチチェンジイベントを削除
            foreach(PatchChangeEvent patchChangeEvent in deletePatchChangeEvent)
            {
                Events.GetTrackEvents(track).Remove(patchChangeEvent);
            }

            UpdateMidiEvents();
        }

        /// <summary>
        /// パッチチェンジイベントの修正時、再度解析と各情報を再計算する。
        /// </summary>
        private void UpdateMidiEvents()
        {
            // The tables are cleared and refilled from every track, track 0 included, because an
            // edit can change which event is the first for a patch.
            PatchChangeByTrack.Clear();
            PatchChangeByChannel.Clear();
            
            for (int track = 0; track < Events.Tracks; track++)
            {
                foreach (MidiEvent midiEvent in Events.GetTrackEvents(track))
                {
                    if (midiEvent.CommandCode != MidiCommandCode.PatchChange)
                    {
                        continue;
                    }

                    var patchChangeEvnet = midiEvent as PatchChangeEvent;
                    ParsePatchChangeEventByTrack(track, patchChangeEvnet);
                    ParsePatchChangeEventByChannel(patchChangeEvnet);
                }
            }
            GetInstrumentsPatchEvent();
            // Runs after the tables are rebuilt and matches notes against PatchChangeEvents by the
            // same channel and time rule as NoteOnProcess.
            UpdateNotePatchId();
            UpdateInstrumentPatchList();
        }

        /// <summary>
        /// ノートイベントのパッチイベントを更新
        /// </summary>
        /// <remarks>
        /// パッチチェンジイベントの修正時に、ノートイベントのパッチイベントも更新
        /// </remarks>
        private void UpdateNotePatchId()
        {
            // Each stored note sits in one channel list, so this reaches each note once. A note
            // that no patch change matches keeps its current id; after a removal it does not
            // revert to 0.
            foreach(List<NoteOnEventInfo> noteOnEvents in NoteOnEventsByChannel.Values)
            {
                foreach (NoteOnEventInfo noteOnEventInfo in noteOnEvents)
                {
                    foreach (PatchChangeEvent patchChangeEvent in PatchChangeEvents)
                    {
                        if (noteOnEventInfo.Channel != patchChangeEvent.Channel)
                        {
                            continue;
                        }

                        if (noteOnEventInfo.AbsoluteTime < patchChangeEvent.AbsoluteTime)
                        {
                            continue;
                        }

                        // Skips only the assignment; the loop continues, so the last match in list
                        // order still decides the final id.
                        if (noteOnEventInfo.PatchId == patchChangeEvent.Patch)
                        {
                            continue;
                        }

                        noteOnEventInfo.ChangePatchId(patchChangeEvent.Patch);
                    }
                }
            }
        }
    }
}
