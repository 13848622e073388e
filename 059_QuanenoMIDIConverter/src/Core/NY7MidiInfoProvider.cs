using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NAudio.Midi;
using Quaneno.Audio.Midi;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Reads a MIDI file for VALRATRA: keeps the notes (each note-on with its note-off), patch changes,
    /// volume, modulation and the bends that move far enough, and records which features the song
    /// uses.
    /// </summary>
    internal class NY7MidiInfoProvider : AbstractQuanenoMidiFile
    {
        private int _serialNumber;

        protected override MidiEventSorterBase CustomMidiEventComparison { get; } = new NY7MidiEventSorter();

        internal NY7MidiInfoProvider(string midiFile, int maxCannel)
            : this(new FileStream(midiFile, FileMode.Open, FileAccess.Read), midiFile, maxCannel)
        {
        }

        /// <summary>
        /// Order matters: range settings are cleared before filtering refills them, and
        /// post-processing needs the filtered event list.
        /// </summary>
        internal NY7MidiInfoProvider(Stream stream, string fileName, int maxCannel)
            : base(stream, fileName, maxCannel)
        {
            PitchWheelRangeSettings.Clear();
            MidiEventFilter();
            FindMaxUsedPitchBendSemitone();
            MidiPostProcess();
        }

        /// <summary>
        /// Highest channel used, not counting the percussion channel 10; 0 when there is none.
        /// </summary>
        public override int UsedMidiMaxChannel
        {
            get
            {
                var max = -1;
                foreach (var midiEvent in ConvertedMidiEvents)
                {
                    if (midiEvent.Channel != 10 && midiEvent.Channel > max)
                    {
                        max = midiEvent.Channel;
                    }
                }
                return max == -1 ? 0 : max;
            }
        }

        protected sealed override void MidiEventFilter()
        {
            for (int trackNumber = 0; trackNumber < Events.Tracks; trackNumber++)
            {
                // Starts at int.MaxValue so the first bend in a track is always kept.
                int lastValue = int.MaxValue;
                long lastAbsoluteTime = -1;
                // Bend steps per semitone for the default range of 2 semitones; an RPN data entry
                // replaces it.
                long pitchBendFactor = 8192 / 2;
                bool isRpn = false;
                foreach (MidiEvent midiEvent in Events.GetTrackEvents(trackNumber))
                {
                    switch (midiEvent.CommandCode)
                    {
                        case MidiCommandCode.NoteOn:
                            NoteOnProcess(midiEvent as NoteOnEvent);
                            break;
                        case MidiCommandCode.ControlChange:
                            var controlChangeEvent = midiEvent as ControlChangeEvent;
                            if (controlChangeEvent != null)
                            {
                                switch (controlChangeEvent.Controller)
                                {
                                    // ビブラート
                                    case MidiController.Modulation:
                                        ConvertedMidiEvents.Add(controlChangeEvent);
                                        IsVibratoUse = true;
                                        break;
                                    case MidiController.MainVolume:
                                        ConvertedMidiEvents.Add(controlChangeEvent);
                                        break;
                                }
                                // Either RPN number byte arms the next Data Entry MSB as a bend
                                // range.
                                if (controlChangeEvent.Controller == MidiController.RegisteredParameterNumberLSB ||
                                    controlChangeEvent.Controller == MidiController.RegisteredParameterNumberMSB)
                                {
                                    isRpn = true;
                                }
                                if (controlChangeEvent.Controller == MidiController.DataEntryMsb && isRpn)
                                {
                                    // The range is clamped to 1..12 semitones; the lower bound also
                                    // keeps the division below from dividing by zero.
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
                                    isRpn = false;
                                }
                            }
                            break;
                        case MidiCommandCode.PatchChange:
                            PatchChangeEventProcess(midiEvent as PatchChangeEvent);
                            break;
                        case MidiCommandCode.PitchWheelChange:
                            var pitchWheelChangeEvent = midiEvent as PitchWheelChangeEvent;
                            if (pitchWheelChangeEvent != null)
                            {
                                // A bend is kept if it moves at least one scaled step from the
                                // last kept value, or follows a centred bend, and is not on the
                                // same tick; a return to centre (0x2000) is always kept.
                                if (((Math.Abs(pitchWheelChangeEvent.Pitch - lastValue) >= pitchBendFactor / PitchBendSemitoneScale || lastValue == 0x2000) &&
                                     pitchWheelChangeEvent.AbsoluteTime != lastAbsoluteTime) ||
                                    pitchWheelChangeEvent.Pitch == 0x2000)
                                {
                                    ConvertedMidiEvents.Add(pitchWheelChangeEvent);
                                    lastValue = pitchWheelChangeEvent.Pitch;
                                    lastAbsoluteTime = pitchWheelChangeEvent.AbsoluteTime;
                                    HasPitchBendEvent = true;
                                }
                            }
                            break;
                        case MidiCommandCode.MetaEvent:
                            MetaEventProcess(midiEvent as MetaEvent);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the note-on with the patch it plays and its note-off; percussion notes use their
        /// note number as patch, melodic notes the last patch change of their channel, else 1.
        /// </summary>
        private void NoteOnProcess(NoteOnEvent noteOnEvent)
        {
            if (NoteInvalid(noteOnEvent))
            {
                return;
            }
            NoteOnEventInfo noteOnInfo = null;
            long onEventAbsoluteTime = noteOnEvent.AbsoluteTime;
            int onChannel = noteOnEvent.Channel;

            // Copy of the note-on placed at the note-off time, to serve as the paired note-off.
            var offEvent = new NoteOnEvent(noteOnEvent.OffEvent.AbsoluteTime, noteOnEvent.Channel,
                noteOnEvent.NoteNumber, noteOnEvent.Velocity, noteOnEvent.NoteLength);
            // One serial number joins each note-on to its note-off.
            int sn = _serialNumber++;
            if (MidiEventHelper.IsPercussionChannel(noteOnEvent.Channel))
            {
                PercussionNoteTickProcess(noteOnEvent);
                noteOnInfo = new NoteOnEventInfo(noteOnEvent, noteOnEvent.NoteNumber) { GlobalSerialNumber = sn };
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
                        noteOnInfo = new NoteOnEventInfo(noteOnEvent, patchChangeEvent.Patch) { GlobalSerialNumber = sn };
                    }
                }
            }

            if (noteOnInfo == null)
            {
                noteOnInfo = new NoteOnEventInfo(noteOnEvent, 1) { GlobalSerialNumber = sn };
            }

            OverMaxChannelList(noteOnEvent, MaxCannel);
            ConvertedMidiEvents.Add(noteOnInfo);
            ConvertedMidiEvents.Add(new NoteOffEventSet(noteOnEvent, offEvent) { GlobalSerialNumber = sn });
        }

        /// <summary>
        /// A VALRATRA note plays on its channel, and the note-off names the note by that channel, so
        /// both get the chip channel index as firmware serial number.
        /// </summary>
        protected sealed override void SetNoteConvertSerialNumber()
        {
            foreach (var noteOn in ConvertedMidiEvents.OfType<NoteOnEventInfo>())
            {
                noteOn.ConvertSerialNumber = noteOn.Channel - 1;
            }
            foreach (var noteOff in ConvertedMidiEvents.OfType<NoteOffEventSet>())
            {
                noteOff.ConvertSerialNumber = noteOff.Channel - 1;
            }
        }
    }
}
