/*
 * Builds the NY6 view of a MIDI file on top of MidiInfoProvider. The constructor clears the
 * pitch-wheel range settings, filters every track's events into ConvertedMidiEvents, and then
 * calls two more inherited steps on that result. Filtering keeps note-on/note-off pairs, each
 * tagged with a patch change. It also keeps main-volume controllers, thinned pitch-wheel changes,
 * non-percussion patch changes, markers and tempos, and it records bend ranges from RPN data
 * entry. Afterwards, non-percussion channels are renumbered from 1. Events whose new number
 * exceeds ConversionSettings.NY6ChannelCount are moved out of ConvertedMidiEvents into a separate
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.NY6
{
    public class NY6MidiInfoProvider : MidiInfoProvider
    {
        /// <summary>
        /// Passed to OverMaxChannelList for every kept note. It is separate from
        /// ConversionSettings.NY6ChannelCount, which drives the removal after remapping.
        /// </summary>
        private const int ICMaxChannelNum = 6;
        /// <summary>
        /// Filled only in MidiEventFilter with events removed from ConvertedMidiEvents because
        /// their remapped channel is beyond the NY6 limit.
        /// </summary>
        private readonly List<MidiEvent> _overLimitedRealChannelList = new List<MidiEvent>();
        public NY6MidiInfoProvider(string midiFile)
            : base(midiFile)
        {
            // Cleared first so the list holds only the ranges found by this class's data-entry
            // handling.
            PitchWheelRangeSettings.Clear();
            MidiEventFilter();
            FindMaxUsedPitchBendSemitone();
            RemoveEventAfterMaxNoteOff();
        }

        /// <summary>
        /// The highest used channel other than the percussion channel. For used channels {2, 5,
        /// percussion} the result is 5. If only percussion or nothing is used, result stays -1 and
        /// 0 is returned.
        /// </summary>
        public int UsedMIDIMaxChannel
        {
            get
            {
                int result = -1;
                foreach (int value in GetUsedChannelList)
                {
                    if (value != Constants.PercussionChannel && value > result) result = value;
                }

                if (result != -1) return result;
                return 0;
            }
        }

        public List<int> GetUsedChannelList
        {
            get
            {
                List<int> usedChannel = new List<int>();
                // Recomputed on every read. Where is evaluated lazily while usedChannel grows, so
                // each channel is added once, and the list is then sorted ascending.
                foreach (MidiEvent midiEvent in ConvertedMidiEvents.Where(midiEvent => !usedChannel.Contains(midiEvent.Channel)))
                {
                    usedChannel.Add(midiEvent.Channel);
                }
                usedChannel.Sort();
                return usedChannel;
            }
        }
        public List<NoteEvent> OverLimitedRealChannelNoteList
        {
            get
            {
                // Only NoteOnEventSet entries are returned, cast to NoteEvent. Removed note-off
                // sets, volumes, bends and other events are left out of this view.
                return _overLimitedRealChannelList.OfType<NoteOnEventSet>().Select(midiEvent => (NoteEvent)midiEvent).ToList();

            }
        }

        protected void MidiEventFilter()
        {
            //每一個Track
            for (int track = 0; track < ConvertMidiFile.Events.Tracks; track++)
            {
                // Bend-tracking state is reset per track and is not keyed by channel. Starting
                // currentPitch at int.MaxValue makes the first bend's difference large enough to
                // pass the step test.
                int currentPitch = int.MaxValue;
                long currentAbsTime = -1;
                long realPitchUnit = 4096;
                // Armed by an RPN select and consumed by the next data entry in the same track.
                bool isPitchBendRange = false;
                PitchWheelChangeEvent currentPitchWheelChangeEvent = null;
                foreach (MidiEvent midiEvent in ConvertMidiFile.Events.GetTrackEvents(track))
                {
                    switch (midiEvent.CommandCode)
                    {
                        case MidiCommandCode.NoteOn:
                            NoteOnEvent noteOnEvent = midiEvent as NoteOnEvent;
                            NoteOnProcess(noteOnEvent, currentPitchWheelChangeEvent);
                            break;
                        case MidiCommandCode.ControlChange:
                            ControlChangeEvent controlChangeEvent = midiEvent as ControlChangeEvent;
                            // Of the controller events, only main volume is kept. Every controller
                            // still goes through the RPN checks below.
                            switch (controlChangeEvent.Controller)
                            {
                                case MidiController.MainVolume:
                                    ConvertedMidiEvents.Add(controlChangeEvent);
                                    break;
                            }
                            //音程
                            //先查看100與101是否為RPN
                            if (controlChangeEvent.Controller == MidiController.RegisteredParameterNumberFine ||
                                controlChangeEvent.Controller == MidiController.RegisteredParameterNumberCourse)
                            //若為100或101，isPitchBendRange為true，準備接收設定PithcBend range
                            {
                                // The RPN number itself is not checked, so any LSB or MSB select
                                // makes the next data-entry value count as a bend range.
                                isPitchBendRange = true;
                            }

                            if (controlChangeEvent.Controller == MidiController.DataEntryCourse && isPitchBendRange) //若是6 and isPitchBendRange為true
                            {
                                // Clamps the range to 1..12 semitones on the event itself. For
                                // example, a value of 24 is stored as 12, and 0 becomes 1, which
                                // also keeps the division below from dividing by zero.
                                if (controlChangeEvent.ControllerValue == 0)
                                    controlChangeEvent.ControllerValue = 1;
                                if (controlChangeEvent.ControllerValue > 12)
                                    controlChangeEvent.ControllerValue = 12;
                                PitchWheelRangeSettings.Add(
                                    new PitchWheelRangeSetting(controlChangeEvent.Channel, controlChangeEvent.AbsoluteTime,
                                        controlChangeEvent.ControllerValue));
                                // With range r, realPitchUnit becomes PitchWheelZeroValue / r. It
                                // sets the thinning threshold for later bends in this track only.
                                realPitchUnit = ConversionSettings.PitchWheelZeroValue / controlChangeEvent.ControllerValue;
                                isPitchBendRange = false;
                            }
                            break;
                        case MidiCommandCode.PatchChange:
                            PatchChangeEvent patchChangeEvent = midiEvent as PatchChangeEvent;
                            PatchChangeEventProcess(patchChangeEvent);
                            break;
                        case MidiCommandCode.PitchWheelChange:
                            PitchWheelChangeEvent pitchWheelChangeEvent = midiEvent as PitchWheelChangeEvent;
                            // Since && binds tighter than ||, a return to center is always kept.
                            // Any other bend is kept only if it falls on a new tick and either
                            // moves by at least realPitchUnit / SemitoneScale or follows a
                            // centered bend. A second non-center bend on the same tick is
                            // therefore dropped.
                            if (((Math.Abs(pitchWheelChangeEvent.Pitch - currentPitch) >=
                                  (realPitchUnit / ConversionSettings.SemitoneScale)) ||
                                 currentPitch == ConversionSettings.PitchWheelZeroValue) &&
                                (pitchWheelChangeEvent.AbsoluteTime != currentAbsTime) ||
                                pitchWheelChangeEvent.Pitch == ConversionSettings.PitchWheelZeroValue)
                            {
                                ConvertedMidiEvents.Add(pitchWheelChangeEvent);
                                currentPitch = pitchWheelChangeEvent.Pitch;
                                currentAbsTime = pitchWheelChangeEvent.AbsoluteTime;
                                // The kept bend becomes the reference for the next threshold test
                                // and is re-emitted by NoteOnProcess for notes that start under
                                // it.
                                currentPitchWheelChangeEvent = pitchWheelChangeEvent;
                                HasPitchBendEvent = true;
                            }
                            break;
                        case MidiCommandCode.MetaEvent:
                            MetaEvent metaEvent = midiEvent as MetaEvent;
                            MetaEventProcess(metaEvent);
                            break;
                    }
                }
            }
            //Remapping channel
            int mappingChannel = 1;
            // Channels are renumbered in ascending order and percussion does not take a number.
            // For example, used channels 0, 3 and 4 get RemappingChannel 1, 2 and 3.
            foreach (int usedChannel in GetUsedChannelList)
            {
                if (usedChannel == Constants.PercussionChannel) continue;
                foreach (MidiEvent midiEvent in ConvertedMidiEvents)
                {
                    if (usedChannel != midiEvent.Channel) continue;
                    midiEvent.RemappingChannel = mappingChannel;
                    // Events past the limit still receive their RemappingChannel before being
                    // listed for removal.
                    if (mappingChannel > ConversionSettings.NY6ChannelCount)
                        _overLimitedRealChannelList.Add(midiEvent);
                }
                mappingChannel++;
            }
            // Removal is deferred to this loop so ConvertedMidiEvents is not changed while the
            // loop above enumerates it.
            foreach (MidiEvent midiEvent in _overLimitedRealChannelList)
            {
                ConvertedMidiEvents.Remove(midiEvent);
            }
        }
        private void NoteOnProcess(NoteOnEvent noteOnEvent, PitchWheelChangeEvent currentPitchWheelChangeEvent)
        {
            // A note-on with velocity 0 or zero length produces nothing. The note-off is built as
            // a NoteOnEvent at OffEvent's time.
            if (noteOnEvent.Velocity == 0 || noteOnEvent.NoteLength == 0) return;
            NoteOnEventSet noteOnEventSet = null;
            NoteOffEventSet noteOffEventSet = null;
            long absoluteTime = noteOnEvent.AbsoluteTime;
            int channel = noteOnEvent.Channel;
            NoteOnEvent noteOffEvent = new NoteOnEvent(noteOnEvent.OffEvent.AbsoluteTime, noteOnEvent.Channel, noteOnEvent.NoteNumber,
                noteOnEvent.Velocity, noteOnEvent.NoteLength);
            //若Channel為10
            if (noteOnEvent.Channel.IsPercussionChannel())
            {
                PercussionNoteTickProcess(noteOnEvent);

                // On the percussion channel, the note number is used as the patch, and each
                // distinct drum note is recorded once in PercussionPatchList.
                noteOnEventSet =
                    new NoteOnEventSet(noteOnEvent,
                        new PatchChangeEvent(absoluteTime, channel, noteOnEvent.NoteNumber));
                noteOffEventSet =
                    new NoteOffEventSet(noteOnEvent, noteOffEvent);
                IsDrumUse = true;
                if (!PercussionPatchList.Contains(noteOnEvent.NoteNumber))
                {
                    PercussionPatchList.Add(noteOnEvent.NoteNumber);
                }
            }
            //若Channel不為10，判斷之後是否有Patch change ，若沒有則新增一個patch 1
            else
            {
                // Takes a patch change on this channel at or before the note's time. When several
                // match, the last one in list order wins.
                foreach (PatchChangeEvent patchChangeEvent in PatchChangeEvents)
                {
                    if (channel != patchChangeEvent.Channel || absoluteTime < patchChangeEvent.AbsoluteTime) continue;
                    noteOnEventSet = new NoteOnEventSet(noteOnEvent, new PatchChangeEvent(absoluteTime, channel, patchChangeEvent.Patch));
                    noteOffEventSet = new NoteOffEventSet(noteOnEvent, noteOffEvent);
                }
            }
            // If no patch change matched, the note defaults to patch 1.
            if (noteOnEventSet == null)
            {
                noteOnEventSet = new NoteOnEventSet(noteOnEvent, new PatchChangeEvent(absoluteTime, channel, 1));
                noteOffEventSet = new NoteOffEventSet(noteOnEvent, noteOffEvent);
            }
            OverMaxChannelList(noteOnEvent, ICMaxChannelNum);
            ConvertedMidiEvents.Add(noteOnEventSet);
            ConvertedMidiEvents.Add(noteOffEventSet);
            // If this track's last kept bend is on the same channel and off center, it is repeated
            // at the note's start time so the note carries the held bend.
            if ((currentPitchWheelChangeEvent != null) && currentPitchWheelChangeEvent.Channel == noteOnEvent.Channel && currentPitchWheelChangeEvent.Pitch != ConversionSettings.PitchWheelZeroValue)
            {
                ConvertedMidiEvents.Add(new PitchWheelChangeEvent(noteOnEvent.AbsoluteTime, currentPitchWheelChangeEvent.Channel, currentPitchWheelChangeEvent.Pitch));
            }


        }
        private void MetaEventProcess(MetaEvent metaEvent)
        {
            switch (metaEvent.MetaEventType)
            {
                case MetaEventType.EndTrack:
                    // Keeps the latest end-of-track time across all tracks.
                    if (metaEvent.AbsoluteTime > MaxEndTrackTime) MaxEndTrackTime = metaEvent.AbsoluteTime;
                    break;
                case MetaEventType.Marker: // Marker
                    // A marker that is not a TextEvent is skipped.
                    TextEvent markerEvent = metaEvent as TextEvent;
                    if (markerEvent != null)
                    {
                        MarkerEvents.Add(markerEvent);
                        ConvertedMidiEvents.Add(markerEvent);
                    }
                    break;
                case MetaEventType.SetTempo:
                    TempoEvent currentTempoEvent = metaEvent as TempoEvent;
                    if (currentTempoEvent != null)
                    {
                        TempoEventList.Add(currentTempoEvent);
                        ConvertedMidiEvents.Add(currentTempoEvent);
                    }

                    break;
            }

        }
        private void PatchChangeEventProcess(PatchChangeEvent patchChangeEvent)
        {
            // Percussion patch changes are dropped because NoteOnProcess tags each drum note with
            // its own note-number patch.
            if (!patchChangeEvent.Channel.IsPercussionChannel()) ConvertedMidiEvents.Add(patchChangeEvent);
        }
    }
}
