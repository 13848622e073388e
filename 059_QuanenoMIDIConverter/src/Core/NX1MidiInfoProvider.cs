/*
 * Reads a MIDI file once and reduces it to what the NX1 conversion needs. The constructor clears
 * the inherited pitch wheel range settings, then MidiEventFilter walks every track. Note-ons get a
 * patch and are grouped by channel. Modulation and main volume controls and pitch wheel changes
 * are kept in ConvertedMidiEvents, and RPN data entries become pitch bend range settings. Patch
 * changes and meta events go to inherited handlers. IsVibratoUse, IsDrumUse and HasPitchBendEvent
 * are raised as matching events are seen.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using System.IO;
using System.Linq;
using Quaneno.Audio.Idb3;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Midiファイルを検査し、内部でどのような内容になっているかを分かりやすく抽出する
    /// </summary>
    internal class NX1MidiInfoProvider : AbstractQuanenoMidiFile
    {
        /// <summary>
        /// Opens the path read-only and uses the path itself as the file name.
        /// </summary>
        internal NX1MidiInfoProvider(string midiFile, int maxCannel)
            : this(new FileStream(midiFile, FileMode.Open, FileAccess.Read), midiFile, maxCannel)
        {
        }
        protected override MidiEventSorterBase CustomMidiEventComparison { get; } = new NX1MidiEventSorter();
        /// <summary>
        ///  NoteOnEventをチャンネル別で取り出したリスト
        /// </summary>
        public Dictionary<int, List<NoteOnEventInfo>> NoteOnEventsByChannel { get; } = new Dictionary<int, List<NoteOnEventInfo>>();
        internal NX1MidiInfoProvider(Stream stream, string fileName, int maxCannel)
            : base(stream, fileName, maxCannel)
        {
            // Cleared first, so the list holds only the ranges that MidiEventFilter records below
            // from this file's data entry events.
            PitchWheelRangeSettings.Clear();
            MidiEventFilter();
            FindMaxUsedPitchBendSemitone();
            MidiPostProcess();
        }
        /// <summary>
        /// 使用しているMIDIチャンネルの最大数
        /// </summary>
        public override int UsedMidiMaxChannel
        {
            get
            {
                // Channel 10 is skipped. Starting at -1 marks that no channel has been seen yet,
                // so when there are no events, or only channel 10 events, the result is 0.
                // Example: events on channels 2, 5 and 10 give 5.
                var max = -1;
                foreach (var @event in ConvertedMidiEvents)
                {
                    if (@event.Channel == 10)
                    {
                        continue;
                    }
                    if (@event.Channel > max)
                    {
                        max = @event.Channel;
                    }
                }
                if (max != -1)
                {
                    return max;
                }
                return 0;
            }
        }
        #region イベントを分類する
        /// <summary>
        /// おおまかにMIDIイベントを分類する
        /// </summary>
        protected sealed override void MidiEventFilter()
        {
            var trackCount = Events.Tracks;
            for (var index = 0; index < trackCount; index++)
            {
                // Reset for each track, so an RPN select in one track never arms data entry
                // in another.
                var controlChange64or101 = false;
                foreach (var midiEvent in Events.GetTrackEvents(index))
                {
                    // Events with command codes not listed here are ignored by this filter.
                    switch (midiEvent.CommandCode)
                    {
                        case MidiCommandCode.NoteOn:
                            var noteOnEvent = midiEvent as NoteOnEvent;
                            NoteOnProcess(noteOnEvent);
                            break;
                        case MidiCommandCode.ControlChange:
                            var controlChange = midiEvent as ControlChangeEvent;
                            if (controlChange != null)
                            {
                                // Only modulation and main volume are copied to
                                // ConvertedMidiEvents. Other controllers, including the RPN and
                                // data entry ones handled below, are not copied.
                                switch (controlChange.Controller)
                                {
                                    case MidiController.Modulation:
                                        ConvertedMidiEvents.Add(midiEvent);
                                        IsVibratoUse = true;
                                        break;
                                    case MidiController.MainVolume:
                                        ConvertedMidiEvents.Add(midiEvent);
                                        break;
                                }
                                // Either RPN select (100 or 101) arms the flag; the next data
                                // entry in that track is taken as a pitch bend range.
                                if (controlChange.Controller == MidiController.RegisteredParameterNumberLSB || controlChange.Controller == MidiController.Rpn)
                                {
                                    controlChange64or101 = true;
                                }
                                if (controlChange.Controller == MidiController.DataEntry && controlChange64or101)
                                {
                                    // Clamps the range to 1..12 on the event itself before
                                    // recording it: 0 becomes 1, 24 becomes 12, and 7 stays 7.
                                    if (controlChange.ControllerValue == 0)
                                    {
                                        controlChange.ControllerValue = 1;
                                    }
                                    if (controlChange.ControllerValue > 12)
                                    {
                                        controlChange.ControllerValue = 12;
                                    }
                                    PitchWheelRangeSettings.Add(new PitchWheelRangeSetting(midiEvent.Channel, midiEvent.AbsoluteTime, controlChange.ControllerValue));
                                    // Disarmed after one use, so a second data entry without a new
                                    // RPN select is not recorded.
                                    controlChange64or101 = false;
                                }
                            }
                            break;
                        case MidiCommandCode.PatchChange:
                            var patchChange = midiEvent as PatchChangeEvent;
                            PatchChangeEventProcess(patchChange);
                            break;
                        case MidiCommandCode.PitchWheelChange:
                            var pitchWheelChange = midiEvent as PitchWheelChangeEvent;
                            if (pitchWheelChange != null)
                            {
                                ConvertedMidiEvents.Add(midiEvent);
                                HasPitchBendEvent = true;
                            }
                            break;
                        case MidiCommandCode.MetaEvent:
                            var metaEvent = midiEvent as MetaEvent;
                            MetaEventProcess(metaEvent);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// NoteOnEventを解析、整理
        /// </summary>
        /// <param name="noteOnEvent">解析するNoteOnEvent</param>
        private void NoteOnProcess(NoteOnEvent noteOnEvent)
        {
            // Events rejected by NoteInvalid are not grouped, recorded or converted.
            if (NoteInvalid(noteOnEvent))
            {
                return;
            }
            NoteOnEventInfo noteOnEventData = null;
            var eventAbsoluteTime = noteOnEvent.AbsoluteTime;
            var channel = noteOnEvent.Channel;
            // Each channel's list is created the first time a valid note-on appears on that
            // channel.
            if (!NoteOnEventsByChannel.ContainsKey(channel))
            {
                NoteOnEventsByChannel.Add(channel, new List<NoteOnEventInfo>());
            }
            // On the percussion channel the note number itself serves as the patch, and each
            // distinct note number is recorded once in PercussionPatchList.
            if (MidiEventHelper.IsPercussionChannel(noteOnEvent.Channel))
            {
                noteOnEventData = new NoteOnEventInfo(noteOnEvent, noteOnEvent.NoteNumber);
                IsDrumUse = true;
                if (!PercussionPatchList.Contains(noteOnEvent.NoteNumber))
                {
                    PercussionPatchList.Add(noteOnEvent.NoteNumber);
                }
            }
            else
            {
                // Every patch change on this channel at or before the note's time overwrites
                // noteOnEventData, so the last such entry in PatchChangeEvents order wins.
                // Example: with changes to patch 5 at tick 0 and patch 9 at tick 960, in that
                // order, a note at tick 480 gets patch 5 and one at tick 960 gets patch 9.
                foreach (var patchChange in PatchChangeEvents)
                {
                    if (channel != patchChange.Channel || (eventAbsoluteTime < patchChange.AbsoluteTime))
                    {
                        continue;
                    }
                    noteOnEventData = new NoteOnEventInfo(noteOnEvent, patchChange.Patch);
                }
            }
            if(noteOnEventData == null)
            {
                // With no earlier patch change on the channel, patch 1 is used.
                noteOnEventData = new NoteOnEventInfo(noteOnEvent, 1);
            }
            NoteOnEventsByChannel[channel].Add(noteOnEventData);
            // Checked against MaxCannel for every valid note-on, after it is stored by channel and
            // before it joins ConvertedMidiEvents.
            OverMaxChannelList(noteOnEvent, MaxCannel);
            // The wrapped NoteOnEventInfo, not the raw NAudio event, is what goes into
            // ConvertedMidiEvents.
            ConvertedMidiEvents.Add(noteOnEventData);
        }
        #endregion
    }
}
