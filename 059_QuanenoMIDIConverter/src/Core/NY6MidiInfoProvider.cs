/*
 * Reads a MIDI file and builds the filtered event list for a target with six melodic channels. The
 * constructor empties the pitch-range settings, filters every track, and then runs
 * FindMaxUsedPitchBendSemitone and MidiPostProcess over the result. Filtering keeps paired note
 * events, main-volume changes, thinned pitch-wheel events, patch changes and meta events, and
 * records pitch-bend ranges from data-entry controllers. Melodic channels are then renumbered 1..N
 * in ascending order, and events numbered above six are moved out of ConvertedMidiEvents.
 * SetNoteConvertSerialNumber gives each note one of eight rotating slots per channel and records
 * per channel whether a busy slot had to be skipped.
 */
using System;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
    internal class NY6MidiInfoProvider : AbstractQuanenoMidiFile
    {
        /// <summary>
        /// A global counter over all tracks. Each note-on and its off set get the same value, which
        /// lets ModifyNoteOff2 find the matching pair later.
        /// </summary>
        private int _serialNumber;
        private const int FwSnNumberCount = 8;
        /// <summary>
        /// Events whose renumbered channel exceeds six. They are filled at the end of
        /// MidiEventFilter and then removed from ConvertedMidiEvents.
        /// </summary>
        private readonly List<MidiEvent> _overLimitedRealChannelList = new List<MidiEvent>();

        internal NY6MidiInfoProvider(string midiFile, int maxCannel)
            : this(new FileStream(midiFile, FileMode.Open, FileAccess.Read), midiFile, maxCannel)
        {
        }
        /// <summary>
        /// The highest original channel in use other than 10. It is 0 when only channel 10 or no
        /// channel appears.
        /// </summary>
        public override int UsedMidiMaxChannel
        {
            get
            {
                var result = -1;
                foreach (var channel in GetUsedChannelList)
                {
                    if (channel != 10 && channel > result)
                    {
                        result = channel;
                    }
                }
                return result == -1 ? 0 : result;
            }
        }

        /// <summary>
        /// Keyed by renumbered channel minus one. The value is true when at least one note on that
        /// channel found a still-sounding slot in its way.
        /// </summary>
        public override Dictionary<int, bool> DuplicateSnNumberByChannel { get; } = new Dictionary<int, bool>();

        /// <summary>
        /// Rebuilt on each read. It holds the distinct channels of all non-meta events in
        /// ConvertedMidiEvents, in ascending order, and that order decides the renumbering in
        /// MidiEventFilter.
        /// </summary>
        internal List<int> GetUsedChannelList
        {
            get
            {
                var usedChannel = new List<int>();
                foreach (var midiEvent in ConvertedMidiEvents
                             .Where(midiEvent => !usedChannel.Contains(midiEvent.Channel) &&
                                                 midiEvent.CommandCode != MidiCommandCode.MetaEvent))
                {
                    usedChannel.Add(midiEvent.Channel);
                }

                usedChannel.Sort();
                return usedChannel;
            }
        }

        /// <summary>
        /// The distinct original channels of removed over-limit notes, in order of first
        /// appearance.
        /// </summary>
        internal List<int> OverLimitedRealChannelNoteList
        {
            get
            {
                var noteList = _overLimitedRealChannelList.OfType<NoteOnEventInfo>().Select(midiEvent => midiEvent as NoteEvent).ToList();
                var channel = new List<int>();
                foreach (var noteEvent in noteList)
                {
                    if (!channel.Contains(noteEvent.Channel))
                    {
                        channel.Add(noteEvent.Channel);
                    }
                }

                return channel;
            }
        }

        private readonly Dictionary<int, int> _noteChannelInfo = new Dictionary<int, int>();

        protected override MidiEventSorterBase CustomMidiEventComparison { get; } = new NY6MidiEventSorter();

        /// <summary>
        /// The range list is emptied before MidiEventFilter refills it from this file's data-entry
        /// controllers. The two later steps run only after filtering has built ConvertedMidiEvents.
        /// </summary>
        internal NY6MidiInfoProvider(Stream stream, string fileName, int maxCannel)
            : base(stream, fileName, maxCannel)
        {
            PitchWheelRangeSettings.Clear();
            MidiEventFilter();
            FindMaxUsedPitchBendSemitone();
            MidiPostProcess();
        }

        protected sealed override void MidiEventFilter()
        {
            for (int trackNumber = 0; trackNumber < Events.Tracks; trackNumber++)
            {
                // Per-track state, reset for each track: the parameter-number flag, the last kept
                // pitch value and its tick, and the current pitch units per semitone.
                bool hasPitchBendRangeValue = false;
                long lastAbsoluteTime = -1;
                int lastValue = int.MaxValue;
                // 4096 equals 8192/2, the same value the range branch computes for a two-semitone
                // range.
                long pitchBendFactor = 2 * 2048;
                PitchWheelChangeEvent currentPitchWeelEvent = null;
                foreach (MidiEvent midiEvent in Events.GetTrackEvents(trackNumber))
                {
                    switch (midiEvent.CommandCode)
                    {
                        case MidiCommandCode.NoteOn:
                            NoteOnEvent noteOnEvent = midiEvent as NoteOnEvent;
                            NoteOnProcess(noteOnEvent, currentPitchWeelEvent);
                            break;
                        case MidiCommandCode.ControlChange:
                            ControlChangeEvent controlChangeEvent = midiEvent as ControlChangeEvent;
                            if (controlChangeEvent != null)
                            {
                                if (controlChangeEvent.Controller == MidiController.MainVolume)
                                {
                                    ConvertedMidiEvents.Add(controlChangeEvent);
                                }
                                // Either parameter-number controller arms the flag. The next
                                // DataMsb on this track is then read as a range in semitones,
                                // whatever parameter was selected and whatever its channel.
                                if (controlChangeEvent.Controller == MidiController.NormalParameterLSB ||
                                    controlChangeEvent.Controller == MidiController.NormalParameterMSB)
                                {
                                    hasPitchBendRangeValue = true;
                                }
                                if (controlChangeEvent.Controller == MidiController.DataMsb && hasPitchBendRangeValue)
                                {
                                    // The range is clamped to 1..12 in the event itself, which
                                    // also keeps the division by zero out of the factor below. For
                                    // example, 12 gives 8192/12 = 682 units per semitone in
                                    // integer division.
                                    if (controlChangeEvent.ControllerValue == 0)
                                    {
                                        controlChangeEvent.ControllerValue = 1;
                                    }
                                    if (controlChangeEvent.ControllerValue > 12)
                                    {
                                        controlChangeEvent.ControllerValue = 12;
                                    }
                                    PitchWheelRangeSettings.Add(new PitchWheelRangeSetting(controlChangeEvent.Channel, controlChangeEvent.AbsoluteTime, controlChangeEvent.ControllerValue));
                                    pitchBendFactor = 8192 / controlChangeEvent.ControllerValue;
                                    hasPitchBendRangeValue = false;
                                }
                            }
                            break;
                        case MidiCommandCode.PatchChange:
                            var patchChangeEvent = midiEvent as PatchChangeEvent;
                            PatchChangeEventProcess(patchChangeEvent);
                            break;
                        case MidiCommandCode.PitchWheelChange:
                            // Pitch-wheel events on channel 10 are dropped.
                            if (midiEvent.Channel != 10)
                            {
                                var pitchWheelChangeEvent = midiEvent as PitchWheelChangeEvent;
                                if (pitchWheelChangeEvent != null)
                                {
                                    // An event is kept when it moves at least
                                    // pitchBendFactor/PitchBendSemitoneScale units from the last
                                    // kept value at a new tick, or when the last kept value was
                                    // center 0x2000. A center event is always kept, so returns to
                                    // neutral survive thinning. Because lastValue starts at
                                    // int.MaxValue, the first event always passes the distance
                                    // test.
                                    if (((Math.Abs(pitchWheelChangeEvent.Pitch - lastValue) >= pitchBendFactor / PitchBendSemitoneScale || lastValue == 0x2000) &&
                                         pitchWheelChangeEvent.AbsoluteTime != lastAbsoluteTime) ||
                                        pitchWheelChangeEvent.Pitch == 0x2000)
                                    {
                                        ConvertedMidiEvents.Add(pitchWheelChangeEvent);
                                        lastValue = pitchWheelChangeEvent.Pitch;
                                        lastAbsoluteTime = pitchWheelChangeEvent.AbsoluteTime;
                                        currentPitchWeelEvent = pitchWheelChangeEvent;
                                        HasPitchBendEvent = true;
                                    }
                                }
                            }
                            break;
                        case MidiCommandCode.MetaEvent:
                            var metaEvent = midiEvent as MetaEvent;
                            MetaEventProcess(metaEvent);
                            break;
                    }
                }
            }
            // Channels other than 10 are numbered 1, 2, … in ascending order. For example,
            // channels 2, 5, 10 become 1 and 2, and channel 10 keeps its RemappingChannel
            // untouched. Events numbered 7 or higher are collected for removal.
            int actualChannel = 1;
            foreach (var channel in GetUsedChannelList)
            {
                if (channel != 10)
                {
                    foreach (var midiEvent in ConvertedMidiEvents)
                    {
                        if (channel == midiEvent.Channel)
                        {
                            midiEvent.RemappingChannel = actualChannel;
                            if (actualChannel > 6)
                            {
                                _overLimitedRealChannelList.Add(midiEvent);
                            }
                        }
                    }

                    actualChannel++;
                }
            }
            // Removal happens after the loops because ConvertedMidiEvents cannot change while it
            // is being enumerated.
            foreach (var midiEvent in _overLimitedRealChannelList)
            {
                ConvertedMidiEvents.Remove(midiEvent);
            }
        }

        /// <summary>
        /// Skips invalid notes, then adds a NoteOnEventInfo and a NoteOffEventSet sharing one
        /// serial number. Percussion notes use their note number as the patch and are listed in
        /// PercussionPatchList once each. Melodic notes take the patch from the last entry in
        /// PatchChangeEvents on the same channel at or before the note, or patch 1 if there is
        /// none.
        /// </summary>
        private void NoteOnProcess(NoteOnEvent noteOnEvent, PitchWheelChangeEvent currentPitchWheelChangeEvent)
        {
            if (NoteInvalid(noteOnEvent))
            {
                return;
            }
            NoteOnEventInfo noteOnInfo = null;
            NoteOffEventSet noteOffSet = null;
            long onEventAbsoluteTime = noteOnEvent.AbsoluteTime;
            int onChannel = noteOnEvent.Channel;

            // A new NoteOnEvent placed at the note-off tick, with the same channel, key, velocity
            // and length, used as the off half of the set.
            var offEvent = new NoteOnEvent(noteOnEvent.OffEvent.AbsoluteTime, noteOnEvent.Channel,
                noteOnEvent.NoteNumber,
                noteOnEvent.Velocity, noteOnEvent.NoteLength);
            // The counter is incremented even for notes that then fall back to patch 1, so serial
            // numbers stay unique.
            int sn = _serialNumber++;
            if (MidiEventHelper.IsPercussionChannel(noteOnEvent.Channel))
            {
                PercussionNoteTickProcess(noteOnEvent);
                noteOnInfo = new NoteOnEventInfo(noteOnEvent, noteOnEvent.NoteNumber) { GlobalSerialNumber = sn };
                noteOffSet = new NoteOffEventSet(noteOnEvent, offEvent) { GlobalSerialNumber = sn };
                IsDrumUse = true;
                if (!PercussionPatchList.Contains(noteOnEvent.NoteNumber))
                {
                    PercussionPatchList.Add(noteOnEvent.NoteNumber);
                }
            }
            else
            {
                foreach (var patchChangeEvent in PatchChangeEvents)
                {
                    if (onChannel == patchChangeEvent.Channel && onEventAbsoluteTime >= patchChangeEvent.AbsoluteTime)
                    {
                        noteOnInfo = new NoteOnEventInfo(noteOnEvent, patchChangeEvent.Patch){ GlobalSerialNumber = sn };
                        noteOffSet = new NoteOffEventSet(noteOnEvent, offEvent) { GlobalSerialNumber = sn };
                    }
                }
            }

            if (noteOnInfo == null)
            {
                noteOnInfo = new NoteOnEventInfo(noteOnEvent, 1) { GlobalSerialNumber = sn };
                noteOffSet = new NoteOffEventSet(noteOnEvent, offEvent) { GlobalSerialNumber = sn };
            }

            OverMaxChannelList(noteOnEvent, MaxCannel);
            ConvertedMidiEvents.Add(noteOnInfo);
            ConvertedMidiEvents.Add(noteOffSet);
        }

        /// <summary>
        /// Groups the NoteOnEventInfo entries by original channel, then gives out slots in
        /// ConvertedMidiEvents order with one eight-entry table of (start, end, slot) per channel.
        /// A channel with no notes leaves channel at -1, and nothing is recorded for it.
        /// </summary>
        protected sealed override void SetNoteConvertSerialNumber()
        {
            Dictionary<int, List<NoteOnEventInfo>> info = new Dictionary<int, List<NoteOnEventInfo>>();
            foreach (var channel in GetUsedChannelList)
            {
                List<NoteOnEventInfo> eventObjects = new List<NoteOnEventInfo>();
                foreach (var midiEvent in ConvertedMidiEvents)
                {
                    if (midiEvent is INoteSerialNumber && midiEvent is NoteOnEventInfo noteOn && midiEvent.Channel == channel)
                    {
                        eventObjects.Add(noteOn);
                    }
                }
                info.Add(channel, eventObjects);
            }
            foreach (var channelNotes in info)
            {
                var ret = Tuple.Create(false, 0);
                // Each entry starts with end tick 0, so every slot counts as free at first.
                var noteTime = Enumerable.Repeat(Tuple.Create(0L, 0L, 0), 8).ToList();
                var isUsed = false;
                var channel = -1;
                foreach (var noteOn in channelNotes.Value)
                {
                    channel = noteOn.RemappingChannel;
                    // Item2 carries the next starting slot to the following note. If no off set
                    // matched, int.MaxValue is returned, and the next call wraps it to 0 on its
                    // first step.
                    ret = ModifyNoteOff2(noteTime, noteOn, ret.Item2);
                    if (!isUsed && ret.Item1)
                    {
                        isUsed = true;
                    }
                }
                if (channel != -1)
                {
                    DuplicateSnNumberByChannel.Add(channel - 1, isUsed);
                }
            }
        }

        /// <summary>
        /// Finds the off set with the note's serial number and walks forward from currentNoteIndex,
        /// stepping over up to eight slots whose note ends after this note starts. It takes the
        /// first free slot, or, after eight busy ones, the starting slot again. That slot goes to
        /// both halves, the table is updated, and it returns whether any slot was stepped over
        /// along with the next index. For example, with slot 2 still sounding and slot 3 free, it
        /// returns slot 3 and true.
        /// </summary>
        private Tuple<bool, int> ModifyNoteOff2(List<Tuple<long, long, int>> noteTime, NoteOnEventInfo noteOn, int currentNoteIndex)
        {
            foreach (MidiEvent midiEvent in ConvertedMidiEvents)
            {
                NoteOffEventSet noteOff = midiEvent as NoteOffEventSet;
                var needNoteOffs = new List<int>();
                if (noteOff?.GlobalSerialNumber == noteOn.GlobalSerialNumber)
                {
                    for (var i = 0; i < 8; i++)
                    {
                        if (currentNoteIndex >= 8)
                        {
                            currentNoteIndex = 0;
                        }
                        // Item2 is the end tick, so a note ending exactly at this note's start
                        // leaves its slot free.
                        if (noteTime[currentNoteIndex].Item2 <= noteOn.AbsoluteTime)
                        {
                            break;
                        }
                        needNoteOffs.Add(noteTime[currentNoteIndex].Item3);
                        currentNoteIndex++;
                    }

                    // After eight steps, or when the index reaches 8, the modulo wraps it back
                    // into the range 0..7.
                    currentNoteIndex %= 8;

                    noteOff.ConvertSerialNumber = currentNoteIndex;
                    noteOn.ConvertSerialNumber = currentNoteIndex;

                    noteTime[currentNoteIndex] = Tuple.Create(noteOn.AbsoluteTime, noteOn.AbsoluteTime + noteOn.NoteLength, currentNoteIndex);
                    currentNoteIndex++;
                    return Tuple.Create(needNoteOffs.Count != 0, currentNoteIndex);
                }
            }
            return Tuple.Create(false, int.MaxValue);
        }

        /// <summary>
        /// Gives the off set with the matching serial number the next per-channel count, modulo 8,
        /// from _noteChannelInfo, and increases that count. It returns -1 when no off set matches.
        /// </summary>
        private int ModifyNoteOff(int sn)
        {
            int serialNumber = -1;
            foreach (MidiEvent midiEvent in ConvertedMidiEvents)
            {
                NoteOffEventSet noteOff = midiEvent as NoteOffEventSet;
                if (noteOff?.GlobalSerialNumber == sn)
                {
                    if (!_noteChannelInfo.ContainsKey(noteOff.Channel))
                    {
                        _noteChannelInfo.Add(noteOff.Channel, 0);
                    }

                    serialNumber = _noteChannelInfo[noteOff.Channel] % 8;
                    _noteChannelInfo[noteOff.Channel]++;
                    noteOff.ConvertSerialNumber = serialNumber;
                }
            }

            return serialNumber;
        }
    }
}
