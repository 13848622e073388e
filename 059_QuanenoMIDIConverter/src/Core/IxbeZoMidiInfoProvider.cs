/*
 * Reads a MIDI file and keeps only what the IxbeZo path converts: main-volume controller changes,
 * pitch-bend range settings, thinned pitch-wheel changes, and paired note-on/note-off records,
 * while patch changes and meta events go to their own handlers. The constructor runs the steps in
 * a fixed order: it clears the inherited pitch-wheel range settings, filters the events, finds the
 * pitch-bend semitone from the converted events, then post-processes. Filtering ends by
 * renumbering the used melodic channels 1, 2, 3 and so on, and by removing every event whose
 * renumbered channel is above 4. Serial numbering then gives each note one of 8 rotating slots,
 * per channel for V1 or across the whole file for V2, and records whether any note found its next
 * slot still sounding.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// IxbeZo音源のMIDIファイル変換処理を行います。
    /// </summary>
    internal class IxbeZoMidiInfoProvider : AbstractQuanenoMidiFile
    {
        /// <summary>
        /// ピッチベンドイベントをどのくらいの間隔にあるかを確認するのに使用する数値です。
        /// </summary>
        protected override int PitchBendSemitoneScale { get; } = 4;

        /// <summary>
        /// シリアルナンバー
        /// </summary>
        private int _serialNumber = 0;

        /// <summary>
        /// ファームのシリアル管理数
        /// </summary>
        private const int FwSnNumberCount = 8;

        /// <summary>
        /// ベロシティリスト
        /// </summary>
        private readonly List<int> _noteOnVelocityList = new List<int>();

        /// <summary>
        /// チャンネルごとのノート数
        /// </summary>
        private readonly Dictionary<int, int> _noteChannelInfo = new Dictionary<int, int>();

        /// <summary>
        /// MIDIのフォーマットバージョン
        /// </summary>
        private readonly MidiFormatVersion _midiFormatVersion;

        /// <summary>
        /// ベロシティに変化があるかを確認するプロパティです。
        /// </summary>
        public bool VelocitySame
        {
            get
            {
                // True only when every recorded note-on velocity is equal. An empty list has zero
                // distinct values and so gives false. The values are already halved by
                // NoteOnProcess.
                return _noteOnVelocityList.Distinct().Count() == 1;
            }
        }

        /// <summary>
        /// ベロシティリストを取得します。
        /// </summary>
        public List<int> NoteVelocityList
        {
            // Returns the internal list itself, so any change a caller makes to it also shows up
            // in VelocitySame.
            get { return _noteOnVelocityList; }
        }

        /// <summary>
        /// MIDIEventの編集クラスです。
        /// </summary>
        protected override MidiEventSorterBase CustomMidiEventComparison { get; } = new IxbeZoMidiEventSorter();

        /// <summary>
        /// 連続して同じ音を出している際に分割が必要であるかを表す辞書
        /// </summary>
        public override Dictionary<int, bool> DuplicateSnNumberByChannel { get; } = new Dictionary<int, bool>();

        /// <summary>
        /// 使用しているMidiファイルの最大チャンネル数を取得します。
        /// </summary>
        public override int UsedMidiMaxChannel
        {
            get
            {
                int maxChannel = this.GetUsedChannelList.Count;

                // Channel 10 is not counted, in line with the renumbering in MidiEventFilter,
                // which skips it. For example, used channels 1, 2 and 10 give 2.
                if (this.GetUsedChannelList.Contains(10))
                {
                    maxChannel--;
                }

                return maxChannel;
            }
        }

        // リアルチャンネル4を超えるもの
        private readonly List<MidiEvent> _overLimitedRealChannelList = new List<MidiEvent>();

        /// <summary>
        /// 使用しているMidiファイルの使用チャンネルリストを取得します。
        /// </summary>
        internal List<int> GetUsedChannelList
        {
            get
            {
                List<int> usedChannel = new List<int>();
                // ConvertedMidiEvents is scanned again on every call and meta events are skipped,
                // so the result reflects later removals. The Where predicate runs lazily against
                // the list as it grows inside the loop, which is how each channel is added only
                // once.
                foreach (MidiEvent midiEvent in this.ConvertedMidiEvents.Where(midiEvent => !usedChannel.Contains(midiEvent.Channel) && midiEvent.CommandCode != MidiCommandCode.MetaEvent))
                {
                    usedChannel.Add(midiEvent.Channel);
                }

                // The ascending order matters because MidiEventFilter hands out renumbered
                // channels in this order.
                usedChannel.Sort();
                return usedChannel;
            }
        }

        /// <summary>
        /// リアルチャンネル4を超えて削除されたノートのチャンネルリストを取得します。
        /// </summary>
        internal List<int> OverLimitedRealChannelNoteList
        {
            get
            {
                // Only NoteOnEventInfo records are counted, so removed volume, pitch or note-off
                // events add no channel. The original Channel is reported, not RemappingChannel.
                List<NoteEvent> noteEvents = this._overLimitedRealChannelList.OfType<NoteOnEventInfo>().Select<NoteOnEventInfo, NoteEvent>(midiEvent => midiEvent).ToList();
                List<int> channels = new List<int>();
                foreach (NoteEvent noteEvent in noteEvents)
                {
                    // Keeps the first-seen order without repeats. For example, removed notes on
                    // channels 9, 11 and 9 give [9, 11].
                    if (!channels.Contains(noteEvent.Channel))
                    {
                        channels.Add(noteEvent.Channel);
                    }
                }

                return channels;
            }
        }

        /// <summary>
        /// instanciate
        /// </summary>
        /// <param name="midiFile"></param>
        /// <param name="maxCannel"></param>
        internal IxbeZoMidiInfoProvider(string midiFile, int maxCannel) : this(new FileStream(midiFile, FileMode.Open, FileAccess.Read), midiFile, maxCannel, MidiFormatVersion.V2)
        {
        }

        /// <summary> instanciate </summary>
        /// <param name="stream"></param>
        /// <param name="fileName"></param>
        internal IxbeZoMidiInfoProvider(Stream stream, string fileName, int maxCannel, MidiFormatVersion midiFormatVersion) : base(stream, fileName, maxCannel)
        {
            // Stored for SetNoteConvertSerialNumber, which uses it to choose between per-channel
            // V1 and whole-file V2 slot numbering.
            _midiFormatVersion = midiFormatVersion;

            // 一旦ピッチベンド変化量関連を削除する
            this.PitchWheelRangeSettings.Clear();

            // Fills ConvertedMidiEvents and PitchWheelRangeSettings from the raw tracks. Because
            // of the Clear above, only the ranges found by this filter remain.
            this.MidiEventFilter();

            // ピッチベンドの平均音程幅等の取得は、ConvertedMidiEventsを使って取得していくので変換後の最後にこの関数を実行する
            this.FindMaxUsedPitchBendSemitone();

            this.MidiPostProcess();
        }

        /// <summary>
        /// Midiイベントのフィルターを実施します。
        /// </summary>
        protected sealed override void MidiEventFilter()
        {
            for (int track = 0; track < this.Events.Tracks; track++)
            {
                // The pitch-thinning state is reset for each track. Because oldPitch starts at
                // int.MaxValue, the distance test always passes for the first pitch event of the
                // track. scaleBegin starts at 0x1000 units per semitone until this track sets a
                // range.
                int oldPitch = int.MaxValue;
                long oldPitchTick = -1;
                long scaleBegin = 0x1000;
                bool rpnRange = false;
                PitchWheelChangeEvent pitchEvent = null;
                foreach (MidiEvent midiEvent in this.Events.GetTrackEvents(track))
                {
                    switch (midiEvent.CommandCode)
                    {
                        case MidiCommandCode.NoteOn:
                            NoteOnEvent noteOnEvent = midiEvent as NoteOnEvent;
                            NoteOnProcess(noteOnEvent, pitchEvent, track);
                            break;

                        case MidiCommandCode.ControlChange:
                            ControlChangeEvent controlchangeEvent = midiEvent as ControlChangeEvent;
                            if (controlchangeEvent != null)
                            {
                                // コントロールチェンジは常にボリュームを使用するので、とりあえずそのイベントはすべて格納しておく。
                                switch (controlchangeEvent.Controller)
                                {
                                    case MidiController.MainVolume:
                                        this.ConvertedMidiEvents.Add(controlchangeEvent);
                                        break;
                                }

                                // RPND　ピッチベンドレンジの設定
                                if (controlchangeEvent.Controller == MidiController.RegisteredParameterFine ||
                                    controlchangeEvent.Controller == MidiController.RegisteredParameterCoarse)
                                {
                                    // Either RPN controller arms the next coarse data entry as a
                                    // bend range. The parameter number itself is not checked.
                                    rpnRange = true;
                                }

                                if (controlchangeEvent.Controller == MidiController.DataEntryCoarse && rpnRange)
                                {
                                    // The range is clamped to 1..12 semitones. Raising 0 to 1 also
                                    // stops the division below from dividing by zero.
                                    if (controlchangeEvent.ControllerValue == 0x00)
                                    {
                                        controlchangeEvent.ControllerValue = 0x01;
                                    }

                                    if (controlchangeEvent.ControllerValue > 0x0c)
                                    {
                                        controlchangeEvent.ControllerValue = 0x0c;
                                    }

                                    this.PitchWheelRangeSettings.Add(new PitchWheelRangeSetting(controlchangeEvent.Channel, controlchangeEvent.AbsoluteTime, controlchangeEvent.ControllerValue)); ;
                                    // scaleBegin becomes the bend units per semitone for this
                                    // range. A range of 2 gives 4096 and a keep step of 1024; a
                                    // range of 12 gives 682 and a step of 170.
                                    scaleBegin = 0x2000 / controlchangeEvent.ControllerValue;
                                    // Disarmed so that later data entries are not taken as ranges
                                    // until another RPN controller arrives.
                                    rpnRange = false;
                                }
                            }

                            break;

                        case MidiCommandCode.PatchChange:
                            PatchChangeEvent patchEvent = midiEvent as PatchChangeEvent;
                            this.PatchChangeEventProcess(patchEvent);
                            break;

                        case MidiCommandCode.PitchWheelChange:
                            PitchWheelChangeEvent pitchWheelEvent = midiEvent as PitchWheelChangeEvent;

                            if (pitchWheelEvent != null)
                            {
                                // Because && binds tighter than ||, an event is kept in two cases.
                                // The first is when its value is exactly the centre, 0x2000. The
                                // second is when it falls on a tick other than the last kept one
                                // and either moves at least scaleBegin / PitchBendSemitoneScale (a
                                // quarter semitone) from the last kept value, or the last kept
                                // value was the centre.
                                if ((Math.Abs(pitchWheelEvent.Pitch - oldPitch) >= (scaleBegin / this.PitchBendSemitoneScale) || oldPitch == 0x2000) && (pitchWheelEvent.AbsoluteTime != oldPitchTick) || pitchWheelEvent.Pitch == 0x2000)
                                {
                                    this.ConvertedMidiEvents.Add(pitchWheelEvent);
                                    oldPitch = pitchWheelEvent.Pitch;
                                    oldPitchTick = pitchWheelEvent.AbsoluteTime;
                                    pitchEvent = pitchWheelEvent;
                                    this.HasPitchBendEvent = true;
                                }
                            }

                            break;

                        case MidiCommandCode.MetaEvent:
                            MetaEvent metaEvent = midiEvent as MetaEvent;
                            this.MetaEventProcess(metaEvent);
                            break;
                    }
                }
            }

            // チャンネルを最適化する
            int RemappingChannel = 1;
            // Melodic channels get renumbered values 1, 2, 3 and so on in ascending order; channel
            // 10 events get no RemappingChannel here and are never removed. For example, used
            // channels {1,3,5,7,9,10} map 1→1, 3→2, 5→3, 7→4 and 9→5, and every channel 9 event is
            // queued for removal.
            foreach (int channel in this.GetUsedChannelList)
            {
                if (channel != 10)
                {
                    foreach (MidiEvent midiEvent in this.ConvertedMidiEvents)
                    {
                        if (channel == midiEvent.Channel)
                        {
                            midiEvent.RemappingChannel = RemappingChannel;

                            if (RemappingChannel > 4)
                            {
                                this._overLimitedRealChannelList.Add(midiEvent);
                            }
                        }
                    }

                    RemappingChannel++;
                }
            }

            // MAXの4chを超えるイベントを削除する
            foreach (MidiEvent midiEvent in this._overLimitedRealChannelList)
            {
                // Events are removed only after the scan, because changing a List while a foreach
                // enumerates it throws.
                this.ConvertedMidiEvents.Remove(midiEvent);
            }
        }

        /// <summary>
        /// ノートOn
        /// </summary>
        /// <param name="noteOnEvent"></param>
        /// <param name="currentPitchWheelChangeEvent"></param>
        /// <param name="track"></param>
        private void NoteOnProcess(NoteOnEvent noteOnEvent, PitchWheelChangeEvent currentPitchWheelChangeEvent, int track)
        {
            // Invalid notes return before a serial is taken, so serials stay consecutive over the
            // accepted notes.
            if (this.NoteInvalid(noteOnEvent))
            {
                return;
            }

            NoteOnEventInfo noteOneventConvert = null;
            NoteOffEventSet noteOffEventSet = null;

            long noteOnMidiTick = noteOnEvent.AbsoluteTime;
            int CHANNEL = noteOnEvent.Channel;

            // The note-off set is built from a new event placed at the original note-off's
            // absolute time. It carries the note-on's channel, number, velocity and length.
            NoteOnEvent noteOnEventConvert = new NoteOnEvent(noteOnEvent.OffEvent.AbsoluteTime, noteOnEvent.Channel, noteOnEvent.NoteNumber, noteOnEvent.Velocity, noteOnEvent.NoteLength);
            // Each accepted note gets a serial that is unique across all tracks. The same value
            // goes on its note-on info and its note-off set so that ModifyNoteOff2 can find the
            // pair.
            int snum = _serialNumber++;

            if (MidiEventHelper.IsPercussionChannel(noteOnEvent.Channel))
            {
                // For percussion, the note number itself serves as the patch and is collected once
                // in PercussionPatchList.
                this.PercussionNoteTickProcess(noteOnEvent);
                noteOneventConvert = new NoteOnEventInfo(noteOnEvent, noteOnEvent.NoteNumber) { GlobalSerialNumber = snum, TrackNumber = track };
                noteOffEventSet = new NoteOffEventSet(noteOnEvent, noteOnEventConvert) { GlobalSerialNumber = snum, TrackNumber = track };
                IsDrumUse = true;
                if (!PercussionPatchList.Contains(noteOnEvent.NoteNumber))
                {
                    PercussionPatchList.Add(noteOnEvent.NoteNumber);
                }
            }
            else
            {
                // Every patch change on this channel at or before the note's tick is visited, and
                // each one overwrites the previous result. The last match in PatchChangeEvents
                // order therefore wins.
                foreach (PatchChangeEvent patchEvent in this.PatchChangeEvents)
                {
                    if (CHANNEL == patchEvent.Channel && noteOnMidiTick >= patchEvent.AbsoluteTime)
                    {
                        noteOneventConvert = new NoteOnEventInfo(noteOnEvent, patchEvent.Patch) { GlobalSerialNumber = snum, TrackNumber = track };
                        noteOffEventSet = new NoteOffEventSet(noteOnEvent, noteOnEventConvert) { GlobalSerialNumber = snum, TrackNumber = track };
                    }
                }
            }

            // Reached only for melodic notes with no earlier patch change on their channel. These
            // fall back to patch 1.
            if (noteOneventConvert == null)
            {
                noteOneventConvert = new NoteOnEventInfo(noteOnEvent, 1) { GlobalSerialNumber = snum };
                noteOffEventSet = new NoteOffEventSet(noteOnEvent, noteOnEventConvert) { GlobalSerialNumber = snum };
            }

            // Stored halved with integer division, so 127 becomes 63.
            this._noteOnVelocityList.Add(noteOneventConvert.Velocity / 2);

            this.OverMaxChannelList(noteOnEvent, this.MaxCannel);

            // The pair is appended together, note-on first. Both share the channel, so the
            // over-limit removal drops them together.
            this.ConvertedMidiEvents.Add(noteOneventConvert);
            this.ConvertedMidiEvents.Add(noteOffEventSet);
        }

        /// <summary>
        /// シリアルナンバーを付け直す
        /// </summary>
        protected override sealed void SetNoteConvertSerialNumber()
        {
            if (this._midiFormatVersion == MidiFormatVersion.V1)
            {
                this.SerialNumberV1();
                return;
            }

            this.SerialNumberV2();
        }

        /// <summary>
        /// Collects each used channel's note-ons in event order, then runs the 8-slot allocation
        /// separately for every channel, each with a fresh slot table and its own duplicate flag.
        /// </summary>
        private void SerialNumberV1()
        {
            var noteOnInfos = new Dictionary<int, List<NoteOnEventInfo>>();

            foreach (int channel in this.GetUsedChannelList)
            {
                List<NoteOnEventInfo> noteOns = new List<NoteOnEventInfo>();

                foreach (MidiEvent midiEvent in this.ConvertedMidiEvents)
                {
                    INoteSerialNumber noteSerialNumbering = midiEvent as INoteSerialNumber;
                    NoteOnEventInfo noteOnEvent = midiEvent as NoteOnEventInfo;
                    if (noteSerialNumbering != null && noteOnEvent != null && midiEvent.Channel == channel)
                    {
                        noteOns.Add(noteOnEvent);
                    }
                }

                noteOnInfos.Add(channel, noteOns);
            }

            foreach (var noteOnInfo in noteOnInfos)
            {
                Tuple<bool, int> currentNoteIndex = Tuple.Create(false, 0);

                // Each of the 8 slots is a tuple of start tick, end tick and slot, and every slot
                // starts with end 0, so it is free for any note. Enumerable.Repeat shares one
                // tuple instance, which works because entries are replaced rather than modified.
                List<Tuple<long, long, int>> noteTime = Enumerable.Repeat(new Tuple<long, long, int>(0, 0, 0), FwSnNumberCount).ToList();
                var isDuplicate = false;

                var channelNumber = -1;

                foreach (var noteOn in noteOnInfo.Value)
                {
                    // Only the last note's renumbered channel is kept. All notes in this list
                    // share the same original channel.
                    channelNumber = noteOn.RemappingChannel;

                    // The returned index becomes the starting slot for the next note of this
                    // channel.
                    currentNoteIndex = this.ModifyNoteOff2(noteTime, noteOn, currentNoteIndex.Item2);

                    if (!isDuplicate && currentNoteIndex.Item1)
                    {
                        isDuplicate = true;
                    }
                }

                // 出力時にファームのシリアルナンバーとあわせるため、減算
                if (channelNumber != -1)
                {
                    // A channel with volume or pitch events but no note-ons leaves channelNumber
                    // at -1 and adds no entry. Dictionary.Add throws if two channels give the same
                    // key.
                    this.DuplicateSnNumberByChannel.Add(channelNumber - 1, isDuplicate);
                }
            }
        }

        /// <summary>
        /// Uses the same allocation as V1, but one slot table is shared by every note in the file,
        /// whatever its channel.
        /// </summary>
        private void SerialNumberV2()
        {
            Tuple<bool, int> currentNoteIndex = Tuple.Create(false, 0);

            List<Tuple<long, long, int>> noteTime = Enumerable.Repeat(new Tuple<long, long, int>(0, 0, 0), FwSnNumberCount).ToList();
            var isDuplicate = false;

            foreach (MidiEvent midiEvent in this.ConvertedMidiEvents)
            {
                INoteSerialNumber noteSerialNumbering = midiEvent as INoteSerialNumber;
                NoteOnEventInfo noteOnEvent = midiEvent as NoteOnEventInfo;
                if (noteSerialNumbering != null && noteOnEvent != null)
                {
                    currentNoteIndex = this.ModifyNoteOff2(noteTime, noteOnEvent, currentNoteIndex.Item2);

                    if (!isDuplicate && currentNoteIndex.Item1)
                    {
                        isDuplicate = true;
                    }
                }
            }

            // Only a found duplicate is recorded, and always under key 0. The ContainsKey check
            // avoids the exception Add would throw if the key already exists.
            if (isDuplicate && !this.DuplicateSnNumberByChannel.ContainsKey(0))
            {
                this.DuplicateSnNumberByChannel.Add(0, isDuplicate);
            }
        }

        /// <summary>
        /// Gives one note-on and its note-off a slot, probing round-robin from currentNoteIndex. It
        /// returns whether any busy slot was skipped, together with the next starting index.
        /// </summary>
        private Tuple<bool, int> ModifyNoteOff2(List<Tuple<long, long, int>> noteTime, NoteOnEventInfo noteOn, int currentNoteIndex)
        {
            // Searches the list linearly for the note-off set that shares the note's
            // GlobalSerialNumber.
            foreach (MidiEvent midiEvent in this.ConvertedMidiEvents)
            {
                NoteOffEventSet noteOffEvent = midiEvent as NoteOffEventSet;

                List<int> duplicateNumber = new List<int>();

                if (noteOffEvent?.GlobalSerialNumber == noteOn.GlobalSerialNumber)
                {
                    for (var i = 0; i < FwSnNumberCount; i++)
                    {
                        // Wraps the probe back to 0. This also turns the int.MaxValue returned for
                        // an unpaired note into slot 0.
                        if (currentNoteIndex >= FwSnNumberCount)
                        {
                            currentNoteIndex = 0;
                        }

                        // A slot is free once its stored end tick is at or before this note's
                        // start. Probing stops at the first free slot.
                        if (noteTime[currentNoteIndex].Item2 <= noteOn.AbsoluteTime)
                        {
                            break;
                        }

                        // A busy slot is recorded here. A non-empty list is what marks the note as
                        // a duplicate.
                        duplicateNumber.Add(noteTime[currentNoteIndex].Item3);

                        currentNoteIndex++;
                    }

                    // If all 8 slots were busy, the probe has gone full circle and lands back on
                    // its starting slot, which is then reused. For example, with 8 notes sounding
                    // until tick 960 and a ninth note at tick 480 starting from index 0, all 8
                    // slots are busy, slot 0 is taken over, and true is returned.
                    currentNoteIndex %= FwSnNumberCount;

                    noteOffEvent.ConvertSerialNumber = currentNoteIndex;
                    noteOn.ConvertSerialNumber = currentNoteIndex;

                    // The slot now holds this note's span, from its start to its start plus
                    // NoteLength.
                    noteTime[currentNoteIndex] = Tuple.Create(noteOn.AbsoluteTime, noteOn.AbsoluteTime + noteOn.NoteLength, currentNoteIndex);

                    currentNoteIndex++;

                    return Tuple.Create(duplicateNumber.Count != 0, currentNoteIndex);
                }
            }

            // When no matching note-off is found, nothing is assigned, and int.MaxValue makes the
            // next call start from slot 0.
            return Tuple.Create(false, int.MaxValue);
        }

        private int ModifyNoteOff(int sn)
        {
            int ret = -1;

            foreach (MidiEvent midiEvent in this.ConvertedMidiEvents)
            {
                NoteOffEventSet noteOff = midiEvent as NoteOffEventSet;
                if (noteOff?.GlobalSerialNumber == sn)
                {
                    if (!this._noteChannelInfo.ContainsKey(noteOff.Channel))
                    {
                        this._noteChannelInfo.Add(noteOff.Channel, 0);
                    }

                    ret = this._noteChannelInfo[noteOff.Channel] % FwSnNumberCount;
                    this._noteChannelInfo[noteOff.Channel]++;

                    noteOff.ConvertSerialNumber = ret;
                }
            }

            return ret;
        }
    }
}
